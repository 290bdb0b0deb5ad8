using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Items;
using Spine.Unity;
using UnityEngine;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// The game's shared content: heroes, items, daily rewards, loading tips, the AI states every
    /// person gets, and the menu icons.
    /// </summary>
    [CreateAssetMenu(fileName = "DataStorage", menuName = "Data/DataStorage")]
    public class DataStorage : ScriptableObject
    {
        [SerializeField] private HeroData[] _heroes;
        [SerializeField] private ItemData[] _items;
        [SerializeField] private GameProduct[] _dailyRewards;
        [SerializeField] private string[] _helpTexts;
        [SerializeField] private int _rebornCost;
        [SerializeField] private BehaviourTreeData _commonStates;
        [SerializeField] private SkeletonDataAsset _notHeroPlayerSkeleton;
        /// <summary>
        /// Indexed by the ItemQualityType value.
        /// </summary>
        [SerializeField] private Sprite[] _qualityIcons;
        /// <summary>
        /// Indexed by the ItemType value.
        /// </summary>
        [SerializeField] private Sprite[] _emptySlotIcons;

        public HeroData[] Heroes => _heroes;
        public ItemData[] Items => _items;
        public IGameProduct[] DailyRewards => _dailyRewards;
        /// <summary>
        /// Localization terms of the tips shown while loading.
        /// </summary>
        public string[] HelpTexts => _helpTexts;
        public int RebornCost => _rebornCost;
        public BehaviourTreeData CommonStates => _commonStates;
        public SkeletonDataAsset NotHeroPlayerSkeleton => _notHeroPlayerSkeleton;

        /// <summary>
        /// Finds an item by asset name; null when there is none.
        /// </summary>
        public ItemData GetItemData(string name)
        {
            return Array.Find(_items, item => item.name == name);
        }

        public Sprite GetQualityIcon(ItemQualityType type)
        {
            return _qualityIcons[(int)type];
        }

        public Sprite GetEmptySlotIcon(ItemType type)
        {
            return _emptySlotIcons[(int)type];
        }
    }
}
