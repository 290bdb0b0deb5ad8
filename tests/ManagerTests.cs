/*
 * Checks the game's managers against the host's game content, each test starting from a fresh
 * new-player boot. The abstract base owns the host fixture and resolves the progress, market and
 * level managers from the shared context on every access, so each test sees whatever that boot
 * registered. Tests change values through the managers, then assert the exact totals the rules
 * should leave, which makes each sequence of calls part of what is checked. Levels and items are
 * looked up by name in the host's content.
 */
using System;
using System.Collections;
using System.Linq;
using Firebase.Database;
using TorvaRio;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Items;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The managers' rules on the host's game and content, booted as a new player, called as the windows call them.
    /// </summary>
    public abstract class ManagerRules : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for every test and disposes it afterwards,
        /// so each test gets its own host and new-player state.
        /// </summary>
        protected readonly HostFixture _host = new HostFixture();

        protected Host.GameContent C => _host.Game.Content;
        /// <summary>
        /// The manager properties are resolved again on every use rather than cached, so they
        /// follow whatever instance the current host has registered, including after a restart.
        /// </summary>
        protected static IProgressManager P => Context.Instance.Get<IProgressManager>();
        protected static IMarketManager Shop => Context.Instance.Get<IMarketManager>();
        protected static ILevelManager Levels => Context.Instance.Get<ILevelManager>();

        protected ItemData Item(string name) => C.Find<ItemData>(name);
        protected LevelData Level(string name) => C.Find<LevelData>(name);

        public void Dispose() => _host.Dispose();
    }

    public class ProgressManagerTests : ManagerRules
    {
        [Fact]
        public void ANewPlayerStartsFromACopyOfTheStartValues()
        {
            // The start values come from the content's user data, and the live progress must be a
            // separate copy of them.
            Hero startKnight = C.User.startHeroesProgress[0];
            Hero knight = P.GetHeroProgress(C.Knight);

            Assert.Equal((300, 2, 75f, 75f, "English"), (P.Gold, P.Heart, P.SoundVolume, P.MusicVolume, P.Language));
            Assert.Equal(C.Knight, P.LastSelectPerson);
            Assert.NotSame(startKnight, knight);
            // The hero's equipped weapon is the player's own item object, so upgrading it through
            // the shop changes what the hero holds.
            Assert.Same(P.GetItem(Item("Sword")), knight.GetItem(ItemType.Weapon));
            Shop.UpgradeItem(Item("Sword"));
            Assert.Equal(1, knight.GetItem(ItemType.Weapon).UpgradeLevel);
            // The start values stay at level 0, so starting again would not inherit upgrades.
            Assert.Equal(0, startKnight.GetItem(ItemType.Weapon).UpgradeLevel);
        }

        [Fact]
        public void HeartsComeBackOnePerRecoveryTimeAlsoWhileTheGameIsClosed()
        {
            P.Heart = 5;
            // Dropping below the maximum starts the countdown, which the range below expects to be
            // about 20 seconds.
            P.Heart = 2;
            Assert.InRange(P.HeartRecoveryCoolDown, TimeSpan.FromSeconds(19), TimeSpan.FromSeconds(20));

            // Two and a half recovery times pass with the game closed.
            _host.Restart(() =>
            {
                var save = JsonUtility.FromJson<UserSave>(PlayerPrefs.GetString("UserSave"));
                // Moving the saved recovery time back 50 seconds is two and a half 20-second
                // periods: 2 hearts plus 2 gives 4, with about 10 seconds left on the next one.
                save.heartRecoveryTime -= TimeSpan.FromSeconds(50).Ticks;
                PlayerPrefs.SetString("UserSave", JsonUtility.ToJson(save));
            });

            Assert.Equal(4, P.Heart);
            Assert.InRange(P.HeartRecoveryCoolDown, TimeSpan.FromSeconds(9), TimeSpan.FromSeconds(10));
        }
    }

    public class MarketManagerTests : ManagerRules
    {
        [Fact]
        public void AnItemIsBoughtForGoldWhileNotOwnedOrBelowItsMaximumNumber()
        {
            P.Gold = 100;
            // With 100 gold the amulet cannot be afforded, so nothing is added.
            Shop.BuyItem(Item("Amulet"));
            Assert.Null(P.GetItem(Item("Amulet")));

            P.Gold = 240;
            Shop.BuyItem(Item("Amulet"));
            // The second amulet purchase does nothing because it is already owned, so from 240
            // only the amulet and four potions are paid, leaving 30.
            Shop.BuyItem(Item("Amulet"));
            for (int i = 0; i < 4; i++) Shop.BuyItem(Item("HealthPotion"));

            Assert.NotNull(P.GetItem(Item("Amulet")));
            // Five potions after four purchases means a new player starts with one.
            Assert.Equal(5, P.GetItem(Item("HealthPotion")).Number);
            Assert.Equal(30, P.Gold);
        }

        [Fact]
        public void AnItemIsUpgradedForSkullsUpToItsMaximumAndSoldBackWithThem()
        {
            ItemData sword = Item("Sword");
            P.Skull = 10;
            // The first upgrade costs 5 of the 10 skulls; the second cannot be paid from the 5
            // left.
            Shop.UpgradeItem(sword);
            Shop.UpgradeItem(sword);
            Assert.Equal((1, 5), (P.GetItem(sword).UpgradeLevel, P.Skull));

            P.Skull = 100;
            Shop.UpgradeItem(sword);
            Shop.UpgradeItem(sword);
            // From level 1, two more upgrades cost 25 skulls in all; the third call hits the
            // maximum of 3, and the bow call changes no skulls.
            Shop.UpgradeItem(sword);
            Shop.UpgradeItem(Item("Bow"));
            Assert.Equal((3, 75), (P.GetItem(sword).UpgradeLevel, P.Skull));

            Shop.SellItem(sword);
            // Selling returns 55 gold and all 30 skulls spent on upgrades (300 to 355, 75 to 105);
            // the second sale finds nothing to sell.
            Shop.SellItem(sword);
            Assert.Equal((355, 105), (P.Gold, P.Skull));
            Assert.Null(P.GetItem(sword));
            Assert.Null(P.GetHeroProgress(C.Knight).GetItem(ItemType.Weapon));
        }

        // The Knight's trader slot can offer only the GreatSword at the first trader level.
        [Fact]
        public void TheTraderStockIsRolledAgainAfterItsCoolDownOrForSoulStones()
        {
            Assert.Equal(Item("GreatSword"), P.TraderSlots[0].item);
            Shop.BuyItem(Item("GreatSword"));
            Assert.NotNull(P.GetItem(Item("GreatSword")));

            // Once the GreatSword is owned, a new roll has nothing to put in that slot.
            Shop.RefreshTraderItems();
            Assert.Null(P.TraderSlots[0].item);
            Assert.InRange(Shop.RefreshCoolDown, TimeSpan.FromSeconds(29), TimeSpan.FromSeconds(30));
            DateTime refreshTime = P.TraderRefreshTime;
            // A refresh during the cooldown must leave the refresh time alone.
            Shop.RefreshTraderItems();
            P.SoulStone = 1;
            // One soul stone is not enough to skip the cooldown, so the refresh time stays put;
            // with 5 the reset costs 2 and clears it.
            Shop.ResetTraderRefreshCoolDown();
            Assert.Equal(refreshTime, P.TraderRefreshTime);

            P.SoulStone = 5;
            Shop.ResetTraderRefreshCoolDown();
            Assert.Equal((3, TimeSpan.Zero), (P.SoulStone, Shop.RefreshCoolDown));
        }

        [Fact]
        public void TheTraderIsUpgradedForMedalsUpToItsLastLevel()
        {
            P.Medal = 1;
            // One medal cannot pay for the first level.
            Shop.UpgradeTrader();
            Assert.Equal(0, Shop.TraderLevel);
            Assert.Equal(new[] { Item("HealthPotion") }, Shop.GetAvailablePotions());

            P.Medal = 10;
            Shop.UpgradeTrader();
            // From 10 medals two levels cost 7 in all, leaving 3; the third call stops at the last
            // level and the FuryPotion unlocks.
            Shop.UpgradeTrader();
            Shop.UpgradeTrader();
            Assert.Equal((2, 3), (Shop.TraderLevel, P.Medal));
            Assert.Equal(new[] { Item("HealthPotion"), Item("FuryPotion") }, Shop.GetAvailablePotions());
        }

        [Fact]
        public void AHeartCostsASoulStoneBelowTheMaximum()
        {
            (P.SoulStone, P.Heart) = (1, 5);
            // At the maximum of 5 hearts the purchase is refused and the soul stone is kept.
            Shop.BuyHeart();
            Assert.Equal((5, 1), (P.Heart, P.SoulStone));

            P.Heart = 3;
            Shop.BuyHeart();
            // The second purchase fails for lack of soul stones, so 3 hearts become only 4.
            Shop.BuyHeart();
            Assert.Equal((4, 0), (P.Heart, P.SoulStone));
        }

        // The store's unpaid answer is the market's job.
        [Fact]
        public void AProductIsPaidInGameCurrencyOrByTheStore()
        {
            P.SoulStone = 2;
            // The gold pack turns 2 soul stones into 300 gold, taking the start gold to 600.
            Shop.BuyProduct(C.Find<GameProduct>("GoldPack"));
            Assert.Equal((600, 0), (P.Gold, P.SoulStone));

            Store.TestApprove = true;
            try
            {
                Shop.BuyProduct(C.Find<GameProduct>("SoulStones10"));
            }
            finally
            {
                // The flag is reset in finally so a failed purchase cannot leave the store
                // approving for the next test.
                Store.TestApprove = false;
            }
            Assert.Equal(10, P.SoulStone);
        }
    }

    public class MainMenuManagerTests : ManagerRules
    {
        private static IMainMenuManager Menu => Context.Instance.Get<IMainMenuManager>();

        // The second trader level adds 10% gold and a skull to rewards with skulls.
        public MainMenuManagerTests()
        {
            // Set before any test body runs, so every reward in this class is figured at that
            // level.
            P.TraderUpgradeLevel = 1;
        }

        [Fact]
        public void TheDailyRewardComesOncePerCoolDownWithTheTraderBonus()
        {
            // A new player has no daily reward waiting until the recovery time has passed.
            Assert.False(Menu.TryShowDailyReward(out _, out _));

            P.DailyRewardLastTime = DateTime.Now.AddSeconds(-P.DailyRewardRecoveryTime);
            Assert.True(Menu.TryShowDailyReward(out IGameProduct reward, out _));
            CurrencyData bonus = reward.Currency;
            // The base reward is either 100 gold or 10 skulls, which become 110 or 11 with the
            // bonus.
            Assert.Contains((bonus.gold, bonus.skull), new[] { (110, 0), (0, 11) });
            // Showing the reward uses it up for this cooldown, so it cannot be shown twice.
            Assert.False(Menu.TryShowDailyReward(out _, out _));

            Menu.GetDailyReward();
            // A new player starts with 20 skulls, and claiming adds exactly what was shown.
            Assert.Equal((300 + bonus.gold, 20 + bonus.skull), (P.Gold, P.Skull));
        }

        [Fact]
        public void ALevelRewardGetsTheTraderBonus()
        {
            LevelReward first = Menu.GetLevelReward(Level("Level1"));
            // The first completion pays 100 gold and 5 skulls before the bonus; a repeat pays 40
            // gold and no skulls, so 44 and 0.
            Assert.Equal((110, 6), (first.gold, first.skull));

            Levels.CompleteLevel(Level("Level1"));
            LevelReward second = Menu.GetLevelReward(Level("Level1"));
            Assert.Equal((44, 0), (second.gold, second.skull));
        }
    }

    public class LoadingSceneTests : ManagerRules
    {
        [Fact]
        public void EscapeInACutSceneWhileTheInitWorkRunsActivatesTheScenesOnceLoaded()
        {
            bool done = false;
            IEnumerator Work() { while (!done) yield return null; }
            IEnumerator Open()
            {
                yield return null;
                // The load begins a frame after the coroutine starts and runs the cut scene while
                // Work keeps the init step busy until done is set.
                Context.Instance.Get<IGameManager>().LoadMainMenu(new MainMenuInitData { LoadCutScene = "CutScene1End", LoadProcess = Work });
            }
            ((MonoBehaviour)Context.Instance.Get<IGameManager>()).StartCoroutine(Open());
            // Escape is pressed during the cut scene while the work still runs; the main menu may
            // only report loaded after done is set and one more second passes.
            _host.Do("wait 1", "key Escape", "wait 3");
            done = true;
            Assert.Contains("[scene] MainMenu loaded", _host.Do("wait 1"));
        }
    }

    public class LevelManagerTests : ManagerRules
    {
        [Fact]
        public void LevelsOpenOnceTheirRequirementsAreMet()
        {
            Assert.Equal(new[] { true, false, false }, Open("Level1", "Level2", "Level3"));

            Levels.CompleteLevel(Level("Level1"));
            Assert.Equal(new[] { true, true, false }, Open("Level1", "Level2", "Level3"));

            Levels.CompleteLevel(Level("Level2"));
            // Level3 also needs the Huntress, and its requirements are checked again only when
            // Level2 is completed once more.
            Assert.Equal(new[] { true, true, false }, Open("Level1", "Level2", "Level3"));

            Shop.OpenHero(C.Huntress);
            Levels.CompleteLevel(Level("Level2"));
            Assert.Equal(new[] { true, true, true }, Open("Level1", "Level2", "Level3"));
        }

        // With the quests' own priority at 0, a completed quest (its priority reset) is not drawn again.
        [Fact]
        public void QuestsRotateAfterACompletedOrFailedQuest()
        {
            LevelData[] quests = { Level("Quest1"), Level("Quest2") };
            foreach (LevelData quest in quests) quest.priority = 0;
            Levels.CompleteLevel(Level("Level1"));
            // Completing Level1 makes exactly one of the two quests available.
            LevelData done = Assert.Single(Offered(quests));

            Levels.CompleteLevel(done);
            Assert.Equal(0f, Levels.GetLevel(done).CurrentPriority);
            // Only the quest that was not completed remains on offer.
            Assert.Equal(quests.Where(quest => quest != done), Offered(quests));
            Assert.True(Levels.GetLevel(Level("Level2")).IsCanPlay());

            LevelData failed = Offered(quests)[0];
            // A failed quest stays available and does not bring the other one back.
            Levels.FailLevel(failed);
            Assert.True(Levels.GetLevel(failed).Available);
            Assert.Single(Offered(quests));

            Levels.FailLevel(Level("Level2"));
            // Failing Level2 leaves it unplayable, the opposite of the earlier completion.
            Assert.False(Levels.GetLevel(Level("Level2")).IsCanPlay());
        }

        // The survival asks for the second trader level here; the events come as the service's operator puts them.
        [Fact]
        public void ASurvivalIsOfferedWhileItsEventRunsAndTheTraderIsGoodEnough()
        {
            C.Levels.Set("survivalTraderLevel", 1);
            DatabaseReference currentSurvival = FirebaseDatabase.DefaultInstance.RootReference.Child("currentSurvival");
            currentSurvival.SetRawJsonValueAsync(SurvivalEvent(2, DateTime.UtcNow.AddMinutes(-1)));
            // Each step lets the database change reach the level manager before the checks.
            Engine.Step();
            var survival = (SurvivalLevel)Levels.GetLevel(Level(Host.GameContent.SurvivalLevel));
            // The event is running, but trader level 0 is below the required level.
            Assert.False(survival.Available);

            P.Medal = 10;
            // Ten medals buy one trader level, enough for the survival once Level1 is done.
            Shop.UpgradeTrader();
            Levels.CompleteLevel(Level("Level1"));
            Engine.Step();
            Assert.True(survival.Open && survival.Available);
            // The event lasts three days and started a minute ago.
            Assert.Equal(TimeSpan.FromDays(3) - TimeSpan.FromMinutes(1), survival.TimeLeft.Value);

            // A new event id starting four days ago has already ended, so the survival closes.
            currentSurvival.SetRawJsonValueAsync(SurvivalEvent(3, DateTime.UtcNow.AddDays(-4)));
            Engine.Step();
            Assert.False(survival.Available);
        }

        private bool[] Open(params string[] levels)
        {
            return Array.ConvertAll(levels, name => Levels.GetLevel(Level(name)).Open);
        }

        private static LevelData[] Offered(LevelData[] quests)
        {
            return quests.Where(quest => Levels.GetLevel(quest).Available).ToArray();
        }

        private static string SurvivalEvent(int id, DateTime start)
        {
            // The start time is sent as Unix milliseconds, matching the event shape the service
            // stores.
            return JsonUtility.ToJson(new SurvivalJson { name = Host.GameContent.SurvivalLevel, id = id, startTime = new DateTimeOffset(start).ToUnixTimeMilliseconds() });
        }
    }
}
