/*
 * Holds a LevelData asset together with one player's progress on it: its completion count,
 * completed quests, priority adjustments and the available and open flags. Save copies that
 * progress into a LevelProgressSave, and Load restores it. How availability and playability are
 * judged depends on the level type. CreateLevel builds a SurvivalLevel for survival data.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage
{
    [System.Serializable]
    public class Level
    {
        [SerializeField]
        [AssetsOnly]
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
        [SerializeField]
        private bool open;

        public Level(LevelData level)
        {
            data = level;
        }

        public LevelData Data => data;
        public int CompletedNumber { get => completedNumber; set => completedNumber = value; }
        public float CurrentPriority { get => currentPriority; set => currentPriority = value; }
        public float PriorityModifier { get => priorityModifier; set => priorityModifier = value; }
        /// <summary>
        /// Kept within 0..data.requiredCompleteQuests, so with 3 required, setting 5 stores 3 and
        /// setting -1 stores 0.
        /// </summary>
        public int CurrentCompleteQuests { get => currentCompleteQuests; set => currentCompleteQuests = Mathf.Clamp(value, 0, data.requiredCompleteQuests); }
        
        public bool Available 
        {
            get
            {
                // Story levels are always available whatever the stored flag; any other type
                // throws.
                return data.type switch
                {
                    LevelType.Story => true,
                    LevelType.Quest => available,
                    LevelType.Survival => available,
                    _ => throw new System.Exception(),
                };
            } 
            set
            {
                available = value;
            } 
        }

        public bool Open { get => open; set => open = value; }
        /// <summary>
        /// Any nonzero count means completed.
        /// </summary>
        public bool Completed => completedNumber != 0;
        /// <summary>
        /// Base 2, current -5 and modifier 1 sum to -2, which is raised to 0.
        /// </summary>
        public float ResultPriority => Mathf.Max(data.priority + currentPriority + priorityModifier, 0f);
        /// <summary>
        /// The first reward is given until the first completion, and the second reward after that.
        /// </summary>
        public LevelReward Reward => Completed ? data.secondReward : data.firstReward;

        public virtual void Load(LevelProgressSave save)
        {
            // Any loaded level is marked open.
            open = true;
            completedNumber = save.completedNumber;
            currentCompleteQuests = save.requiredCompleteQuests;
            currentPriority = save.currentPriority;
            available = save.available;
        }

        public virtual LevelProgressSave Save()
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

        /// <summary>
        /// Check is any quests of this level doable
        /// </summary>
        public bool IsCanPlay()
        {
            // Story levels need enough completed quests, Quest levels only the flag, and Survival
            // levels both.
            return data.type switch
            {
                LevelType.Story => currentCompleteQuests >= data.requiredCompleteQuests,
                LevelType.Quest => available,
                LevelType.Survival => available && currentCompleteQuests >= data.requiredCompleteQuests,
                _ => throw new System.Exception(),
            };
        }

        public static Level CreateLevel(LevelData data)
        {
            switch (data.type)
            {
                case LevelType.Survival:
                    // Every other type falls through to a plain Level.
                    return new SurvivalLevel(data);
            }
            return new Level(data);
        }
    }
}
