/*
 * Scene component that supplies test progress and init data set in the inspector. On Awake it
 * registers itself and the main menu and combat init data in the shared Context, but only when the
 * game manager's TransitionNumber is 0. ToSaveData builds a UserSave from the fields. It copies
 * the currencies and help progress, writes fixed default settings, saves each item, hero and level
 * in list order, and leaves the trader slot list empty. LevelTestProgress is the serializable
 * per-level entry that becomes a LevelProgressSave.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;
using TorvaRio.DeadlyRage.Managers;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
namespace TorvaRio.DeadlyRage
{
    public class TestProgress : MonoBehaviour
    {
        public MainMenuInitData mainMenuInitData;
        public CombatInitData combatInitData;
        
        public int gold;
        public int skull;
        public int soulStone;
        public int medal;
        public int heart;
        
        public int helpProgress;

        public List<Item> items;
        public List<Hero> heroesProgress;

        public List<LevelTestProgress> levelsProgress;

        public int traderUpgradeLevel;
        public List<ItemData> traderItems;
        
        public bool saveChanges;
        public bool test;

        private void Awake()
        {
            // Works on the shared Context.Instance.
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            var gameManager = context.Get<IGameManager>();
            // Registration happens only when TransitionNumber is 0; any other value leaves the
            // context unchanged.
            if (gameManager.TransitionNumber == 0)
            {
                context.Add(this);

                context.Set(mainMenuInitData);
                context.Set(combatInitData);
            }
        }

        public UserSave ToSaveData()
        {
            var newSave = new UserSave();
            // Stamped with ProgressManager's current SaveVersion.
            newSave.version = ProgressManager.SaveVersion;
            newSave.gold = gold;
            newSave.skull = skull;
            newSave.soulStone = soulStone;
            newSave.medal = medal;
            newSave.heart = heart;
            
            #region #Settings
            
            // These settings are fixed: both volumes 75, vibration on and an empty language; only
            // helpProgress comes from the component.
            newSave.musicVolume = 75;
            newSave.soundVolume = 75;
            newSave.vibration = true;
            newSave.language = string.Empty;
            newSave.helpProgress = helpProgress;
            
            #endregion

            // Each array is sized to its list, so entry i of the save matches entry i of the list;
            // the lists must be non-null.
            newSave.items = new ItemProgressSave[items.Count];
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                newSave.items[i] = item.Save();
            }
            
            newSave.heroes = new HeroProgressSave[heroesProgress.Count];
            for (var i = 0; i < heroesProgress.Count; i++)
            {
                var hero = heroesProgress[i];
                newSave.heroes[i] = hero.Save();
            }

            newSave.levels = new LevelProgressSave[levelsProgress.Count];
            for (var i = 0; i < levelsProgress.Count; i++)
            {
                var level = levelsProgress[i];
                newSave.levels[i] = level.Save();
            }

            #region #Trade
            
            newSave.traderUpgradeLevel = traderUpgradeLevel;
            // traderItems is not written, and trader slots are always an empty array.
            newSave.traderSlots = new TraderSlotSave[0];

            #endregion

            return newSave;
        }
    }

    [Serializable]
    public class LevelTestProgress
    {
        [SerializeField, AssetsOnly]
        [FormerlySerializedAs("level")]
        private LevelData data;
        [SerializeField]
        private int completedNumber;
        [SerializeField]
        private int currentCompleteQuests;
        [SerializeField]
        private float currentPriority;
        [SerializeField]
        private float priorityModifier;
        [SerializeField]
        private bool available;
        
        /// <summary>
        /// Uses data.name as the save name, so data must be assigned. currentCompleteQuests goes
        /// into requiredCompleteQuests, and priorityModifier is not written.
        /// </summary>
        public LevelProgressSave Save()
        {
            return new LevelProgressSave
            {
                name = data.name,
                completedNumber = completedNumber,
                requiredCompleteQuests = currentCompleteQuests,
                currentPriority = currentPriority,
                available = available
            };
        }
    }
}
