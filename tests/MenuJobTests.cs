/*
 * Plays main-menu features through the host's typed commands, each test on its own fresh host and
 * data folder, and checks panels, screen text and saved progress. Where the game waits on a timer,
 * the test moves a saved timestamp back so one command sees it expire. Restart checks that state
 * survives a quit and boot on the same data. The helpers read progress through the context's
 * IProgressManager and panel names from the host.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TorvaRio;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Items;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main-menu jobs of issue 6, one test each, played through the host as its typed commands do. The game's
    /// timers read the wall clock; where a job waits on one, the test moves the saved start back instead of waiting.
    /// </summary>
    public sealed class MenuJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance per test and disposes it afterwards, so every test
        /// boots its own host in its own folder.
        /// </summary>
        private readonly HostFixture _host = new HostFixture();

        private static IProgressManager P => Context.Instance.Get<IProgressManager>();

        private static bool Shown(string panel) => Host.Game.Panels().Contains(panel);

        public void Dispose() => _host.Dispose();

        // A player past the first level, on the map.
        private void ToMap(params string[] before) => _host.Do(new[] { "tap Accept", "call LevelManager.CompleteLevel Level1" }.Concat(before).Append("tap LoadGame").ToArray());

        /// <summary>
        /// Single throws unless exactly one quest level is available, so this also checks the map
        /// state.
        /// </summary>
        private static string QuestPoint() => P.Levels.Single(l => l.Data.type == LevelType.Quest && l.Available).Data.mapPointName;

        [Fact]
        public void Job01_BootShowsPrivacyOnceAcceptKeptAcrossRestart()
        {
            Assert.Contains("[scene] LoadingScene loaded", _host.BootOutput);
            Assert.Contains("[scene] MainMenu loaded", _host.BootOutput);
            // The privacy panel is up straight after boot, before any tap.
            Assert.True(Shown("PrivacyAgreement"));
            _host.Do("tap Accept");
            Assert.True(Shown("StartWindow"));
            // After a restart the start window opens directly, so the acceptance was saved.
            _host.Restart();
            Assert.True(Shown("StartWindow"));
            Assert.False(Shown("PrivacyAgreement"));
        }

        [Fact]
        public void Job02_StartScreenLoadGameAboutOptionsMute()
        {
            ToMap();
            Assert.True(Shown("MapWindow") && Shown("TopInfoWindow"));
            Assert.False(Shown("DailyRewardWindow"));
            _host.Do("tap Back", "tap About");
            Assert.Contains("OpenURL: " + Host.Scenes.SiteUrl, _host.Do("tap Site"));
            _host.Do("tap Close", "tap Options");
            Assert.True(Shown("OptionsWindow"));
            _host.Do("tap Close", "tap AudioMute");
            Assert.True(P.IsAudioMute);
            // Mute sets both mixer channels to -80 dB.
            Assert.Contains("mixer: sfxVol -80 dB, musicVol -80 dB", _host.Screen());
            // Moving the last claim back by a full recovery period makes the daily reward due, so
            // the next LoadGame opens its window.
            P.DailyRewardLastTime = P.DailyRewardLastTime.AddSeconds(-P.DailyRewardRecoveryTime);
            _host.Do("tap LoadGame");
            Assert.True(Shown("MapWindow") && Shown("DailyRewardWindow"));
        }

        [Fact]
        public void Job03_OptionsVolumesVibrationLanguageGoogle()
        {
            // Language page 1 is expected to select German, as the later asserts on labels and
            // P.Language show.
            _host.Do("tap Accept", "tap Options", "call Sound.set_value 40", "call Music.set_value 60", "tap Vibration", "call Language.SetPage 1");
            string screen = _host.Screen();
            Assert.Contains("Pct: \"40%\"", screen);
            Assert.Contains("Pct: \"60%\"", screen);
            // The test fixes these decibel values for the 40 and 60 sliders.
            Assert.Contains("mixer: sfxVol -8 dB, musicVol -4.4 dB", screen);
            Assert.Contains("Title: \"Optionen\"", screen);
            Assert.Contains("Close: button, \"Schließen\"", screen);
            // No label may still read the English title once the language changes.
            Assert.DoesNotContain("\"Options\"", screen);
            Assert.False(P.Vibration);
            Assert.Equal("German", P.Language);
            Assert.Contains("[PlayGames] Signed out", _host.Do("tap GooglePlayButton"));
            // The button toggles: the session starts signed in, so the first tap signs out and the
            // second signs back in.
            Assert.Contains("[PlayGames] Signed in", _host.Do("tap GooglePlayButton"));
        }

        [Fact]
        public void Job04_MapShowsPointsAndOpensLevelSelection()
        {
            ToMap();
            string screen = _host.Screen(), quest = QuestPoint();
            // Level1, already completed, is expected to show as closed, with the quest counter at
            // 0 of 1.
            Assert.Contains("Village: button, point Level1, closed", screen);
            Assert.Contains("QuestCounterText: \"0/1\"", screen);
            Assert.Matches(quest + @": button, point Quest\d, available", screen);
            // The timer format is checked, not its value, since it follows the wall clock.
            Assert.Matches(@"TimerText: ""\d\d:\d\d""", screen);
            Assert.Contains("Arena: button, point Survival1, available", screen);
            _host.Do("tap " + quest);
            Assert.True(Shown("LevelSelectionWindow"));
            Assert.Contains("HeaderText: \"" + quest + "\"", _host.Screen());
        }

        [Fact]
        public void Job05_LevelSelectionHeroRewardHeartsLeaderboardStart()
        {
            ToMap("call MarketManager.OpenHero Huntress");
            // The trader upgrade is set before the reward is shown, so it affects the reward line
            // below.
            P.TraderUpgradeLevel = 1;
            _host.Do("tap Arena", "tap Start");
            // The arena start is refused with the player's starting hearts.
            Assert.Contains("Text: \"Not enough hearts\"", _host.Screen());
            Assert.Contains("[PlayGames] Leaderboard board_survival", _host.Do("tap Leaderboard"));
            string quest = QuestPoint();
            LevelData data = P.Levels.Single(l => l.Data.mapPointName == quest).Data;
            _host.Do("tap Close", "tap " + quest, "tap NextHero");
            string screen = _host.Screen();
            // The expected gold is the first reward scaled by 110/100 with integer division; a
            // first reward of 45 shows 4950 / 100 = 49.
            Assert.Contains($"Reward: \"<sprite name=ResGold>{data.firstReward.gold * 110 / 100}", screen);
            Assert.Contains("HeroNode: hero Huntress", screen);
            Assert.Contains("[scene] LoadingScene loaded", _host.Do("tap Start"));
            // NextHero switched to the Huntress, so she is saved as the last selected hero.
            Assert.Equal(_host.Game.Content.Huntress, P.LastSelectPerson);
        }

        [Fact]
        public void Job06_HeroSettingsFilterBuyUpgradeSellNextHero()
        {
            ToMap("call MarketManager.OpenHero Huntress");
            Hero knight = P.GetHeroProgress(_host.Game.Content.Knight);
            _host.Do("tap Heroes", "tap HeroSlot2");
            string screen = _host.Screen();
            Assert.Contains("slot Amulet", screen);
            // The slot's list holds only items for that slot, so the amulet appears and a great
            // sword does not.
            Assert.DoesNotContain("slot GreatSword", screen);
            _host.Do("tap Amulet", "tap Buy");
            Assert.Equal("Amulet", knight.GetItem(ItemType.Accessories)?.ItemName);
            // After the amulet purchase the test expects 150 gold left.
            Assert.Equal(150, P.Gold);
            _host.Do("tap HeroSlot0", "tap Upgrade");
            Assert.Equal(1, knight.GetItem(ItemType.Weapon).UpgradeLevel);
            Assert.Equal(15, P.Skull);
            _host.Do("tap Sell");
            Assert.True(Shown("SellHint"));
            _host.Do("tap Ok");
            // Selling goes through a hint that needs Ok; afterwards the sword is gone and gold
            // rises above 150, and the top bar shows the same value.
            Assert.Null(P.GetItem(_host.Game.Content.Find<ItemData>("Sword")));
            Assert.True(P.Gold > 150);
            Assert.Contains($"Gold: \"{P.Gold}\"", _host.Screen());
            _host.Do("tap NextHero");
            // With two heroes open, NextHero moves from the knight to the Huntress.
            Assert.Contains("HeroNode: hero Huntress", _host.Screen());
        }

        [Fact]
        public void Job07_MarketTabsTraderPotionHeartAdStore()
        {
            ToMap();
            // Gold is raised so the trader's purchase can be paid.
            P.Gold = 1000;
            _host.Do("tap Market", "tap Buy");
            Assert.Matches(@"slot \w+, owned, selected", _host.Screen());
            Assert.True(P.Gold < 1000);
            _host.Do("tap Refresh", "tap Refresh", "tap Refresh");
            // After three refreshes the test expects 3 soul stones and a refresh button showing a
            // countdown and a price of 2.
            Assert.Equal(3, P.SoulStone);
            Assert.Matches(@"Refresh: button, ""00:\d\d<sprite name=ResSoulStone>2""", _host.Screen());
            Item potion = P.GetItem(_host.Game.Content.Find<ItemData>("HealthPotion"));
            int potions = potion.Number, gold = P.Gold;
            _host.Do("tap PotionTab", "tap HealthPotion", "tap Buy");
            Assert.Equal(potions + 1, potion.Number);
            // One health potion adds one to the stack and costs 20 gold.
            Assert.Equal(gold - 20, P.Gold);
            Assert.Contains("[Store] Purchase soulstones_10: unpaid", _host.Do("tap MoneyTab", "tap SoulStones10", "tap Buy"));
            // A real-money purchase is only logged as unpaid and leaves the soul stones unchanged.
            Assert.Equal(3, P.SoulStone);
            _host.Do("tap BoostTab", "tap RandomReward");
            Assert.True(Shown("RewardDialog"));
            _host.Do("tap Ok", "tap BuyHeart");
            // Buying a heart is expected to take soul stones from 3 to 2 and hearts to 3.
            Assert.Equal((2, 3), (P.SoulStone, P.Heart));
            _host.Do("tap TraderUpgrade", "tap Buy");
            Assert.Equal((1, 1), (P.TraderUpgradeLevel, P.Medal));
        }

        [Fact]
        public void Job08_DailyRewardDoubledByAd()
        {
            _host.Do("tap Accept", "call LevelManager.CompleteLevel Level1");
            // The last claim is set a full recovery period before now, so the reward is due when
            // the map loads.
            P.DailyRewardLastTime = DateTime.Now.AddSeconds(-P.DailyRewardRecoveryTime);
            _host.Do("tap LoadGame");
            Match reward = Regex.Match(_host.Screen(), @"RewardLine: ""<sprite name=Res(\w+)>(\d+)""");
            Assert.True(reward.Success);
            // The reward line's sprite name picks the counter to watch: Gold, otherwise Skull.
            Func<int> count = reward.Groups[1].Value == "Gold" ? () => P.Gold : () => P.Skull;
            int before = count();
            Assert.Contains("rewardedVideo: Finished", _host.Do("tap Double"));
            // The doubled claim adds twice the line's amount in total; a line of 50 raises the
            // counter by 100.
            Assert.Equal(before + 2 * int.Parse(reward.Groups[2].Value), count());
            Assert.False(Shown("DailyRewardWindow"));
        }

        [Fact]
        public void Job09_TopBarCountersAndHeartRecovery()
        {
            ToMap();
            string screen = _host.Screen();
            Assert.Contains("Gold: \"300\"", screen);
            Assert.Contains("SoulStone: \"5\"", screen);
            Assert.Contains("Heart: \"2\"", screen);
            // One second may pass between boot and reading, so either 19 or 20 is accepted.
            Assert.Matches(@"Time: ""00:(19|20)""", screen);
            // The recovery start is moved 20 seconds into the past, so one waited frame completes
            // it and hearts go from 2 to 3.
            P.Set("_heartRecoveryStart", DateTime.UtcNow.AddSeconds(-20));
            _host.Do("wait 1");
            Assert.Equal(3, P.Heart);
            Assert.Contains("Heart: \"3\"", _host.Screen());
        }

        [Fact]
        public void Job10_TutorialHintOnceHelpProgressKept()
        {
            // The tutorial hint is up at boot with help progress already at 1.
            Assert.True(Shown("Hint"));
            Assert.Contains("Press here to begin your journey!", _host.Screen());
            Assert.Equal(1, P.HelpProgress);
            _host.Do("tap Accept", "tap LoadGame");
            Assert.False(Shown("Hint"));
            _host.Restart();
            // Help progress and the hidden hint both survive the restart.
            Assert.Equal(1, P.HelpProgress);
            Assert.False(Shown("Hint"));
        }

        [Fact]
        public void Job11_QuitAndRestartRestoresSavedState()
        {
            ToMap("call MarketManager.OpenHero Huntress", "tap Options", "call Sound.set_value 40", "call Music.set_value 60", "tap Vibration",
                "call Language.SetPage 1", "tap Close");
            // These purchases and upgrades change the saved state that the restart must restore.
            _host.Do("tap Heroes", "tap HeroSlot2", "tap Amulet", "tap Buy", "tap Market", "tap BoostTab", "tap BuyHeart", "tap TraderUpgrade", "tap Buy");
            _host.Restart();
            Assert.True(Shown("StartWindow"));
            Assert.Equal((40f, 60f, false, "German"), (P.SoundVolume, P.MusicVolume, P.Vibration, P.Language));
            // The start window's labels come back in German, so the language is applied at boot.
            Assert.Contains("LoadGame: button, \"Spiel laden\"", _host.Screen());
            Assert.Equal((3, 1), (P.Heart, P.TraderUpgradeLevel));
            Assert.Equal("Amulet", P.GetHeroProgress(_host.Game.Content.Knight).GetItem(ItemType.Accessories)?.ItemName);
            // The Huntress opened before the restart still has hero progress.
            Assert.NotNull(P.GetHeroProgress(_host.Game.Content.Huntress));
        }
    }
}
