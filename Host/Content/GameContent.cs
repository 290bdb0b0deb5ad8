// The game's content in its plainest form: the assets a Unity project would hold (heroes, items, products, levels,
// market, start values, the menu prefabs), made in code with blank art. Combat persons come with the combat scenes.
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Items;
using TorvaRio.DeadlyRage.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using TorvaRio;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Builds every game asset in code and registers each ScriptableObject in Assets through Asset,
    /// so that Find, and Game's commands, can look it up later by type and name. The constructor's
    /// order matters. The items are created before MarketContent runs, because it calls Find for
    /// FuryPotion and HealthPotion. The heroes come first, because items, levels and trader slots
    /// refer to them. The start hero also equips items found by name. Besides assets, the
    /// constructor fills Store.Prices for the purchase ids the market products use and prepares
    /// three menu prefabs.
    /// </summary>
    public class GameContent
    {
        /// <summary>
        /// Name of the survival level. Game also writes it as the current survival event's name and
        /// compares against it.
        /// </summary>
        public const string SurvivalLevel = "Survival1";

        // Every asset by name, for commands that name one.
        public readonly List<Object> Assets = new List<Object>();

        /// <summary>
        /// Kept as fields because items, story levels, level rewards and trader slots all point
        /// back at these two heroes.
        /// </summary>
        public readonly HeroData Knight, Huntress;
        public readonly LevelDataStorage Levels;
        public readonly MarketDataStorage Market;
        public readonly DataStorage Data;
        public readonly UserDataStorage User;
        /// <summary>
        /// Prefabs built by Prefab. The product slot's _extraText receives a term below, before
        /// anything else uses the prefab.
        /// </summary>
        public readonly ItemSlot ItemSlotPrefab;
        public readonly ProductSlot ProductSlotPrefab;
        public readonly GameObject LanguageNodePrefab;

        public GameContent()
        {
            // The Knight has 120 hp and 40 armor. The skin names Sword and Plate match the
            // _skinName given to the Sword and PlateArmor items below.
            Knight = Hero("Knight", Person("KnightPerson", 120, 40), "Sword", "Plate");
            // The Huntress has 90 hp and 20 armor. Her one skin, Bow, matches the Bow item's
            // _skinName.
            Huntress = Hero("Huntress", Person("HuntressPerson", 90, 20), "Bow");

            // Items' effects are passive: they last the whole fight and a revival keeps them.
            Effect regeneration = Asset<RegenerationEffect>("AmuletRegeneration", ("hpPeriod", 2f), ("hpValue", 2), ("passive", true));
            // Only the passive flag is set here. Every other vampirism field keeps the default
            // that CreateInstance gives it.
            Effect vampirism = Asset<VampirismEffect>("RingVampirism", ("passive", true));
            // The start armour carries a revival (CanRebornEffect), so the reborn offer comes up from the first fight on.
            Effect reborn = Asset<CanRebornEffect>("SoulWard", ("rebornDuration", 1f), ("rebornHpPct", 50f), ("animationNames", new[] { "reborn_dead", "reborn" }),
                ("passive", true));
            // The arguments are name, quality, hero, gold cost, max upgrade level and skin, then
            // extra fields. GreatSword, LongBow, PlateArmor and Ring get _availableInStore false.
            // The two potions are counted items, capped at 5 and 3.
            var items = new ItemData[]
            {
                Item<Weapon>("Sword", ItemQualityType.A, Knight, 100, 3, "Sword", ("_damage", 10), ("_upgradeDamageStep", 2)),
                Item<Weapon>("GreatSword", ItemQualityType.B, Knight, 300, 3, null, ("_damage", 18), ("_upgradeDamageStep", 3), ("_availableInStore", false)),
                Item<Weapon>("Bow", ItemQualityType.A, Huntress, 120, 3, "Bow", ("_damage", 8), ("_upgradeDamageStep", 2)),
                Item<Weapon>("LongBow", ItemQualityType.B, Huntress, 320, 3, null, ("_damage", 15), ("_upgradeDamageStep", 3), ("_availableInStore", false)),
                Item<Armor>("LeatherArmor", ItemQualityType.A, null, 80, 2, null, ("_hp", 20), ("_upgradeHpStep", 5), ("_armor", 5), ("_upgradeArmorStep", 2),
                    ("_effects", new List<Effect> { reborn })),
                Item<Armor>("PlateArmor", ItemQualityType.C, Knight, 500, 2, "Plate", ("_hp", 50), ("_upgradeHpStep", 10), ("_armor", 20), ("_upgradeArmorStep", 5), ("_availableInStore", false)),
                Item<Accessories>("Amulet", ItemQualityType.A, null, 150, 0, null, ("_effects", new List<Effect> { regeneration })),
                Item<Accessories>("Ring", ItemQualityType.B, null, 250, 0, null, ("_effects", new List<Effect> { vampirism }), ("_availableInStore", false)),
                Item<HpPotion>("HealthPotion", ItemQualityType.A, null, 20, 0, null, ("_heal", 50), ("_hasNumber", true), ("_maxNumber", 5)),
                Item<FuryPotion>("FuryPotion", ItemQualityType.B, null, 40, 0, null, ("_addFuryPct", 50), ("_hasNumber", true), ("_maxNumber", 3)),
            };

            // Levels come before Market, and both come after the items, since MarketContent looks
            // items up with Find.
            Levels = LevelContent();
            Market = MarketContent();

            // Each daily reward is a product that grants a single currency: 100 gold or 10 skulls.
            GameProduct[] daily = { Product("DailyGold", new CurrencyData { gold = 100 }), Product("DailySkulls", new CurrencyData { skull = 10 }) };
            // Sprites gives three quality icons and four empty-slot icons, each a blank 64×64
            // sprite.
            Data = Asset<DataStorage>("DataStorage", ("_heroes", new[] { Knight, Huntress }), ("_items", items), ("_dailyRewards", daily),
                ("_helpTexts", new[] { "Help/Tip1", "Help/Tip2" }), ("_rebornCost", 1), ("_commonStates", Asset<BehaviourTreeData>("CommonStates")),
                ("_notHeroPlayerSkeleton", Asset<SkeletonDataAsset>("NpcSkeleton")), ("_qualityIcons", Sprites("Quality", 3)), ("_emptySlotIcons", Sprites("EmptySlot", 4)));

            var startHero = new Hero(Knight);
            // The names must match items created above. Find returns null for an unknown name, and
            // that null would reach new Item.
            foreach (string item in new[] { "Sword", "LeatherArmor", "HealthPotion" }) startHero.UseItem(new Item(Find<ItemData>(item)));
            // GetItem(ItemType.Potion) relies on the HealthPotion equipped just above. Without it,
            // this call has no potion to work on.
            startHero.GetItem(ItemType.Potion).ChangeNumber(1);
            // The starting state of a new player: five currencies, audio volumes, vibration,
            // language, and a single hero, the equipped Knight.
            User = Asset<UserDataStorage>("UserDataStorage");
            User.startGold = 300;
            User.startSkull = 20;
            User.startSoulStone = 5;
            User.startMedal = 3;
            User.startHeart = 2;
            User.startMusicVolume = 75;
            User.startSoundVolume = 75;
            User.startVibration = true;
            User.startLanguage = "English";
            User.startHeroesProgress = new List<Hero> { startHero };
            User.heartRecoverMax = 5;
            User.heartRecoveryTime = 20;
            User.dailyRewardCoolDown = 10;

            ItemSlotPrefab = Prefab<ItemSlot>("ItemSlot");
            ProductSlotPrefab = Prefab<ProductSlot>("ProductSlot");
            // Sets _term on the prefab's _extraText object to the market discount key.
            Set(Get(ProductSlotPrefab, "_extraText"), ("_term", "UI/Market/Discount"));
            // Only the GameObject of the Text prefab is kept.
            LanguageNodePrefab = Prefab<Text>("LanguageNode").gameObject;
            // The keys are the _purchaseId values of SoulStones10 and StarterPack in
            // MarketContent.
            Store.Prices["soulstones_10"] = "$0.99";
            Store.Prices["starter_pack"] = "$2.99";
        }

        /// <summary>
        /// Returns the first registered asset that is a T and has that exact name, or null. When
        /// names repeat within a type, the asset added first wins.
        /// </summary>
        public T Find<T>(string name) where T : Object => (T)Assets.FirstOrDefault(a => a is T && a.name == name);

        /// <summary>
        /// Creates, names and registers the asset before the fields are applied, so Find can see it
        /// even while it is still being filled.
        /// </summary>
        internal T Asset<T>(string name, params (string, object)[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            Assets.Add(asset);
            return Set(asset, fields);
        }

        /// <summary>
        /// Makes count blank 64×64 sprites named by index. For example, Sprites("Quality", 3) gives
        /// Quality0, Quality1 and Quality2.
        /// </summary>
        private static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => Sprite.Create(name + i, new Rect(0, 0, 64, 64))).ToArray();

        /// <summary>
        /// Starts hp and armor at their maximums. Every person deals 10 damage and has 100 fury
        /// with markers every 25, which is four marks. Lists and arrays are set to empty rather
        /// than left null, and the spawn-speed curve stays flat at 1 from 0 to 1.
        /// </summary>
        private PersonData Person(string name, int hp, int armor)
        {
            var person = Asset<PersonData>(name);
            person.hp = person.hpMax = hp;
            person.furyMax = 100;
            person.furyMarkerStep = 25;
            person.armor = person.armorMax = armor;
            person.damage = 10;
            person.moveSpeed = 5;
            person.width = 1;
            person.height = 2;
            person.effects = new List<Effect>();
            person.spawnSpeed = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
            person.animationNames = new StringStringEntry[0];
            person.defaultMixSkins = new List<string>();
            person.icon = BlankSprite;
            return person;
        }

        /// <summary>
        /// Creates a skeleton asset named after the hero plus "Skeleton" and adds one Skin per name
        /// to its skeleton data. The hero asset then gets that skeleton, the person and blank
        /// icons.
        /// </summary>
        private HeroData Hero(string name, PersonData person, params string[] skins)
        {
            var skeleton = Asset<SkeletonDataAsset>(name + "Skeleton");
            foreach (string skin in skins) skeleton.GetSkeletonData(false).Skins.Add(new Skin(skin));
            return Asset<HeroData>(name, ("_person", person), ("_skeleton", skeleton), ("_iconOpen", BlankSprite), ("_iconClose", BlankSprite));
        }

        /// <summary>
        /// The base fields are applied in Asset, and the extra fields afterwards in a second Set.
        /// That order lets LeatherArmor's, Amulet's and Ring's _effects take the place of the empty
        /// effect list given here.
        /// </summary>
        private T Item<T>(string name, ItemQualityType quality, HeroData hero, int cost, int maxUpgrade, string skin, params (string, object)[] fields)
            where T : ItemData
        {
            var item = Asset<T>(name, ("_qualityType", quality), ("_hero", hero), ("_costGold", cost), ("_maxUpgradeLevel", maxUpgrade),
                ("_skinName", skin), ("_icon", BlankSprite), ("_effects", new List<Effect>()));
            return Set(item, fields);
        }

        /// <summary>
        /// Same pattern as Item. A product gets a blank icon, a silent buy sound and no parts
        /// unless fields replace them.
        /// </summary>
        private GameProduct Product(string name, CurrencyData currency, params (string, object)[] fields)
        {
            return Set(Asset<GameProduct>(name, ("_currency", currency), ("_icon", BlankSprite), ("_buySound", Silence), ("_parts", new ProductPart[0])), fields);
        }

        /// <summary>
        /// Gives every level the same defaults, which callers then change. All heroes may play. The
        /// scene names come from the level name, so "Level1" gets "Level1Logic" and
        /// "Level1Graphics". Allies, reward heroes, priority modifiers and waves start empty. The
        /// levels passed in become the required completed levels.
        /// </summary>
        private LevelData Level(string name, LevelType type, string point, int cost, LevelReward first, LevelReward second, params LevelData[] required)
        {
            var level = Asset<LevelData>(name);
            level.type = type;
            level.mapPointName = point;
            level.levelCost = cost;
            level.firstReward = first;
            level.secondReward = second;
            level.requiredCompleteLevels = required;
            level.playerType = LevelPlayerType.AllHeroes;
            level.logicScene = name + "Logic";
            level.graphicsScene = name + "Graphics";
            level.allies = new List<Vector2Int>();
            level.rewardHeroes = new HeroData[0];
            level.priorityModifiers = new LevelPriorityModifier[0];
            level.waveData = new LevelWaveData[0];
            return level;
        }

        // Story levels 1-3 (1 and 3 start a location with their cut scene, 1 ends with one), two quests opened by level 1 and the survival.
        private LevelDataStorage LevelContent()
        {
            // The first argument pair is the first-time reward and the second is the later reward.
            // Level1 is played by the Knight alone.
            LevelData level1 = Level("Level1", LevelType.Story, "Village", 1, new LevelReward { gold = 100, skull = 5 }, new LevelReward { gold = 40 });
            level1.playerType = LevelPlayerType.OneHero;
            level1.hero = Knight;
            level1.cutsceneName = "CutScene1";
            level1.endCutsceneName = "CutScene1End";
            // Needs Level1 and one completed quest. It is a boss level, and it grants the
            // Huntress.
            LevelData level2 = Level("Level2", LevelType.Story, "Forest", 1, new LevelReward { gold = 200, soulStone = 2, medal = 1 }, new LevelReward { gold = 60 }, level1);
            level2.requiredCompleteQuests = 1;
            level2.boss = true;
            level2.rewardHeroes = new[] { Huntress };
            LevelData level3 = Level("Level3", LevelType.Story, "Castle", 2, new LevelReward { gold = 300, skull = 10, medal = 2 }, new LevelReward { gold = 80 }, level2);
            level3.playerType = LevelPlayerType.OneHero;
            level3.hero = Huntress;
            level3.cutsceneName = "CutScene2";
            // Both quests open after Level1, start at priority 1, and pay the same for a first and
            // a later win.
            LevelData quest1 = Level("Quest1", LevelType.Quest, "Farm", 1, new LevelReward { gold = 80, skull = 3 }, new LevelReward { gold = 80, skull = 3 }, level1);
            quest1.priority = 1;
            LevelData quest2 = Level("Quest2", LevelType.Quest, "Mill", 1, new LevelReward { gold = 90, soulStone = 1 }, new LevelReward { gold = 90, soulStone = 1 }, level1);
            quest2.priority = 1;
            // Only Quest1 carries a priority modifier, which points at Quest2 with value 1.
            quest1.priorityModifiers = new[] { new LevelPriorityModifier { level = quest2, modifier = 1 } };
            // The survival level requires no other level and pays one medal either way.
            LevelData survival = Level(SurvivalLevel, LevelType.Survival, "Arena", 3, new LevelReward { medal = 1 }, new LevelReward { medal = 1 });
            survival.leaderboardId = "board_survival";
            survival.winWave = 3;
            // For waves w = 1, 2, 3, enemy hp is ×1.5, ×2 and ×2.5, and enemy damage is ×1.25,
            // ×1.5 and ×1.75. Gold is 50, 100 and 150. Medals come from the integer w / 3, which
            // is 0, 0 and 1, so only wave 3 pays a medal.
            survival.waveData = Enumerable.Range(1, 3).Select(w => new LevelWaveData
            {
                enemyHpMultiplier = 1 + 0.5f * w, enemyDamageMultiplier = 1 + 0.25f * w, goldMultiplier = w, reward = new LevelReward { gold = 50 * w, medal = w / 3 }
            }).ToArray();
            // Level1 and Level3 are the locations. survivalLevelDuration is 3 × 24 × 3600 = 259200
            // seconds, three days, which Game turns into milliseconds when it checks the current
            // event.
            return Asset<LevelDataStorage>("LevelDataStorage", ("levels", new[] { level1, level2, level3, quest1, quest2, survival }),
                ("locations", new[] { level1, level3 }), ("maxQuestAvailable", 1), ("currentPriorityMax", 5f), ("currentPriorityStep", 1f),
                ("survivalTraderLevel", 0), ("survivalLevelDuration", 3 * 24 * 3600));
        }

        private MarketDataStorage MarketContent()
        {
            // Two fury potions, the extra part that StarterPack adds to its 1000 gold.
            var potions = new[] { new ProductPart { item = Find<ItemData>("FuryPotion"), number = 2 } };
            // SoulStonePack and GoldPack cost game currency (250 gold and 2 soul stones).
            // SoulStones10 and StarterPack carry purchase ids instead.
            GameProduct[] products =
            {
                Product("SoulStonePack", new CurrencyData { soulStone = 3 }, ("_costGold", 250), ("_number", 3)),
                Product("GoldPack", new CurrencyData { gold = 300 }, ("_costSoulStone", 2), ("_number", 300)),
                Product("SoulStones10", new CurrencyData { soulStone = 10 }, ("_purchaseId", "soulstones_10"), ("_number", 10)),
                Product("StarterPack", new CurrencyData { gold = 1000 }, ("_purchaseId", "starter_pack"), ("_parts", potions), ("_discount", 30)),
            };
            GameProduct[] adProducts =
            {
                Product("AdGold", new CurrencyData { gold = 50 }), Product("AdSkulls", new CurrencyData { skull = 5 }),
                Product("AdPotion", default, ("_parts", new[] { new ProductPart { item = Find<ItemData>("HealthPotion") } })),
            };
            var groups = new List<ItemGroupData>();
            // Builds 4 item types × 3 qualities, so 12 groups.
            foreach (ItemType type in new[] { ItemType.Weapon, ItemType.Armor, ItemType.Accessories, ItemType.Potion })
            {
                foreach (ItemQualityType quality in new[] { ItemQualityType.A, ItemQualityType.B, ItemQualityType.C })
                {
                    // The step grows with the quality's enum value. For example, a quality whose
                    // value is 1 gets step 10, upgrade costs 10, 20 and 30, and an extra sell cost
                    // of 10.
                    int step = 5 * (1 + (int)quality);
                    groups.Add(new ItemGroupData { itemType = type, qualityType = quality, upgradeCost = new[] { step, 2 * step, 3 * step }, additionalSellCost = step });
                }
            }
            // Three trader levels, from a mostly-A assortment up to one with 30% C weight and
            // stronger enemies. The three trader slots cover Knight weapons and armor, Huntress
            // weapons, and armor and accessories for any hero.
            return Asset<MarketDataStorage>("MarketDataStorage", ("products", products), ("randomAdsProducts", adProducts), ("itemGroups", groups.ToArray()),
                ("traderLevels", new[] { Trader(70, 30, 0, ItemQualityType.A, 0, 0, 0, 2), Trader(50, 40, 10, ItemQualityType.B, 10, 1, 10, 5),
                    Trader(30, 40, 30, ItemQualityType.B, 25, 2, 20, 0) }),
                ("traderSlots", new[]
                {
                    new TraderSlotData { hero = Knight, itemTypes = new List<ItemType> { ItemType.Weapon, ItemType.Armor } },
                    new TraderSlotData { hero = Huntress, itemTypes = new List<ItemType> { ItemType.Weapon } },
                    new TraderSlotData { itemTypes = new List<ItemType> { ItemType.Armor, ItemType.Accessories } },
                }),
                ("traderItemsRefreshCost", 2), ("itemBuySound", Silence), ("itemSellSound", Silence));
        }

        /// <summary>
        /// a, b and c become the weights for qualities A, B and C. The single enemyPct raises both
        /// enemy damage and enemy hp by the same percentage.
        /// </summary>
        private static TraderLevelData Trader(float a, float b, float c, ItemQualityType potion, float goldPct, int skulls, float enemyPct, int cost)
        {
            return new TraderLevelData
            {
                qualityTypeWeights = new[]
                {
                    new QualityTypeFloatPair { key = ItemQualityType.A, value = a }, new QualityTypeFloatPair { key = ItemQualityType.B, value = b },
                    new QualityTypeFloatPair { key = ItemQualityType.C, value = c }
                },
                potionQualityType = potion, modifierGoldRewardPct = goldPct, additionalSkulls = skulls,
                modifierEnemyDamagePct = enemyPct, modifierEnemyHpPct = enemyPct, upgradeCost = cost
            };
        }
    }
}
