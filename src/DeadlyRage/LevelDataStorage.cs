using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio.DeadlyRage
{

    [Serializable]
    public class LevelProgressSave
    {

        public string name;
        public int completedNumber;
        public int requiredCompleteQuests;
        public float currentPriority;
        public bool available;
        public int survivalId;

    }

    [Serializable]
    public class LoadingInitData
    {

        public bool cutScene;
        public string[] scenes;
        /// <summary>
        /// Unity does not serialize delegates, so process holds a value only when set from code at
        /// runtime.
        /// </summary>
        public Func<System.Collections.IEnumerator> process;

    }

    public class MultiSceneLoading
    {

        public string[] Scenes { get; set; }
        public bool AllowSceneActivation { get; set; }

        public bool async = true;

        public bool CompleteAsyncLoad
        {
            get
            {
                return completeAsyncLoad;
            }
        }

        public float Progress { get { return progress; } }

        public float progress = 0f;
        public bool completeAsyncLoad = false;
        public Action endAsyncLoad;

    }

    [CreateAssetMenu(fileName = "LevelData", menuName = "Data/LevelData")]
    public class LevelData : ScriptableObject
    {

        /// <summary>
        /// Localization keys are built from the asset name, so an asset named "Forest" gives
        /// "Scene/Forest/Name"; renaming the asset changes all three keys.
        /// </summary>
        public string NameKey { get { return "Scene/" + name + "/Name"; } }
        public string DescriptionKey { get { return "Scene/" + name + "/Description"; } }
        public string WinDescriptionKey { get { return "Scene/" + name + "/WinDescription"; } }
        /// <summary>
        /// Uses mapPointName rather than the asset name; a null or empty mapPointName gives
        /// "Scene//Name".
        /// </summary>
        public string MapPointNameKey { get { return "Scene/" + mapPointName + "/Name"; } }

        [SceneName(false)]
        public string graphicsScene;
        [SceneName(false)]
        public string logicScene;
        //Map
        public string mapPointName;
        //levelScene
        public List<Vector2Int> allies;
        public LevelType type;
        /// <summary>
        /// ShowIf and HideIf only change what the Odin inspector draws; hidden fields still keep
        /// and serialize their values.
        /// </summary>
        [ShowIf("type", LevelType.Story)]
        public bool boss;
        public LevelPlayerType playerType;
        [ShowIf("playerType", LevelPlayerType.OneHero)]
        public HeroData hero;
        //preview
        [HideIf("type", LevelType.Survival)]
        public LevelData[] requiredCompleteLevels;
        [HideIf("type", LevelType.Quest)]
        public int requiredCompleteQuests;
        [ShowIf("type", LevelType.Quest)]
        public float priority;
        [ShowIf("type", LevelType.Survival)]
        [TableList]
        public LevelWaveData[] waveData;
        [ShowIf("type", LevelType.Survival)]
        public int winWave;
        public int levelCost;
        public HeroData[] rewardHeroes;
        public LevelPriorityModifier[] priorityModifiers;

        public LevelReward firstReward;
        public LevelReward secondReward;
        [SceneName(true)]
        public string cutsceneName;
        [SceneName(true)]
        public string endCutsceneName;
        [ShowIf("type", LevelType.Survival)]
        public string leaderboardId;
        /// <summary>
        /// Always 100, whatever the rewards hold.
        /// </summary>
        public float RewardGoldPct { get { return 100; } }
        /// <summary>
        /// True only when cutsceneName is neither null nor empty.
        /// </summary>
        public bool Cutscene { get { return !string.IsNullOrEmpty(cutsceneName); } }

    }

    [CreateAssetMenu(fileName = "LevelDataStorage", menuName = "Data/LevelDataStorage")]
    public class LevelDataStorage : ScriptableObject
    {

        /// <summary>
        /// AssetList only limits the inspector picker to assets under that path; it has no runtime
        /// effect.
        /// </summary>
        [SerializeField]
        [AssetList(Path = "Data/Levels/")]
        private LevelData[] levels;
        [SerializeField]
        private LevelData[] locations;
        [SerializeField]
        private int maxQuestAvailable;
        [SerializeField]
        private float currentPriorityMax;
        [SerializeField]
        private float currentPriorityStep;
        [SerializeField]
        private int survivalTraderLevel;
        [SerializeField]
        private int survivalLevelDuration;

        public LevelData[] Levels { get { return levels; } }
        public LevelData[] Locations { get { return locations; } }
        public int MaxQuestAvailable { get { return maxQuestAvailable; } }
        public float CurrentPriorityMax { get { return currentPriorityMax; } }
        public float CurrentPriorityStep { get { return currentPriorityStep; } }
        public int SurvivalTraderLevel { get { return survivalTraderLevel; } }
        public int SurvivalLevelDuration { get { return survivalLevelDuration; } }

        /// <summary>
        /// Linear search by exact, case-sensitive asset name. The first match wins on duplicates,
        /// and null is returned when none matches. Every entry of levels must be non-null.
        /// </summary>
        public LevelData GetLevel(string name)
        {
            for (int i = 0; i < levels.Length; i++)
                if (levels[i].name == name)
                    return levels[i];

            return null;
        }

    }
}
