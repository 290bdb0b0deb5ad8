using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// What a market slot shows: an item or a product.
    /// </summary>
    public interface IMarketProduct
    {
        Sprite Icon { get; }
        string NameKey { get; }
        string DescriptionKey { get; }
        int Number { get; }
        int Discount { get; }
    }
}
