using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// The shop: items for gold and skulls, the trader's stock and level, products for currency or
	/// real money, the random ad reward and hearts for soul stones.
	/// </summary>
	public interface IMarketManager
	{
		MarketDataStorage MarketData { get; }

		bool HasItem(ItemData itemData);
		bool IsItemAvailableInStore(ItemData itemData);
		bool IsCanBuyItem(ItemData itemData);
		void BuyItem(ItemData itemData);
		bool IsCanUpgrade(ItemData itemData);
		void UpgradeItem(ItemData itemData);
		int GetUpgradeCost(ItemData itemData, int upgradeLevel);
		bool IsCanSell(ItemData itemData);
		void SellItem(ItemData itemData);
		void GetSellCost(ItemData itemData, out int gold, out int skull);
		/// <summary>
		/// The potions on sale.
		/// </summary>
		List<ItemData> GetAvailablePotions();
		void UpdateAvailableItem();
		void OpenHero(HeroData heroData);

		int TraderLevel { get; }
		bool IsCanUpgradeTrader();
		void UpgradeTrader();
		/// <summary>
		/// In soul stones.
		/// </summary>
		int TraderItemsRefreshCost { get; }
		TimeSpan RefreshCoolDown { get; }
		void RefreshTraderItems();
		bool IsCanResetTraderRefreshCoolDown();
		void ResetTraderRefreshCoolDown();

		IGameProduct[] Products { get; }
		MarketPrice GetPrice(IGameProduct product);
		bool IsCanBuyProduct(IGameProduct product);
		void BuyProduct(IGameProduct product);
		IGameProduct ApplyTraderBonus(IGameProduct product);
		void ApplyProduct(IGameProduct product);

		void BuyHeart();
		bool IsAdsReady();
		void ShowRandomRewardAds();
		event Action<IGameProduct> OnGetRandomReward;
	}
}
