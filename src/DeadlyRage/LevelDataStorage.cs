/*
 * Defines a Unity asset, created from the Data menu, that stores the level and location arrays and
 * quest, priority and survival settings, and returns a level by name. It also declares plain
 * serializable containers for level progress saves and scene-loading requests. MultiSceneLoading
 * exposes progress and completion through read-only properties that wrap public fields, so code
 * can change them through either path.
 */
using Sirenix.OdinInspector;
using System;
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
        public Func<System.Collections.IEnumerator> process;

    }

    /// <summary>
    /// Its property getters only read the public progress and completeAsyncLoad fields, so any code
    /// that writes those fields changes what Progress and CompleteAsyncLoad report.
    /// </summary>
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

    [CreateAssetMenu(fileName = "LevelDataStorage", menuName = "Data/LevelDataStorage")]
    public class LevelDataStorage : ScriptableObject
    {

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
        /// Does a linear search of levels by exact, case-sensitive name and returns the first
        /// match, so a duplicate name hides any later entry; returns null when nothing matches.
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
