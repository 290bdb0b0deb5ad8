/*
 * Shows a hero's equipment as a row of ItemSlot toggles and drives the hero's Spine skeleton.
 * Awake calls Init(Context), which spawns one ItemSlot from the ObjectPool per entry of
 * Constants.ItemTypesOrder. Init(Hero, DataStorage) must come after that: it assigns the skeleton,
 * fills the slots from the hero's items and mixes in the hero's skins. A click on a slot reaches
 * OnSlotSelect, which turns it into an ItemType for the action from SetItemSlotAction.
 * SetHeroSlotsDirty with UpdateState defers a refresh, and InitNPS shows a non-hero skeleton with
 * all slots hidden.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    /// <summary>
    /// UI Слот Героя.
    /// </summary>
    public class HeroSlot : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the inspector, then replaced by heroProgress.HeroData in Init(Hero,
        /// DataStorage), or set to null by InitNPS.
        /// </summary>
        [FormerlySerializedAs("hero")] [SerializeField]
        private HeroData _hero;
        [FormerlySerializedAs("heroSlotsContent")] [SerializeField]
        private RectTransform _heroSlotsContent;
        [FormerlySerializedAs("heroSlotPrefab")] [SerializeField]
        private ItemSlot _heroSlotPrefab;
        [FormerlySerializedAs("skeletonGraphic")] [SerializeField]
        private SkeletonGraphic _skeletonGraphic;
        [FormerlySerializedAs("toggleGroup")] [SerializeField]
        private ToggleGroup _toggleGroup;
        
        /// <summary>
        /// Source of items and skins. UpdateHeroSlots and UpdateHeroSkins read it without a null
        /// check, so they need Init(Hero, DataStorage) first, and InitNPS clears it.
        /// </summary>
        private Hero _heroProgress;
        private DataStorage _dataStorage;
        /// <summary>
        /// Set once the slots exist, so Init(Context) spawns them a single time even when it is
        /// called again after Awake.
        /// </summary>
        private bool _init;
        private RectTransform _rectTransform;
        private ItemSlot[] _heroSlots;
        /// <summary>
        /// Null until SetItemSlotAction is called; while null, slot selections are ignored.
        /// </summary>
        private Action<ItemType> _itemSlotAction;
        /// <summary>
        /// Set by SetHeroSlotsDirty and cleared at the end of UpdateHeroSlots; UpdateState reads
        /// it.
        /// </summary>
        private bool _heroSlotsDirty;
        /// <summary>
        /// Reused buffer that UpdateHeroSkins passes to GetHeroSkins on each call; only its values
        /// are used.
        /// </summary>
        private readonly Dictionary<int, string> _tmpHeroSkins = new Dictionary<int, string>();


        /// <summary>
        /// Данные Героя.
        /// </summary>
        public HeroData Hero => _hero;

        public RectTransform RectTransform => _rectTransform;

        public ItemSlot[] HeroSlots => _heroSlots;


        /// <summary>
        /// Init(Context) has its own guard, so a caller that already ran it does not get a second
        /// set of slots.
        /// </summary>
        private void Awake()
        {
            Init(Context.Instance);
        }

        /// <summary>
        /// Назначить действие на кнопки слотов.
        /// </summary>
        /// <param name="action">Доступные действия.</param>
        public void SetItemSlotAction(Action<ItemType> action)
        {
            _itemSlotAction = action;
            
            for (int i = 0; i < _heroSlots.Length; i++)
            {
                var slot = _heroSlots[i];
                slot.CanSelect = true;
            }
        }

        /// <summary>
        /// Инициализация.
        /// </summary>
        public void Init(Context context)
        {
            // Second and later calls return here, keeping the slots and the toggle group bindings
            // already made.
            if (_init) return;
            
            _rectTransform = GetComponent<RectTransform>();

            // Slot i always stands for Constants.ItemTypesOrder[i]. OnSlotSelect, GetSlot and
            // UpdateHeroSlots all depend on this index match, so the array order fixes the slot
            // order.
            _heroSlots = new ItemSlot[Constants.ItemTypesOrder.Length];

            var pool = context.Get<ObjectPool>();
            
            for (int i = 0; i < _heroSlots.Length; i++)
            {
                // SetParent with worldPositionStays false keeps the prefab's local layout values
                // relative to the content rect.
                var slot = pool.Spawn(_heroSlotPrefab);
                slot.name = "HeroSlot" + i;
                slot.transform.SetParent(_heroSlotsContent, false);
                
                _heroSlots[i] = slot;
                
                // Stays off until SetItemSlotAction enables it.
                slot.CanSelect = false;
                // Makes the slot's count show Item.CanUseNumber instead of Item.Number.
                slot.HeroSlot = true;
                // ItemSlot raises this only for selections the user makes, not for changes through
                // its Selected setter.
                slot.OnSelect = OnSlotSelect;
                slot.ToggleGroup = _toggleGroup;
            }
            _init = true;
        }

        /// <summary>
        /// Finds the slot's index in _heroSlots and reports the item type at the same index in
        /// ItemTypesOrder. For example, the third slot reports ItemTypesOrder[2]. A slot that is
        /// not in the array gives -1 and is ignored.
        /// </summary>
        private void OnSlotSelect(ItemSlot slot)
        {
            if (_itemSlotAction != null)
            {
                int index = Array.IndexOf(_heroSlots, slot);
                
                if (index != -1)
                {
                    _itemSlotAction.Invoke(Constants.ItemTypesOrder[index]);
                }
            }
        }
        
        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="heroProgress">Прогресс героя.</param>
        /// <param name="dataStorage">Хранилище данных.</param>
        public void Init(Hero heroProgress, DataStorage dataStorage)
        {
            _dataStorage = dataStorage;
            _heroProgress = heroProgress;
            _hero = heroProgress.HeroData;
            // Initialize(true) rebuilds the graphic from the newly assigned asset, so the old
            // hero's skeleton is not kept.
            _skeletonGraphic.skeletonDataAsset = _hero.Skeleton;
            _skeletonGraphic.Initialize(true);

            // Called with its default, so skins are mixed in as well and the dirty flag is
            // cleared.
            UpdateHeroSlots();
        }

        public void InitNPS(DataStorage dataStorage)
        {
            _dataStorage = dataStorage;
            _heroProgress = null;
            _hero = null;
            // Uses the storage's non-hero skeleton. _heroProgress is null from here, so
            // UpdateHeroSlots must not run until a hero is set again.
            _skeletonGraphic.skeletonDataAsset = dataStorage.NotHeroPlayerSkeleton;
            _skeletonGraphic.Initialize(true);

            for (int i = 0; i < _heroSlots.Length; i++)
            {
                var heroSlot = _heroSlots[i];
                // UpdateHeroSlots activates them again.
                heroSlot.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Обновить состояние.
        /// </summary>
        public void UpdateState()
        {
            // Meant for periodic calls: the rebuild happens only after SetHeroSlotsDirty.
            if (_heroSlotsDirty)
            {
                UpdateHeroSlots();
            }
        }

        /// <summary>
        /// Пометить как грязный.
        /// </summary>
        public void SetHeroSlotsDirty()
        {
            _heroSlotsDirty = true;
        }
        
        /// <summary>
        /// Обновить слота Героя.
        /// </summary>
        public void UpdateHeroSlots(bool updateSkins = true)
        {
            for (int i = 0; i < _heroSlots.Length; i++)
            {
                var slot = _heroSlots[i];
                // Slot i shows the hero's item of type ItemTypesOrder[i], which can be null when
                // nothing is equipped.
                var item = _heroProgress.GetItem(Constants.ItemTypesOrder[i]);

                // Turns the slot back on in case InitNPS hid it.
                slot.gameObject.SetActive(true);
                
                // itemData is left null, so an empty slot takes the ItemSlot branch that clears
                // the icon and quality frame.
                var data = new ItemSlot.ItemSlotInitData
                {
                    item = item,
                    dataStorage = _dataStorage,
                };
                slot.Init(data);

                if (item == null)
                {
                    // The empty-slot icon for this type replaces the cleared sprite, and the Icon
                    // setter also resizes it to its native size.
                    slot.Icon = _dataStorage.GetEmptySlotIcon(Constants.ItemTypesOrder[i]);
                }
            }
            // Passing false keeps the skeleton's current skins and refreshes only the slots.
            if (updateSkins)
            {
                UpdateHeroSkins();
            }
            _heroSlotsDirty = false;
        }

        /// <summary>
        /// Обновить скины тела Героя.
        /// </summary>
        public void UpdateHeroSkins()
        {
            // Only the dictionary's values are used. Each skin name is mixed into the skeleton in
            // enumeration order.
            _heroProgress.GetHeroSkins(_tmpHeroSkins);
            
            foreach (string skin in _tmpHeroSkins.Values)
            {
                _skeletonGraphic.Skeleton.SetMixSkin(skin);
            }
        }

        public void SetMixSkin(string skinName)
        {
            // Null or empty names are ignored.
            if (string.IsNullOrEmpty(skinName)) return;
            
            _skeletonGraphic.Skeleton.SetMixSkin(skinName);
        }
        
        /// <summary>
        /// Получить слоты снаряжения.
        /// </summary>
        /// <param name="type">Тип предмета.</param>
        /// <returns>Слот снаряжения.</returns>
        public ItemSlot GetSlot(ItemType type)
        {
            // A type missing from ItemTypesOrder gives index -1, and the array access then throws
            // IndexOutOfRangeException.
            return _heroSlots[Array.IndexOf(Constants.ItemTypesOrder, type)];
        }

        public void SetAllTogglesOff()
        {
            // Turns off every toggle in the group. ItemSlot treats this as a deselection and
            // raises no callback. Nothing happens when no group is assigned.
            if (_toggleGroup != null)
            {
                _toggleGroup.SetAllTogglesOff();
            }
        }
    }
}
