using System;
using System.Linq;
using Firebase.Auth;
using Firebase.Database;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Items;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class ProgressManagerTests : IDisposable
    {
        private readonly ManagerSetup _game = new ManagerSetup(nameof(ProgressManagerTests));

        public void Dispose() => _game.Dispose();

        [Fact]
        public void ANewPlayerStartsFromACopyOfTheStartValues()
        {
            _game.Boot();
            IProgressManager progress = _game.Progress;
            Hero startKnight = _game.UserData.startHeroesProgress[0];
            Hero knight = progress.GetHeroProgress(_game.Knight);

            Assert.Equal((100, 5, 60f, 50f, "English"), (progress.Gold, progress.Heart, progress.SoundVolume, progress.MusicVolume, progress.Language));
            Assert.Equal(_game.Knight, progress.LastSelectPerson);
            Assert.NotSame(startKnight, knight);
            Assert.Same(progress.GetItem(_game.Sword), knight.Items.Single());
            progress.Skull = 10;
            _game.Shop.UpgradeItem(_game.Sword);
            Assert.Equal(1, knight.Items[0].UpgradeLevel);
            Assert.Equal(0, startKnight.Items[0].UpgradeLevel);
        }

        [Fact]
        public void TheProfileComesBackAfterTheGameIsClosed()
        {
            _game.Boot();
            IProgressManager progress = _game.Progress;
            (progress.Gold, progress.Skull, progress.SoulStone, progress.Medal) = (500, 30, 7, 2);
            _game.Shop.BuyItem(_game.Potion);
            _game.Shop.BuyItem(_game.Potion);
            _game.Shop.UpgradeItem(_game.Sword);
            _game.LevelManager.CompleteLevel(_game.L1);
            _game.Shop.OpenHero(_game.Archer);
            progress.GetHeroProgress(_game.Archer).UseItem(progress.GetItem(_game.Potion));
            (progress.SoundVolume, progress.MusicVolume, progress.Vibration, progress.Language) = (0f, 20f, false, "Deutsch");
            (progress.HelpProgress, progress.IsAcceptPrivacy, progress.LastSelectPerson) = (3, true, _game.Archer);
            string[] offered = Offered();

            Engine.Quit();
            _game.Boot();
            progress = _game.Progress;

            Assert.Equal((480, 20, 7, 2), (progress.Gold, progress.Skull, progress.SoulStone, progress.Medal));
            Item potion = progress.GetItem(_game.Potion);
            Item sword = progress.GetItem(_game.Sword);
            Assert.Equal((2, 1), (potion.Number, sword.UpgradeLevel));
            Assert.Same(sword, progress.GetHeroProgress(_game.Knight).Items.Single());
            Assert.Same(potion, progress.GetHeroProgress(_game.Archer).Items.Single());
            Assert.Equal((0f, 20f, false, "Deutsch"), (progress.SoundVolume, progress.MusicVolume, progress.Vibration, progress.Language));
            Assert.Equal((3, true, _game.Archer), (progress.HelpProgress, progress.IsAcceptPrivacy, progress.LastSelectPerson));
            Assert.True(_game.LevelManager.GetLevel(_game.L1).Completed);
            Assert.True(_game.LevelManager.GetLevel(_game.L2).Open);
            Assert.False(_game.LevelManager.GetLevel(_game.Survival).Open);
            Assert.Equal(offered, Offered());
        }

        [Fact]
        public void HeartsComeBackOnePerRecoveryTimeAlsoWhileTheGameIsClosed()
        {
            _game.Boot();
            _game.Progress.Heart -= 3;
            Assert.InRange(_game.Progress.HeartRecoveryCoolDown, TimeSpan.FromMinutes(59), TimeSpan.FromMinutes(60));
            // Saved within a second of the change; then two and a half hours pass with the game closed.
            Engine.Run(1.1f);
            var save = JsonUtility.FromJson<UserSave>(PlayerPrefs.GetString("UserSave"));
            save.heartRecoveryTime -= TimeSpan.FromHours(2.5).Ticks;
            PlayerPrefs.SetString("UserSave", JsonUtility.ToJson(save));

            _game.Boot();

            Assert.Equal(4, _game.Progress.Heart);
            Assert.InRange(_game.Progress.HeartRecoveryCoolDown, TimeSpan.FromMinutes(29), TimeSpan.FromMinutes(30));
        }

        private string[] Offered()
        {
            return _game.Progress.Levels.Where(level => level.Data.type == LevelType.Quest && level.Available).Select(level => level.Data.name).ToArray();
        }
    }

    public class MarketManagerTests : IDisposable
    {
        private readonly ManagerSetup _game = new ManagerSetup(nameof(MarketManagerTests));
        private readonly IProgressManager _progress;
        private readonly IMarketManager _shop;

        public MarketManagerTests()
        {
            _game.Boot();
            _progress = _game.Progress;
            _shop = _game.Shop;
        }

        public void Dispose() => _game.Dispose();

        [Fact]
        public void AnItemIsBoughtForGoldWhileNotOwnedOrBelowItsMaximumNumber()
        {
            _progress.Gold = 50;
            _shop.BuyItem(_game.Mail);
            Assert.Null(_progress.GetItem(_game.Mail));

            _progress.Gold = 130;
            _shop.BuyItem(_game.Mail);
            _shop.BuyItem(_game.Mail);
            _shop.BuyItem(_game.Potion);
            _shop.BuyItem(_game.Potion);
            _shop.BuyItem(_game.Potion);

            Assert.NotNull(_progress.GetItem(_game.Mail));
            Assert.Equal(2, _progress.GetItem(_game.Potion).Number);
            Assert.Equal(10, _progress.Gold);
        }

        [Fact]
        public void AnItemIsUpgradedForSkullsUpToItsMaximumAndSoldBackWithThem()
        {
            _progress.Skull = 25;
            _shop.UpgradeItem(_game.Sword);
            _shop.UpgradeItem(_game.Sword);
            Assert.Equal((1, 15), (_progress.GetItem(_game.Sword).UpgradeLevel, _progress.Skull));

            _progress.Skull = 100;
            _shop.UpgradeItem(_game.Sword);
            _shop.UpgradeItem(_game.Sword);
            _shop.UpgradeItem(_game.Mail);
            Assert.Equal((2, 80), (_progress.GetItem(_game.Sword).UpgradeLevel, _progress.Skull));

            _shop.SellItem(_game.Sword);
            _shop.SellItem(_game.Sword);
            Assert.Equal((155, 110), (_progress.Gold, _progress.Skull));
            Assert.Null(_progress.GetItem(_game.Sword));
            Assert.Empty(_progress.GetHeroProgress(_game.Knight).Items);
        }

        [Fact]
        public void TheTraderStockIsRolledAgainAfterItsCoolDownOrForSoulStones()
        {
            Assert.Equal(_game.Axe, _progress.TraderSlots.Single().item);
            _shop.BuyItem(_game.Axe);
            Assert.NotNull(_progress.GetItem(_game.Axe));

            _shop.RefreshTraderItems();
            Assert.Null(_progress.TraderSlots.Single().item);
            Assert.InRange(_shop.RefreshCoolDown, TimeSpan.FromMinutes(59), TimeSpan.FromMinutes(60));
            DateTime refreshTime = _progress.TraderRefreshTime;
            _shop.RefreshTraderItems();
            _progress.SoulStone = 2;
            _shop.ResetTraderRefreshCoolDown();
            Assert.Equal(refreshTime, _progress.TraderRefreshTime);

            _progress.SoulStone = 5;
            _shop.ResetTraderRefreshCoolDown();
            Assert.Equal((2, TimeSpan.Zero), (_progress.SoulStone, _shop.RefreshCoolDown));
        }

        [Fact]
        public void TheTraderIsUpgradedForMedalsUpToItsLastLevel()
        {
            _progress.Medal = 9;
            _shop.UpgradeTrader();
            Assert.Equal(0, _shop.TraderLevel);
            Assert.Equal(new ItemData[] { _game.Potion }, _shop.GetAvailablePositions());

            _progress.Medal = 15;
            _shop.UpgradeTrader();
            _shop.UpgradeTrader();
            Assert.Equal((1, 5), (_shop.TraderLevel, _progress.Medal));
            Assert.Equal(new ItemData[] { _game.Potion, _game.BigPotion }, _shop.GetAvailablePositions());
        }

        [Fact]
        public void AHeartCostsASoulStoneBelowTheMaximum()
        {
            _progress.SoulStone = 1;
            _shop.BuyHeart();
            Assert.Equal((5, 1), (_progress.Heart, _progress.SoulStone));

            _progress.Heart = 3;
            _shop.BuyHeart();
            _shop.BuyHeart();
            Assert.Equal((4, 0), (_progress.Heart, _progress.SoulStone));
        }

        [Fact]
        public void AProductIsPaidInGameCurrencyOrByTheStore()
        {
            _progress.SoulStone = 5;
            _shop.BuyProduct(_game.Chest);
            Assert.Equal((600, 0), (_progress.Gold, _progress.SoulStone));

            _shop.BuyProduct(_game.Gems);
            Assert.Equal(0, _progress.SoulStone);

            Store.TestApprove = true;
            try
            {
                _shop.BuyProduct(_game.Gems);
            }
            finally
            {
                Store.TestApprove = false;
            }
            Assert.Equal(100, _progress.SoulStone);
        }
    }

    public class MainMenuManagerTests : IDisposable
    {
        private readonly ManagerSetup _game = new ManagerSetup(nameof(MainMenuManagerTests));

        public MainMenuManagerTests()
        {
            _game.Boot();
            _game.OpenMainMenu();
        }

        public void Dispose() => _game.Dispose();

        [Fact]
        public void TheDailyRewardComesOncePerCoolDownWithTheTraderBonus()
        {
            IMainMenuManager menu = _game.MainMenu;
            Assert.False(menu.TryShowDailyReward(out _, out _));

            _game.Progress.DailyRewardLastTime = DateTime.Now.AddDays(-1).AddMinutes(-1);
            Assert.True(menu.TryShowDailyReward(out IGameProduct reward, out _));
            Assert.Equal(125, reward.Currency.gold);
            Assert.False(menu.TryShowDailyReward(out _, out _));

            menu.GetDailyReward();
            Assert.Equal(225, _game.Progress.Gold);
        }

        [Fact]
        public void ALevelRewardGetsTheTraderBonus()
        {
            LevelReward first = _game.MainMenu.GetLevelReward(_game.L1);
            Assert.Equal((250, 6), (first.gold, first.skull));

            _game.LevelManager.CompleteLevel(_game.L1);
            LevelReward second = _game.MainMenu.GetLevelReward(_game.L1);
            Assert.Equal((50, 0), (second.gold, second.skull));
        }
    }

    public class LevelManagerTests : IDisposable
    {
        private readonly ManagerSetup _game = new ManagerSetup(nameof(LevelManagerTests));

        public void Dispose() => _game.Dispose();

        [Fact]
        public void LevelsOpenOnceTheirRequirementsAreMet()
        {
            _game.Boot();
            Assert.Equal(new[] { true, false, false, false }, Open(_game.L1, _game.L2, _game.L3, _game.Survival));

            _game.LevelManager.CompleteLevel(_game.L1);
            Assert.Equal(new[] { true, true, false, false }, Open(_game.L1, _game.L2, _game.L3, _game.Survival));

            _game.Shop.OpenHero(_game.Archer);
            _game.LevelManager.CompleteLevel(_game.L1);
            Assert.Equal(new[] { true, true, true, false }, Open(_game.L1, _game.L2, _game.L3, _game.Survival));
        }

        [Fact]
        public void QuestsRotateAfterACompletedOrFailedQuest()
        {
            _game.Boot();
            ILevelManager levels = _game.LevelManager;
            levels.CompleteLevel(_game.L1);
            LevelData[] quests = { _game.Q1, _game.Q2, _game.Q3 };
            LevelData done = Offered(quests)[0];
            Assert.Equal(2, Offered(quests).Length);

            levels.CompleteLevel(done);
            Assert.Equal(0f, levels.GetLevel(done).CurrentPriority);
            Assert.Equal(quests.Where(quest => quest != done), Offered(quests));
            Assert.True(levels.GetLevel(_game.L2).IsCanPlay());

            LevelData failed = Offered(quests)[0];
            levels.FailLevel(failed);
            Assert.True(levels.GetLevel(failed).Available);
            Assert.Equal(2, Offered(quests).Length);

            levels.FailLevel(_game.L2);
            Assert.False(levels.GetLevel(_game.L2).IsCanPlay());
        }

        [Fact]
        public void ASurvivalIsOfferedWhileItsEventRunsAndTheTraderIsGoodEnough()
        {
            // Online, a survival event started a minute ago; the loading process signs in and reads it.
            _game.Boot();
            DatabaseReference currentSurvival = FirebaseDatabase.DefaultInstance.RootReference.Child("currentSurvival");
            currentSurvival.SetRawJsonValueAsync(SurvivalEvent(1, DateTime.UtcNow.AddMinutes(-1)));
            _game.RunLoadProcess();
            var survival = (SurvivalLevel)_game.LevelManager.GetLevel(_game.Survival);
            Assert.False(survival.Available);

            _game.Progress.Medal = 10;
            _game.Shop.UpgradeTrader();
            _game.LevelManager.CompleteLevel(_game.L1);
            Engine.Step();
            Assert.True(survival.Open && survival.Available);
            Assert.Equal(TimeSpan.FromMinutes(59), survival.TimeLeft.Value);

            currentSurvival.SetRawJsonValueAsync(SurvivalEvent(2, DateTime.UtcNow.AddHours(-2)));
            Engine.Step();
            Assert.False(survival.Available);
        }

        private bool[] Open(params LevelData[] levels)
        {
            return Array.ConvertAll(levels, data => _game.LevelManager.GetLevel(data).Open);
        }

        private LevelData[] Offered(LevelData[] quests)
        {
            return quests.Where(quest => _game.LevelManager.GetLevel(quest).Available).ToArray();
        }

        private static string SurvivalEvent(int id, DateTime start)
        {
            return JsonUtility.ToJson(new SurvivalJson { name = "Survival", id = id, startTime = new DateTimeOffset(start).ToUnixTimeMilliseconds() });
        }
    }
}
