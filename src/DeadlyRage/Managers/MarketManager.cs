using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TorvaRio.DeadlyRage.Managers
{
	/// <summary>
	/// Runs the shop on the player's progress: items bought for gold, upgraded for skulls and sold
	/// back, the trader's stock and level, products for currency or through the store, the random
	/// ad reward and hearts for soul stones.
	/// </summary>
	public class MarketManager : Manager<IMarketManager>, IMarketManager
	{
		private const int HeartSoulStoneCost = 1;

		[SerializeField] private MarketDataStorage _marketData;
		/// <summary>
		/// Seconds after a refresh of the trader's stock until the next free one.
		/// </summary>
		[SerializeField] private float _traderRefreshCoolDown;

		private IProgressManager _progress;
		private DataStorage _dataStorage;
		private IAdsManager _adsManager;
		private readonly List<ItemData> _candidates = new List<ItemData>();

		public event Action<IGameProduct> OnGetRandomReward;

		public MarketDataStorage MarketData => _marketData;
		public IGameProduct[] Products => _marketData.Products;
		public int TraderLevel => _progress.TraderUpgradeLevel;
		public int TraderItemsRefreshCost => _marketData.TraderItemsRefreshCost;

		public TimeSpan RefreshCoolDown
		{
			get
			{
				TimeSpan left = _progress.TraderRefreshTime - DateTime.UtcNow;
				return left > TimeSpan.Zero ? left : TimeSpan.Zero;
			}
		}

		private TraderLevelData CurrentTraderLevel => _marketData.GetTraderLevelData(TraderLevel);

		protected override void OnInit(Context context)
		{
			_progress = context.Get<IProgressManager>();
			_dataStorage = context.Get<DataStorage>();
			_adsManager = context.Get<IAdsManager>();
		}

		#region Items

		public bool HasItem(ItemData itemData)
		{
			return _progress.GetItem(itemData) != null;
		}

		/// <summary>
		/// Potions up to the trader's potion quality, other items marked for the store or in the
		/// trader's stock.
		/// </summary>
		public bool IsItemAvailableInStore(ItemData itemData)
		{
			if (itemData.Type == ItemType.Potion) return IsPotionOnSale(itemData);
			return itemData.AvailableInStore || IsInTraderSlots(itemData);
		}

		public bool IsCanBuyItem(ItemData itemData)
		{
			return !IsOwnedFull(itemData) && _progress.Gold >= itemData.CostGold && IsItemAvailableInStore(itemData);
		}

		public void BuyItem(ItemData itemData)
		{
			if (!IsCanBuyItem(itemData)) return;
			_progress.Gold -= itemData.CostGold;
			Item item = _progress.GetItem(itemData);
			if (item != null)
			{
				item.ChangeNumber(1);
			}
			else
			{
				_progress.AddItem(new Item(itemData));
			}
		}

		public bool IsCanUpgrade(ItemData itemData)
		{
			Item item = _progress.GetItem(itemData);
			return item != null && item.CanUpgrade && _progress.Skull >= GetUpgradeCost(itemData, item.UpgradeLevel);
		}

		public void UpgradeItem(ItemData itemData)
		{
			if (!IsCanUpgrade(itemData)) return;
			Item item = _progress.GetItem(itemData);
			_progress.Skull -= GetUpgradeCost(itemData, item.UpgradeLevel);
			item.ChangeUpgradeLevel(1);
		}

		public int GetUpgradeCost(ItemData itemData, int upgradeLevel)
		{
			return _marketData.GetUpgradeCost(itemData, upgradeLevel);
		}

		/// <summary>
		/// Items with a number are sold one at a time while any is left.
		/// </summary>
		public bool IsCanSell(ItemData itemData)
		{
			Item item = _progress.GetItem(itemData);
			return item != null && (!itemData.HasNumber || item.Number > 0);
		}

		/// <summary>
		/// An item without a number leaves the inventory and every hero wearing it.
		/// </summary>
		public void SellItem(ItemData itemData)
		{
			if (!IsCanSell(itemData)) return;
			GetSellCost(itemData, out int gold, out int skull);
			_progress.Gold += gold;
			_progress.Skull += skull;
			Item item = _progress.GetItem(itemData);
			if (itemData.HasNumber)
			{
				item.ChangeNumber(-1);
				return;
			}
			_progress.RemoveItem(item);
			foreach (HeroData heroData in _dataStorage.Heroes)
			{
				_progress.GetHeroProgress(heroData)?.Items.Remove(item);
			}
		}

		/// <summary>
		/// Half the gold price plus the item group's additional sell cost, and back the skulls
		/// spent on the owned item's upgrades.
		/// </summary>
		public void GetSellCost(ItemData itemData, out int gold, out int skull)
		{
			gold = itemData.CostGold / 2 + _marketData.GetAdditionalSellCost(itemData);
			skull = 0;
			Item item = _progress.GetItem(itemData);
			int upgradeLevel = item != null ? item.UpgradeLevel : 0;
			for (int level = 0; level < upgradeLevel; level++)
			{
				skull += GetUpgradeCost(itemData, level);
			}
		}

		public List<ItemData> GetAvailablePotions()
		{
			var potions = new List<ItemData>();
			foreach (ItemData itemData in _dataStorage.Items)
			{
				if (itemData.Type == ItemType.Potion && IsPotionOnSale(itemData)) potions.Add(itemData);
			}
			return potions;
		}

		public void OpenHero(HeroData heroData)
		{
			if (_progress.GetHeroProgress(heroData) != null) return;
			_progress.AddHero(new Hero(heroData));
		}

		private bool IsPotionOnSale(ItemData itemData)
		{
			return itemData.AvailableInStore && itemData.QualityType <= CurrentTraderLevel.potionQualityType;
		}

		/// <summary>
		/// Owned and not to be bought again: without a number, or at its maximum number.
		/// </summary>
		private bool IsOwnedFull(ItemData itemData)
		{
			Item item = _progress.GetItem(itemData);
			return item != null && (!itemData.HasNumber || item.Number >= itemData.MaxNumber);
		}

		#endregion

		#region Trader

		public bool IsCanUpgradeTrader()
		{
			return TraderLevel < _marketData.TraderMaxUpgradeLevel && _progress.Medal >= CurrentTraderLevel.upgradeCost;
		}

		public void UpgradeTrader()
		{
			if (!IsCanUpgradeTrader()) return;
			_progress.Medal -= CurrentTraderLevel.upgradeCost;
			_progress.TraderUpgradeLevel++;
		}

		/// <summary>
		/// Rolls the whole stock anew once the cool-down is over, and starts it again.
		/// </summary>
		public void RefreshTraderItems()
		{
			if (RefreshCoolDown > TimeSpan.Zero) return;
			foreach (TraderSlot slot in _progress.TraderSlots)
			{
				slot.item = null;
			}
			UpdateAvailableItem();
			_progress.TraderRefreshTime = DateTime.UtcNow.AddSeconds(_traderRefreshCoolDown);
		}

		public bool IsCanResetTraderRefreshCoolDown()
		{
			return RefreshCoolDown > TimeSpan.Zero && _progress.SoulStone >= TraderItemsRefreshCost;
		}

		public void ResetTraderRefreshCoolDown()
		{
			if (!IsCanResetTraderRefreshCoolDown()) return;
			_progress.SoulStone -= TraderItemsRefreshCost;
			_progress.TraderRefreshTime = DateTime.UtcNow;
		}

		/// <summary>
		/// Keeps one trader slot per TraderSlotData and fills the empty ones, e.g. those of a hero
		/// opened since.
		/// </summary>
		public void UpdateAvailableItem()
		{
			List<TraderSlot> slots = _progress.TraderSlots;
			TraderSlotData[] slotsData = _marketData.TraderSlots;
			if (slots.Count > slotsData.Length) slots.RemoveRange(slotsData.Length, slots.Count - slotsData.Length);
			while (slots.Count < slotsData.Length)
			{
				slots.Add(new TraderSlot());
			}
			for (int i = 0; i < slots.Count; i++)
			{
				if (slots[i].item == null) slots[i].item = RollTraderItem(slotsData[i]);
			}
		}

		/// <summary>
		/// Picks a quality by the trader level's weights among the qualities on offer, then an item
		/// of it at random: one of the slot's types and of the slot's hero (no hero: items for
		/// everyone), not owned for good and not in stock yet. Null when the slot's hero is not opened
		/// or nothing fits.
		/// </summary>
		private ItemData RollTraderItem(TraderSlotData slotData)
		{
			if (slotData.hero != null && _progress.GetHeroProgress(slotData.hero) == null) return null;
			_candidates.Clear();
			foreach (ItemData itemData in _dataStorage.Items)
			{
				if (slotData.itemTypes.Contains(itemData.Type) && itemData.Hero == slotData.hero &&
				    !IsOwnedFull(itemData) && !IsInTraderSlots(itemData))
				{
					_candidates.Add(itemData);
				}
			}
			QualityTypeFloatPair[] weights = CurrentTraderLevel.qualityTypeWeights;
			float[] chances = new float[weights.Length];
			for (int i = 0; i < weights.Length; i++)
			{
				ItemQualityType quality = weights[i].key;
				if (_candidates.Exists(item => item.QualityType == quality)) chances[i] = weights[i].value;
			}
			int index = RandomUtils.GetRandomIndexFor(chances);
			if (index == -1) return null;
			List<ItemData> ofQuality = _candidates.FindAll(item => item.QualityType == weights[index].key);
			return ofQuality[UnityEngine.Random.Range(0, ofQuality.Count)];
		}

		private bool IsInTraderSlots(ItemData itemData)
		{
			foreach (TraderSlot slot in _progress.TraderSlots)
			{
				if (slot.item == itemData) return true;
			}
			return false;
		}

		#endregion

		#region Products

		/// <summary>
		/// In gold and soul stones for a product sold for game currency, else the store's price.
		/// </summary>
		public MarketPrice GetPrice(IGameProduct product)
		{
			GameProduct gameProduct = (GameProduct)product;
			if (IsSoldForCurrency(gameProduct))
			{
				return new MarketPrice { gold = gameProduct.CostGold, soulStone = gameProduct.CostSoulStone };
			}
			return new MarketPrice { priceString = Store.GetPriceString(product.PurchaseId) };
		}

		public bool IsCanBuyProduct(IGameProduct product)
		{
			GameProduct gameProduct = (GameProduct)product;
			if (IsSoldForCurrency(gameProduct))
			{
				return _progress.Gold >= gameProduct.CostGold && _progress.SoulStone >= gameProduct.CostSoulStone;
			}
			return !string.IsNullOrEmpty(product.PurchaseId);
		}

		/// <summary>
		/// Pays in game currency, or asks the store; the product is applied once paid.
		/// </summary>
		public void BuyProduct(IGameProduct product)
		{
			if (!IsCanBuyProduct(product)) return;
			GameProduct gameProduct = (GameProduct)product;
			if (IsSoldForCurrency(gameProduct))
			{
				_progress.Gold -= gameProduct.CostGold;
				_progress.SoulStone -= gameProduct.CostSoulStone;
			}
			else if (!Store.Purchase(product.PurchaseId))
			{
				return;
			}
			ApplyProduct(product);
		}

		/// <summary>
		/// Adds the trader level's gold bonus in percent, and its bonus skulls when the product
		/// grants skulls.
		/// </summary>
		public IGameProduct ApplyTraderBonus(IGameProduct product)
		{
			TraderLevelData traderLevel = CurrentTraderLevel;
			CurrencyData currency = product.Currency;
			return new ModifiedGameProduct
			{
				product = product,
				modifierCurrency = new CurrencyData
				{
					gold = currency.gold.GetPercentInt(traderLevel.modifierGoldRewardPct),
					skull = currency.skull != 0 ? traderLevel.additionalSkulls : 0
				}
			};
		}

		/// <summary>
		/// Grants the product's currency and its parts' items.
		/// </summary>
		public void ApplyProduct(IGameProduct product)
		{
			CurrencyData currency = product.Currency;
			_progress.Gold += currency.gold;
			_progress.SoulStone += currency.soulStone;
			_progress.Skull += currency.skull;
			_progress.Medal += currency.medal;
			if (product.Parts == null) return;
			foreach (ProductPart part in product.Parts)
			{
				Item item = _progress.GetItem(part.item);
				if (item == null)
				{
					item = new Item(part.item);
					item.ChangeNumber(part.number - 1);
					_progress.AddItem(item);
				}
				else if (part.item.HasNumber)
				{
					item.ChangeNumber(part.number);
				}
			}
		}

		private static bool IsSoldForCurrency(GameProduct product)
		{
			return product.CostGold != 0 || product.CostSoulStone != 0;
		}

		#endregion

		#region HeartAndAds

		public void BuyHeart()
		{
			if (_progress.SoulStone < HeartSoulStoneCost || _progress.Heart >= _progress.HeartRecoverMax) return;
			_progress.SoulStone -= HeartSoulStoneCost;
			_progress.Heart++;
		}

		public bool IsAdsReady()
		{
			return _adsManager.IsRewardedAdReady();
		}

		public void ShowRandomRewardAds()
		{
			_adsManager.ShowRewardedAd(OnRandomRewardAds);
		}

		/// <summary>
		/// A finished ad grants a random product of RandomAdsProducts with the trader's bonus.
		/// </summary>
		private void OnRandomRewardAds(AdsResult result)
		{
			if (result != AdsResult.Finished) return;
			IGameProduct[] products = _marketData.RandomAdsProducts;
			IGameProduct reward = ApplyTraderBonus(products[UnityEngine.Random.Range(0, products.Length)]);
			ApplyProduct(reward);
			OnGetRandomReward?.Invoke(reward);
		}

		#endregion
	}
}
