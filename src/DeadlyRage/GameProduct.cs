using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// A product asset, shared by the market lists and the daily rewards. It sells for its gold and
    /// soul stone cost, or through the store by PurchaseId when both are zero. Its localization keys
    /// are built from the asset name.
    /// </summary>
    [CreateAssetMenu(fileName = "GameProduct", menuName = "Data/GameProduct")]
    public class GameProduct : ScriptableObject, IGameProduct
    {
        [SerializeField] private string _purchaseId;
        [SerializeField] private Sprite _icon;
        [SerializeField] private AudioClip _buySound;
        [SerializeField] private CurrencyData _currency;
        [SerializeField] private ProductPart[] _parts;
        [SerializeField] private int _number;
        [SerializeField] private int _discount;
        [SerializeField] private int _costGold;
        [SerializeField] private int _costSoulStone;

        public string PurchaseId => _purchaseId;
        public Sprite Icon => _icon;
        public AudioClip BuySound => _buySound;
        public CurrencyData Currency => _currency;
        public ProductPart[] Parts => _parts;
        public int Number => _number;
        public int Discount => _discount;
        public int CostGold => _costGold;
        public int CostSoulStone => _costSoulStone;
        public string NameKey => "Product/" + name + "/Name";
        public string DescriptionKey => "Product/" + name + "/Description";
    }
}
