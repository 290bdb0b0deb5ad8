/*
 * Defines a Unity asset for market settings: store and ad-reward products, upgrade and sell costs
 * for each item type and quality, trader levels and slots, refresh cost and buy and sell sounds.
 * Lookups scan their arrays in order and throw a plain Exception when no group matches or a level
 * is out of range, so callers must pass data that matches the asset. ModifiedGameProduct wraps
 * another IGameProduct and forwards every member to it except Currency, which adds a fixed offset.
 */
using TorvaRio.DeadlyRage.Items;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage
{

    [CreateAssetMenu(fileName = "MarketDataStorage", menuName = "Data/MarketDataStorage")]
    public class MarketDataStorage : ScriptableObject
    {

        [SerializeField]
        private GameProduct[] products;
        [SerializeField]
        private GameProduct[] randomAdsProducts;
        [SerializeField]
        [ListDrawerSettings(NumberOfItemsPerPage = 1)]
        [FormerlySerializedAs("itemsUpgradeCost")]
        private ItemGroupData[] itemGroups;
        [SerializeField]
        [ListDrawerSettings(NumberOfItemsPerPage = 1)]
        private TraderLevelData[] traderLevels;
        [SerializeField]
        [ListDrawerSettings(NumberOfItemsPerPage = 3)]
        private TraderSlotData[] traderSlots;
        [SerializeField]
        private int traderItemsRefreshCost;
        [SerializeField]
        private AudioClip itemBuySound;
        [SerializeField]
        private AudioClip itemSellSound;

        /// <summary>
        /// Returns the GameProduct array as IGameProduct[] through array covariance, so writing an
        /// element that is not a GameProduct throws ArrayTypeMismatchException.
        /// </summary>
        public IGameProduct[] Products
        {
            get
            {
                return products;
            }
        }
        public IGameProduct[] RandomAdsProducts
        {
            get
            {
                return randomAdsProducts;
            }
        }

        /// <summary>
        /// Highest valid index into traderLevels: with four entries it is 3, and GetTraderLevelData
        /// accepts 0 through 3. An empty array gives -1.
        /// </summary>
        public int TraderMaxUpgradeLevel { get { return traderLevels.Length - 1; } }
        public TraderSlotData[] TraderSlots { get { return traderSlots; } }
        public int TraderItemsRefreshCost { get { return traderItemsRefreshCost; } }

        public AudioClip ItemBuySound { get { return itemBuySound; } }
        public AudioClip ItemSellSound { get { return itemSellSound; } }

        /// <summary>
        /// Returns the first product whose PurchaseId equals id, or null when none matches.
        /// </summary>
        public IGameProduct GetProduct(string id)
        {
            foreach (var p in products)
                if (p.PurchaseId == id)
                    return p;
            return null;
        }

		/// <summary>
		/// Uses only the first group whose item type and quality both match. If upgradeCost has
		/// length 3, level 2 returns upgradeCost[2], while level 3 leaves the loop and throws. A
		/// negative level throws IndexOutOfRangeException from the array access.
		/// </summary>
		public int GetUpgradeCost(ItemData itemData, int currentLevel)
		{
			foreach (var group in itemGroups)
				if (group.itemType == itemData.Type && group.qualityType == itemData.QualityType)
				{
					if (currentLevel < group.upgradeCost.Length)
						return group.upgradeCost[currentLevel];
					break;
				}
			throw new Exception(string.Format("Invalid {0}", nameof(itemGroups)));
		}
        /// <summary>
        /// Returns the first matching group's extra sell amount and throws when no group matches
        /// the item's type and quality.
        /// </summary>
        public int GetAdditionalSellCost(ItemData itemData)
        {
            foreach (var group in itemGroups)
                if (group.itemType == itemData.Type && group.qualityType == itemData.QualityType)
                {
                    return group.additionalSellCost;
                }
            throw new Exception(string.Format("Invalid {0}", nameof(itemGroups)));
        }

        /// <summary>
        /// Only checks the upper bound, so a negative level throws IndexOutOfRangeException rather
        /// than the custom Exception.
        /// </summary>
        public TraderLevelData GetTraderLevelData(int traderUpgradeLevel)
        {
            if (traderUpgradeLevel >= traderLevels.Length)
                throw new Exception(string.Format("Invalid {0}", nameof(traderUpgradeLevel)));
            return traderLevels[traderUpgradeLevel];
        }

    }

    [Serializable]
    public class TraderSlotData
    {

        public HeroData hero;
        public List<ItemType> itemTypes;

    }

    [Serializable]
    public class QualityTypeFloatPair
    {

        public ItemQualityType key;
        public float value;

    }

    public class ModifiedGameProduct : IGameProduct, IMarketProduct
    {

        public AudioClip BuySound
        {
            get
            {
                return product.BuySound;
            }
        }
        /// <summary>
        /// Adds each modifier amount to the wrapped product's currency, so product gold 100 with
        /// modifier gold -20 returns 80. The four summed fields are the only ones adjusted.
        /// </summary>
        public CurrencyData Currency
        {
            get
            {
                CurrencyData c = product.Currency;
                c.gold += modifierCurrency.gold;
                c.soulStone += modifierCurrency.soulStone;
                c.skull += modifierCurrency.skull;
                c.medal += modifierCurrency.medal;
                return c;
            }
        }
        public string DescriptionKey
        {
            get
            {
                return product.DescriptionKey;
            }
        }
        public int Discount
        {
            get
            {
                return product.Discount;
            }
        }
        public Sprite Icon
        {
            get
            {
                return product.Icon;
            }
        }
        public string NameKey
        {
            get
            {
                return product.NameKey;
            }
        }
        public int Number
        {
            get
            {
                return product.Number;
            }
        }
        public ProductPart[] Parts
        {
            get
            {
                return product.Parts;
            }
        }
        public string PurchaseId
        {
            get
            {
                return product.PurchaseId;
            }
        }

        /// <summary>
        /// Every forwarding member reads this field, so it must be set before any property is read.
        /// </summary>
        public IGameProduct product;
        public CurrencyData modifierCurrency;

    }
}
