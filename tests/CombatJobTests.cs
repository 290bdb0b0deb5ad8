using System;
using System.Linq;
using TorvaRio;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat;
using Xunit;

namespace Tests
{
    public class CombatJobTests : IDisposable
    {
        private readonly HostFixture _fight = new HostFixture();

        public void Dispose() => _fight.Dispose();

        // Job 1: a new player's Load game plays the first level's cut scene; a tap shows the skip text, Escape ends it.
        [Fact]
        public void NewPlayerLoadsTheFirstLevelThroughItsCutScene()
        {
            _fight.Do("call PrivacyAgreement.Accept", "call StartWindow.LoadGame", "wait 1");
            Assert.DoesNotContain("Press Escape to skip", _fight.Screen());
            _fight.Do("touch");
            Assert.Contains("TapToSkip: \"Press Escape to skip\"", _fight.Screen());
            string output = _fight.Do("key Escape", "wait 2");
            Assert.Contains("[scene] Level1Logic loaded", output);
            Assert.Contains("[scene] CutScene1 unloaded", output);
            Assert.Matches(@"person Player \(group 0\): x 0, hp 140/140", _fight.Screen());
        }

        // Job 2: the hero walks, turns, strikes (fury +10) by key and tap, dashes (fury -20) by key and swipe, drinks a
        // potion; the HUD follows.
        [Fact]
        public void HeroMovesCastsAndDrinksAPotion()
        {
            _fight.FromMap("Level2").Do("wait 4");
            IPerson player = _fight.Person("Player"), raider = _fight.Person("Raider1");
            _fight.Do("key RightArrow 1");
            Assert.True(player.Position.x > 4);
            _fight.Do("key E", "wait 0.5");
            Assert.True(raider.Hp < raider.HpMax);
            Assert.Equal(30, player.Fury);
            _fight.Do("key D", "wait 1");
            Assert.Equal(10, player.Fury);
            _fight.Do("key LeftArrow 0.05");
            Assert.Equal(Direction.Left, player.Direction);
            _fight.Do("wait 8");
            int hp = player.Hp;
            Assert.True(hp < player.HpMax);
            _fight.Do("key Q", "wait 1");
            Assert.True(player.Hp > hp);
            string screen = _fight.Screen();
            Assert.Contains("Number: \"1\"", screen);
            Assert.Contains($"Hp: slider {player.Hp}/{player.HpMax}", screen);
            Assert.Contains($"Fury: slider {player.Fury}/100", screen);
            _fight.Do("touch", "wait 1");
            Assert.Equal(20, player.Fury);
            float x = player.Position.x;
            _fight.Do("swipe Left", "wait 1");
            Assert.Equal(0, player.Fury);
            Assert.True(player.Position.x < x - 2);
        }

        // Job 3: raiders pick the hero, walk up and strike; the hit effect attaches and ends; the armour's item effect holds.
        [Fact]
        public void EnemiesApproachStrikeAndTheirHitsComeAndGo()
        {
            _fight.FromMap("Level2").Do("wait 4");
            IPerson player = _fight.Person("Player");
            bool hit = false, ended = false;
            for (int i = 0; i < 60 && !ended; i++)
            {
                _fight.Do("wait 0.1");
                bool now = player.GetEffect("HitEffect") != null;
                ended = hit && !now;
                hit |= now;
            }
            Assert.True(ended);
            Assert.All(_fight.Enemies, e => Assert.True(Math.Abs(e.Position.x - player.Position.x) < 2));
            Assert.True(player.Armor < player.ArmorMax);
            Assert.NotNull(player.GetEffect("SoulWard"));
        }

        // Job 4: the first level's script: dialog in the cut scene, counter, hint, the tutorial freeze until a strike,
        // the second wave with its 60 s timer, the win.
        [Fact]
        public void FirstLevelScriptRunsItsTutorialAndWaves()
        {
            _fight.Do("call PrivacyAgreement.Accept", "call StartWindow.LoadGame", "wait 1", "key Escape", "wait 2");
            string screen = _fight.Screen();
            Assert.Contains("hud: CutScene, Dialog", screen);
            Assert.Contains("Text: \"Stand aside, raiders!\"", screen);
            _fight.Do("key RightArrow 0.5");
            Assert.Equal(0, _fight.Person("Player").Position.x);
            _fight.Do("wait 1.5");
            Assert.Contains("Text: \"You will fall here!\"", _fight.Screen());
            string output = _fight.Do("wait 2");
            Assert.Contains("[shown] Hint", output);
            screen = _fight.Screen();
            Assert.Contains("Press E or tap to attack!", screen);
            Assert.Contains("Count: \"1\"", screen);
            Assert.DoesNotContain("CutScene", screen.Split('\n').First(l => l.StartsWith("combat:")));
            Assert.Equal(2, _fight.Enemies.Length);
            float frozen = _fight.Time;
            _fight.Do("wait 2");
            Assert.Equal(frozen, _fight.Time);
            _fight.Do("key E", "wait 1");
            Assert.True(_fight.Time > frozen);
            _fight.KillEnemies();
            _fight.Do("wait 1");
            screen = _fight.Screen();
            Assert.Contains("Count: \"2\"", screen);
            Assert.Matches("Time: \"00:5[89]\"", screen);
            Assert.Equal(3, _fight.Enemies.Length);
            _fight.KillEnemies();
            Assert.Contains("[shown] StoryWinWindow", _fight.Do("wait 3"));
            output = _fight.Do("tap Map", "wait 2");
            Assert.Contains("[scene] CutScene1End loaded", output);
            Assert.Contains("The raiders flee into the forest.", _fight.Screen());
            Assert.Contains("[shown] MapWindow", _fight.Do("tap TapToEnd", "wait 2"));
        }

        // Job 4: the camera follows the hero and stops at an active border; switched off, the border lets it pass.
        [Fact]
        public void TheCameraFollowsTheHeroUpToAnActiveBorder()
        {
            _fight.FromMap("Level2").Do("wait 4");
            CombatCamera camera = Context.Instance.Get<ICombatManager>().CombatCamera;
            IPerson player = _fight.Person("Player");
            _fight.KillEnemies();
            _fight.Do("key LeftArrow 0.5");
            Assert.Equal(player.Position.x, camera.X);
            _fight.Do("key LeftArrow 2");
            Assert.True(player.Position.x < -7);
            Assert.Equal(-6, camera.X);
            Context.Instance.Get<ITargetsManager>().GetCameraBorder("CameraLeft").SetActive(false);
            _fight.Do("wait 0.1");
            Assert.Equal(player.Position.x, camera.X);
        }

        // Job 5: the boss level: gate and camera to the arena, the boss, the camera back on the hero, the win: gold, the level completed, the
        // Huntress unlocked, the next level open, back to the map.
        [Fact]
        public void WinningTheBossLevelRewardsAndUnlocksTheHuntress()
        {
            _fight.FromMap("Level2").Do("wait 4");
            int gold = _fight.Progress.Gold;
            _fight.KillEnemies();
            _fight.Do("wait 1");
            _fight.KillEnemies();
            _fight.Do("wait 1");
            string screen = _fight.Screen();
            Assert.Contains("camera x 20", screen);
            Assert.Contains("hud: BossPanel.Action", screen);
            Assert.Contains("BossHp: slider 200/200", screen);
            Assert.False(_fight.Person("Chief").IsDead());
            _fight.Do("key RightArrow 3", "wait 1");
            Assert.True(_fight.Person("Player").Position.x > 12);
            Assert.Contains(FormattableString.Invariant($"camera x {_fight.Person("Player").Position.x:0.##}"), _fight.Screen());
            _fight.KillEnemies();
            Assert.Contains("[shown] StoryWinWindow", _fight.Do("wait 3"));
            Assert.True(_fight.Progress.Gold > gold);
            Host.GameContent content = _fight.Game.Content;
            Assert.NotNull(_fight.Progress.GetHeroProgress(content.Huntress));
            Assert.True(_fight.Progress.GetLevelOrNull(content.Find<LevelData>("Level2")).Completed);
            string output = _fight.Do("tap Map", "wait 2", "tap TapToEnd", "wait 2");
            Assert.Contains("[scene] CutScene2 loaded", output);
            Assert.Contains("[shown] MapWindow", output);
            Assert.Contains("point Level3, available", _fight.Screen());
        }

        // Job 6: a lost quest: a heart taken, the lose window, a heart bought in the market, back to the map with the
        // failed quest still there.
        [Fact]
        public void LosingAQuestTakesAHeartAndOffersTheMarket()
        {
            _fight.FromMap("Quest[12]");
            string quest = _fight.Progress.Levels.First(l => l.Data.type == LevelType.Quest && l.Available).Data.name;
            int hearts = _fight.Progress.Heart;
            Assert.Contains("[shown] RebornWindow", _fight.Do("wait 30"));
            Assert.Contains("[shown] LoseWindow", _fight.Do("call RebornWindow.CancelReborn"));
            Assert.Equal(hearts - 1, _fight.Progress.Heart);
            Assert.Contains("[shown] MarketWindow", _fight.Do("call LoseWindow.BuyHeart"));
            Assert.Contains("BoostTab: toggle on", _fight.Screen());
            _fight.Do("tap BuyHeart");
            Assert.Equal(hearts, _fight.Progress.Heart);
            Assert.Contains("[shown] LoseWindow", _fight.Do("call MarketWindow.Close"));
            Assert.Contains("[shown] MapWindow", _fight.Do("call LoseWindow.BackMenu", "wait 2", "tap TapToEnd", "wait 2"));
            Assert.Contains("point " + quest + ", available", _fight.Screen());
        }

        // Job 7: the reborn window's timer, soul stones bought in the market and back, an ad's revival; then the
        // restarted fight's paid revival at half hp.
        [Fact]
        public void RevivalByAdAndBySoulStones()
        {
            _fight.FromMap("Level2");
            Assert.Contains("[shown] RebornWindow", _fight.Do("wait 30"));
            Assert.Matches(@"Time: slider 0\.\d+/1", _fight.Screen());
            Assert.Contains("[shown] MarketWindow", _fight.Do("call RebornWindow.BuySoulStone"));
            Assert.Contains("[shown] RebornWindow", _fight.Do("call MarketWindow.Close"));
            Assert.Contains("[Ads] Show rewardedVideo", _fight.Do("call RebornWindow.AdsReborn", "wait 3"));
            IPerson player = _fight.Person("Player");
            Assert.Equal(PersonState.Stand, player.State);
            Assert.Equal(player.HpMax / 2, player.Hp);
            Assert.Contains("[shown] LoseWindow", _fight.Do("wait 30"));
            _fight.Do("call LoseWindow.Restart", "wait 2", "tap TapToEnd", "wait 2");
            int stones = _fight.Progress.SoulStone;
            Assert.Contains("[shown] RebornWindow", _fight.Do("wait 30"));
            _fight.Do("call RebornWindow.BuyReborn", "wait 3");
            player = _fight.Person("Player");
            Assert.Equal(stones - 1, _fight.Progress.SoulStone);
            Assert.Equal(player.HpMax / 2, player.Hp);
        }

        // Job 8: pause stops the fight's time; leaving through Exit asks first and counts as a loss.
        [Fact]
        public void PauseFreezesAndExitCountsAsALoss()
        {
            _fight.FromMap("Level2").Do("wait 4");
            Assert.Contains("[shown] OptionsWindow", _fight.Do("call CombatMainPanelController.Pause"));
            float time = _fight.Time;
            _fight.Do("wait 2");
            Assert.Equal(time, _fight.Time);
            _fight.Do("call OptionsWindow.Close", "wait 1");
            Assert.True(_fight.Time > time);
            int hearts = _fight.Progress.Heart;
            _fight.Do("call CombatMainPanelController.Pause");
            Assert.Contains("[shown] Dialog", _fight.Do("call OptionsWindow.Exit"));
            Assert.Contains("[shown] LoseWindow", _fight.Do("call DialogHint.Ok"));
            Assert.Equal(hearts - 1, _fight.Progress.Heart);
        }

        // Job 9: survival waves step in (spawn effect) and grow (hp 60, then 80) under a line with their number, kills score,
        // and the hero's death sends the score and shows the wave.
        [Fact]
        public void SurvivalWavesScoreAndReportOnDeath()
        {
            _fight.FromMap("Survival1", "tap HeartCounter", "tap BuyHeart", "tap Close");
            Assert.Equal(3, _fight.Enemies.Length);
            Assert.All(_fight.Enemies, e => Assert.NotNull(e.GetEffect("SpawnEffect")));
            // Each wave's line shows its number (the survival's dialog keys) while it is spoken, outside a cut scene.
            Assert.Contains("Text: \"Wave 1! Here they come!\"", _fight.Screen());
            _fight.Do("wait 3");
            Assert.DoesNotContain("Here they come!", _fight.Screen());
            Assert.All(_fight.Enemies, e => Assert.Null(e.GetEffect("SpawnEffect")));
            Assert.All(_fight.Enemies, e => Assert.Equal((60, 60), (e.Hp, e.HpMax)));
            _fight.KillEnemies();
            _fight.Do("wait 1.5");
            Assert.Contains("Text: \"Wave 2! Here they come!\"", _fight.Screen());
            _fight.Do("wait 1.5");
            Assert.Equal(3, _fight.Enemies.Length);
            Assert.All(_fight.Enemies, e => Assert.Equal((80, 80), (e.Hp, e.HpMax)));
            string screen = _fight.Screen();
            Assert.Contains("Count: \"2\"", screen);
            Assert.Contains("Count: \"30\"", screen);
            string output = _fight.Do("wait 60");
            Assert.Contains("[PlayGames] Report 30 to board_survival", output);
            Assert.Contains("[shown] SurvivalWindow", output);
            Assert.Contains("Survived 2 waves", _fight.Screen());
        }
    }
}
