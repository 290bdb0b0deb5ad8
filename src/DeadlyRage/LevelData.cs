/*
 * A level asset holding the scenes to load, who may play it, what unlocks it, survival waves,
 * rewards and cutscenes. Its localization keys are built from the asset name.
 */
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    [CreateAssetMenu(fileName = "LevelData", menuName = "Data/LevelData")]
    public class LevelData : ScriptableObject
    {

        public string NameKey { get { return "Scene/" + name + "/Name"; } }
        public string DescriptionKey { get { return "Scene/" + name + "/Description"; } }
        public string WinDescriptionKey { get { return "Scene/" + name + "/WinDescription"; } }
        /// <summary>
        /// Built from mapPointName rather than the asset name, so levels with the same map point
        /// get the same key.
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
        /// ShowIf and HideIf only hide fields in the Odin inspector; a hidden field still keeps and
        /// serializes its value whatever the type.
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
        /// A constant: every level returns 100, whatever the asset holds.
        /// </summary>
        public float RewardGoldPct { get { return 100; } }
        /// <summary>
        /// Only cutsceneName counts here; endCutsceneName does not affect this value.
        /// </summary>
        public bool Cutscene { get { return !string.IsNullOrEmpty(cutsceneName); } }

    }
}
