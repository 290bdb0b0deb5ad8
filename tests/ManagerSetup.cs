using System;
using System.Collections.Generic;
using System.IO;
using TorvaRio;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Items;
using TorvaRio.DeadlyRage.Managers;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>
    /// A small game content and the game's persistent scene built in code, started as the player
    /// starts it: one scene, whose StartUpManager loads the main menu's loading scenes. Each test
    /// class keeps its data folder (GAME_DATA_PATH), emptied for every test.
    /// </summary>
    public sealed class ManagerSetup : IDisposable
    {
        public readonly HeroData Knight = Asset<HeroData>("Knight");
        public readonly HeroData Archer = Asset<HeroData>("Archer");
        public readonly Weapon Sword = Item<Weapon>("Sword", ItemQualityType.A, 100, 2);
        public readonly Weapon Axe = Item<Weapon>("Axe", ItemQualityType.B, 100, 2).Set("_availableInStore", false);
        public readonly Armor Mail = Item<Armor>("Mail", ItemQualityType.A, 100, 2);
        public readonly HpPotion Potion = Item<HpPotion>("Potion", ItemQualityType.A, 10, 0).Set("_hasNumber", true).Set("_maxNumber", 2);
        public readonly HpPotion BigPotion = Item<HpPotion>("BigPotion", ItemQualityType.B, 20, 0).Set("_hasNumber", true).Set("_maxNumber", 2);
        public readonly GameProduct Gems = Asset<GameProduct>("Gems").Set("_purchaseId", "gems").Set("_currency", new CurrencyData { soulStone = 100 });
        public readonly GameProduct Chest = Asset<GameProduct>("Chest").Set("_costSoulStone", 5).Set("_currency", new CurrencyData { gold = 500 });
        public readonly GameProduct Daily = Asset<GameProduct>("Daily").Set("_currency", new CurrencyData { gold = 100 });
        public readonly LevelData L1, L2, L3, Q1, Q2, Q3, Survival;
        public readonly UserDataStorage UserData = Asset<UserDataStorage>("UserData");
        public readonly MarketDataStorage Market = Asset<MarketDataStorage>("Market");
        public readonly LevelDataStorage Levels = Asset<LevelDataStorage>("Levels");
        public readonly DataStorage Data = Asset<DataStorage>("Data");

        private readonly string _folder;
        private readonly string _oldFolder = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

        public ManagerSetup(string testClass)
        {
            _folder = Path.Combine(Path.GetTempPath(), "manager-tests-" + testClass);
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _folder);

            L1 = Level("L1", LevelType.Story, "P1");
            L1.cutsceneName = "Back";
            L1.firstReward = new LevelReward { gold = 200, skull = 4 };
            L1.secondReward = new LevelReward { gold = 40 };
            L2 = Level("L2", LevelType.Story, "P2", L1);
            L2.requiredCompleteQuests = 1;
            L2.boss = true;
            L3 = Level("L3", LevelType.Story, "P3", L1);
            L3.playerType = LevelPlayerType.OneHero;
            L3.hero = Archer;
            Q1 = Level("Q1", LevelType.Quest, "P4");
            Q2 = Level("Q2", LevelType.Quest, "P5");
            Q3 = Level("Q3", LevelType.Quest, "P6");
            Survival = Level("Survival", LevelType.Survival, "P9");
            Levels.Set("levels", new[] { L1, L2, L3, Q1, Q2, Q3, Survival }).Set("locations", new[] { L1 })
                .Set("maxQuestAvailable", 2).Set("currentPriorityMax", 10f).Set("currentPriorityStep", 5f)
                .Set("survivalTraderLevel", 1).Set("survivalLevelDuration", 3600);

            var startHero = new Hero(Knight);
            startHero.UseItem(new Item(Sword));
            UserData.startGold = 100;
            UserData.startHeart = 5;
            UserData.startMusicVolume = 50;
            UserData.startSoundVolume = 60;
            UserData.startVibration = true;
            UserData.startLanguage = "English";
            UserData.startHeroesProgress = new List<Hero> { startHero };
            UserData.heartRecoverMax = 5;
            UserData.heartRecoveryTime = 3600;
            UserData.dailyRewardCoolDown = 86400;

            Market.Set("products", new[] { Gems, Chest }).Set("randomAdsProducts", new[] { Daily })
                .Set("itemGroups", new[]
                {
                    Group(ItemType.Weapon, ItemQualityType.A, 10, 20), Group(ItemType.Weapon, ItemQualityType.B, 10, 20),
                    Group(ItemType.Armor, ItemQualityType.A, 10, 20), Group(ItemType.Potion, ItemQualityType.A), Group(ItemType.Potion, ItemQualityType.B)
                })
                .Set("traderLevels", new[]
                {
                    Trader(ItemQualityType.A, 25, 2, 10), Trader(ItemQualityType.B, 50, 4, 0)
                })
                .Set("traderSlots", new[] { new TraderSlotData { itemTypes = new List<ItemType> { ItemType.Weapon, ItemType.Armor } } })
                .Set("traderItemsRefreshCost", 3);

            Data.Set("_heroes", new[] { Knight, Archer }).Set("_items", new ItemData[] { Sword, Axe, Mail, Potion, BigPotion })
                .Set("_dailyRewards", new[] { Daily });
        }

        public Context Context => Context.Instance;
        public IProgressManager Progress => Context.Get<IProgressManager>();
        public IMarketManager Shop => Context.Get<IMarketManager>();
        public ILevelManager LevelManager => Context.Get<ILevelManager>();
        public IMainMenuManager MainMenu => Context.Get<IMainMenuManager>();

        /// <summary>
        /// Starts the game anew, as the player opening the app: the persistent scene wakes, the
        /// managers init and the start-up loads the loading scenes.
        /// </summary>
        public void Boot()
        {
            Engine.Reset();
            SceneManager.RegisterBuilder("Boot", BuildBoot);
            SceneManager.RegisterBuilder("LoadingScene", () => { });
            SceneManager.RegisterBuilder("Back", () => { });
            SceneManager.RegisterBuilder("MainMenu", BuildMainMenu);
            SceneManager.LoadSceneAsync("Boot");
            Engine.Run(0.1f);
        }

        /// <summary>
        /// The loading scene's part: loads the scenes the start-up asked for, here the main menu.
        /// </summary>
        public void OpenMainMenu()
        {
            Context.Get<IGameManager>().LoadScenes(new MultiSceneLoading { Scenes = Context.Get<LoadingInitData>().scenes, AllowSceneActivation = true });
            Engine.Run(0.2f);
        }

        /// <summary>
        /// The loading scene's process: sign-in, the platform's save and the current survival.
        /// </summary>
        public void RunLoadProcess()
        {
            ((MonoBehaviour)Context.Get<IStartUpManager>()).StartCoroutine(Context.Get<LoadingInitData>().process());
            Engine.Run(0.2f);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _oldFolder);
            Directory.Delete(_folder, true);
        }

        private void BuildBoot()
        {
            new GameObject("Context").AddComponent<Context>();
            new GameObject("GameManager").AddComponent<GameManager>().Set("_dataStorage", Data).Set("_scriptOrders", new List<ScriptOrder>
            {
                new ScriptOrder { scriptType = nameof(ProgressManager), order = -100 },
                new ScriptOrder { scriptType = nameof(AudioManager), order = -50 },
                new ScriptOrder { scriptType = nameof(MarketManager), order = -50 },
                new ScriptOrder { scriptType = nameof(StartUpManager), order = -10 }
            });
            new GameObject("EventManager").AddComponent<EventManager>();
            new GameObject("StartUpManager").AddComponent<StartUpManager>();
            new GameObject("ProgressManager").AddComponent<ProgressManager>().Set("_userData", UserData).Set("_levelDataStorage", Levels);
            var audio = new GameObject("AudioManager");
            audio.AddComponent<AudioManager>().Set("audioMixer", new AudioMixer())
                .Set("changeMusicVolum", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.1f, 0f), new Keyframe(0.2f, 1f)))
                .Set("musicAudioSource", audio.AddComponent<AudioSource>()).Set("soundAudioSource", audio.AddComponent<AudioSource>());
            new GameObject("AdsManager").AddComponent<AdsManager>();
            new GameObject("MarketManager").AddComponent<MarketManager>().Set("_marketData", Market).Set("_traderRefreshCoolDown", 3600f);
            new GameObject("LevelManager").AddComponent<LevelManager>().Set("_levelDataStorage", Levels);
            new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        }

        private void BuildMainMenu()
        {
            var menu = new GameObject("MainMenuManager");
            menu.AddComponent<VariablesStorage>().Add(IntegerVar.CreateVariable("HelpProgress", 0));
            menu.AddComponent<MainMenuManager>().Set("_tutorial", ScriptableObject.CreateInstance<BehaviourTreeData>()).Set("_marketData", Market);
        }

        private static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        private static T Item<T>(string name, ItemQualityType quality, int cost, int maxUpgrade) where T : ItemData
        {
            return Asset<T>(name).Set("_qualityType", quality).Set("_costGold", cost).Set("_maxUpgradeLevel", maxUpgrade);
        }

        private static LevelData Level(string name, LevelType type, string point, params LevelData[] required)
        {
            var level = Asset<LevelData>(name);
            level.type = type;
            level.mapPointName = point;
            level.playerType = LevelPlayerType.AllHeroes;
            level.requiredCompleteLevels = required;
            level.priorityModifiers = new LevelPriorityModifier[0];
            level.rewardHeroes = new HeroData[0];
            return level;
        }

        private static ItemGroupData Group(ItemType type, ItemQualityType quality, params int[] upgradeCost)
        {
            return new ItemGroupData { itemType = type, qualityType = quality, upgradeCost = upgradeCost, additionalSellCost = 5 };
        }

        private static TraderLevelData Trader(ItemQualityType potions, float goldPct, int skulls, int upgradeCost)
        {
            return new TraderLevelData
            {
                qualityTypeWeights = new[] { new QualityTypeFloatPair { key = ItemQualityType.B, value = 1f } },
                potionQualityType = potions,
                modifierGoldRewardPct = goldPct,
                additionalSkulls = skulls,
                upgradeCost = upgradeCost
            };
        }
    }
}
