using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// A product that grants currency and parts. PurchaseId is its store id.
    /// </summary>
    public interface IGameProduct : IMarketProduct
    {
        AudioClip BuySound { get; }
        CurrencyData Currency { get; }
        ProductPart[] Parts { get; }
        string PurchaseId { get; }
    }
}
