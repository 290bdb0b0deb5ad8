/*
 * Drives the hero equipment screen. It lists the heroes that have progress, shows the selected
 * hero's equipment slots, and fills a scroll-snap slider with items of the chosen type that the
 * player owns or the store offers. Picking an item equips it when owned and fills the info panel
 * with its name, description parameters, level and the buy, upgrade and sell buttons. Selecting a
 * hero or changing the type filter rebuilds the slider at once, while buying or equipping only
 * sets a dirty flag that UpdateState consumes to re-init the existing slots. Selling goes through
 * a confirmation hint whose OK callback performs the sale and rebuilds the slider.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Items;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class HeroSettingsWindow : WindowController
	{
		[FormerlySerializedAs("headerKey")]
		[SerializeField]
		private string _headerKey;
		
		[FormerlySerializedAs("skullHintAnchor")]
		[SerializeField]
		private Transform _skullHintAnchor;

		[FormerlySerializedAs("itemSlider")]
		[SerializeField]
		private ScrollSnapRect _itemSlider;

		[FormerlySerializedAs("heroNodeUI")]
		[SerializeField]
		private HeroSlot _heroNodeUI;

		[FormerlySerializedAs("itemElementPrefab")]
		[SerializeField]
		private ItemSlot _itemElementPrefab;

		[FormerlySerializedAs("toggleGroup")]
		[SerializeField]
		private ToggleGroup _toggleGroup;

		[FormerlySerializedAs("itemNameText")]
		[SerializeField]
		private LocalizedText _itemNameText;

		[FormerlySerializedAs("itemDescriptionText")]
		[SerializeField]
		private LocalizedText _itemDescriptionText;

		[FormerlySerializedAs("itemLevelText")]
		[SerializeField]
		private LocalizedText _itemLevelText;

		[FormerlySerializedAs("buyButton")]
		[SerializeField]
		private ButtonWithText _buyButton;

		[FormerlySerializedAs("upgradeButton")]
		[SerializeField]
		private ButtonWithText _upgradeButton;

		[FormerlySerializedAs("sellButton")]
		[SerializeField]
		private Button _sellButton;

		[FormerlySerializedAs("sellHint")]
		[SerializeField]
		private DialogHint _sellHint;

		/// <summary>
		/// The slider always gets at least this many slots; any slots beyond the matching items are
		/// empty placeholders that cannot be selected.
		/// </summary>
		[FormerlySerializedAs("minItemCount")]
		[SerializeField]
		private int _minItemCount = 8;

		[FormerlySerializedAs("skullHintTextKey")]
		[SerializeField]
		private string _skullHintTextKey;
		
		[FormerlySerializedAs("sellHintTextKey")]
		[SerializeField]
		private string _sellHintTextKey;

		[FormerlySerializedAs("nextHeroButton")]
		[SerializeField]
		private Button _nextHeroButton;

		private IProgressManager _progress;
		private IMarketManager _marketManager;
		private IEventManager _eventManager;
		private ObjectPool _objectPool;
		private DataStorage _dataStorage;
		/// <summary>
		/// Item type shown in the slider. CloseAction does not reset it, so the next show reopens
		/// on the same type.
		/// </summary>
		private ItemType _itemTypeFilter;
		/// <summary>
		/// Heroes that have progress, rebuilt on every show; the order follows DataStorage.Heroes
		/// and sets the order NextHero cycles through.
		/// </summary>
		private List<HeroData> _allowedHeroes = new List<HeroData>();
		private ItemData _selectedItemData;
		private HeroData _selectHero;
		private Hero _selectHeroProgress;
		
		private List<ItemSlot> _sliderElements;
		/// <summary>
		/// Reused buffer returned by GetItemsToShow. Its contents change on every call, so callers
		/// must use it before calling again.
		/// </summary>
		private readonly List<ItemData> _tmpItemList = new List<ItemData>();
		/// <summary>
		/// Reused buffer that item parameter lookups fill before the values are pushed into the
		/// description text.
		/// </summary>
		private readonly List<StringStringEntry> _itemDescriptionParamsList = new List<StringStringEntry>();

		/// <summary>
		/// Set after buying or equipping so the next UpdateState re-inits the slots in place
		/// instead of respawning them.
		/// </summary>
		private bool _itemSliderDirty;

		protected override void OnLoad(Context context)
		{
			_sellHint.gameObject.SetActive(true);
		}

		protected override void OnInit(Context context)
		{
			_dataStorage = context.Get<DataStorage>();
			_progress = context.Get<IProgressManager>();
			_marketManager = context.Get<IMarketManager>();
			_eventManager = context.Get<IEventManager>();
			_objectPool = context.Get<ObjectPool>();
			_sliderElements = new List<ItemSlot>();
			
			_heroNodeUI.Init(context);
			_heroNodeUI.SetItemSlotAction(OnSelectSlotItem);

			_itemSlider.Init();
		}

		protected override void ShowAction()
		{
			// Heroes are resolved first so the slider is built for the current filter;
			// SetItemTypeFilter then only syncs the hero slot toggle and does not rebuild.
			InitHeroSelector();
			SetItemTypeFilter(_itemTypeFilter);

			_eventManager.TriggerEvent(new ChangeTopPanelInformation
			{
				header = _headerKey,

				skull = true,
				soulStone = true,
				gold = true,

				backButtonType = BackButtonType.Close
			});
		}

		protected override void UpdateState()
		{
			// Deferred refresh: existing slots get fresh ownership and equip state and are
			// re-sorted, without being respawned.
			if (_itemSliderDirty)
			{
				UpdateItemSlider(false);
			}
			
			_heroNodeUI.UpdateState();
		}

		#region InitHeroInformation
		private void InitHeroSelector()
		{
			// Only heroes with progress are offered. The last selected hero is kept only if it is
			// still in that list; otherwise null is passed on.
			_allowedHeroes.Clear();

			foreach (HeroData heroData in _dataStorage.Heroes)
			{
				Hero hero = _progress.GetHeroProgress(heroData);
				
				if (hero != null)
				{
					_allowedHeroes.Add(heroData);
				}
			}

			HeroData targetHero = _progress.LastSelectPerson;

			if (!_allowedHeroes.Contains(targetHero))
			{
				targetHero = null;
			}
			
			SelectHero(targetHero);
		}
		#endregion
		
		#region ItemsActions

		public void OnItemTypeFilterChange(bool state, ItemType type)
		{
			// Toggles report both switching on and switching off; only a toggle being switched on
			// changes the filter.
			if (!state)
			{
				return;
			}
			
			ChangeItemTypeFilter(type);
		}

		public void ChangeItemTypeFilter(ItemType type)
		{
			// Skipping an unchanged type avoids rebuilding the slider and resetting the selection.
			if (_itemTypeFilter == type)
			{
				return;
			}
			
			// Full rebuild. After it, the hero's equipped item of the new type becomes the
			// selection, or nothing if that slot is empty.
			SetItemTypeFilter(type);
			UpdateItemSlider(true);
			SelectUsedItem();
		}
		
		private void SetItemTypeFilter(ItemType type)
		{
			_itemTypeFilter = type;
			
			// Syncs the hero slot toggle with the filter and sets it only when it is not already
			// on.
			var slot = _heroNodeUI.GetSlot(type);

			if (!slot.Selected)
			{
				slot.Selected = true;
			}
		}
		#endregion

		#region HeroActions
		public void NextHero()
		{
			if (_selectHero == null)
			{
				return;
			}

			// Cycles forward and wraps. With three heroes, index 2 goes to 0, and an index of -1
			// for a hero not in the list also goes to 0.
			int index = _allowedHeroes.IndexOf(_selectHero);
			int nextIndex;
			if (index == _allowedHeroes.Count - 1)
			{
				nextIndex = 0;
			}
			else
			{
				nextIndex = index + 1;
			}

			index = nextIndex;

			HeroData newHero = _allowedHeroes[index];
			
			SelectHero(newHero);
		}
		
		private void SelectHero(HeroData hero)
		{
			// Reselecting the current hero does nothing. CloseAction clears this field so the next
			// show always rebuilds.
			if (_selectHero == hero)
			{
				return;
			}
			
			// Stored in progress so that later shows, and the level selection window, reopen on
			// this hero.
			_progress.LastSelectPerson = hero;

			_selectHero = hero;
			_selectHeroProgress = _progress.GetHeroProgress(hero);
			
			_heroNodeUI.Init(_selectHeroProgress, _dataStorage);
			UpdateItemSlider(true);
			SelectUsedItem();
			
			_nextHeroButton.interactable = _allowedHeroes.Count > 1;
		}

		private void SelectUsedItem()
		{
			// The selection follows what the hero currently wears in the filtered slot; passing
			// true also switches that item's slider toggle on.
			Item item = _selectHeroProgress.GetItem(_itemTypeFilter);

			if (item != null)
			{
				SelectItem(item.Data, true);
			}
			else
			{
				SelectItem(null);
			}
		}
		#endregion
		
		#region ItemActions
		
		public void SelectItem(ItemData itemData, bool onToggle = false)
		{
			// A previous selection with a skin may have left a preview skin on the hero, so the
			// hero's skins are refreshed before the new preview is applied.
			if (_selectedItemData != null && !string.IsNullOrEmpty(_selectedItemData.SkinName))
			{
				_heroNodeUI.UpdateHeroSkins();
			}
			
			if (itemData != null)
			{
				if (onToggle)
				{
					// onToggle syncs the slider toggle when the selection did not come from the
					// slider itself.
					ItemSlot slot = GetItemSliderSlot(itemData);

					slot.Selected = true;
				}
				
				_selectedItemData = itemData;
				_heroNodeUI.SetMixSkin(_selectedItemData.SkinName);
				// Selecting an owned item also equips it; UseSelectItem does nothing for items the
				// player does not own.
				UseSelectItem();
			}
			else
			{
				// Clearing the toggles keeps the slider from highlighting a slot when nothing is
				// selected.
				_toggleGroup.SetAllTogglesOff();
				_selectedItemData = null;
			}

			UpdateSelectItemInformation();
		}

		private void OnSelectSlotItem(ItemType itemType)
		{
			ChangeItemTypeFilter(itemType);
		}

		public ItemSlot GetItemSliderSlot(ItemData itemData)
		{
			// Linear search by reference over the current slots; returns null when the item is not
			// in the slider.
			for (int i = 0; i < _sliderElements.Count; i++)
			{
				ItemSlot itemSlot = _sliderElements[i];

				if (itemSlot.ItemData == itemData)
				{
					return itemSlot;
				}
			}

			return null;
		}
		
		public ItemSlot GetHeroSlot(ItemType itemType)
		{
			return _heroNodeUI.GetSlot(itemType);
		}

		public void BuySelectedItem()
		{
			// When the market check fails, the gold shortage hint is shown and nothing changes.
			if (!_marketManager.IsCanBuyItem(_selectedItemData))
			{
				_eventManager.TriggerEvent(new ShowNotEnoughCurrencyHint
				{
					currencyType = CurrencyType.Gold
				});
				
				return;
			}
			
			_marketManager.BuyItem(_selectedItemData);
			// After the purchase the slots are only marked dirty and refresh on the next
			// UpdateState, while the new item is equipped straight away.
			_heroNodeUI.SetHeroSlotsDirty();
			_itemSliderDirty = true;
			UseSelectItem();
			_eventManager.TriggerEvent(new PlaySound
			{
				sound = _marketManager.MarketData.ItemBuySound
			});
		}

		public void UpgradeSelectItem()
		{
			if (!_marketManager.IsCanUpgrade(_selectedItemData))
			{
				_eventManager.TriggerEvent(new ShowNotEnoughCurrencyHint
				{
					currencyType = CurrencyType.Skull
				});
				
				return;
			}
			
			// Upgrading changes only the item's level and cost, so the info panel is refreshed but
			// the slider is not.
			_marketManager.UpgradeItem(_selectedItemData);
			UpdateSelectItemInformation();
		}

		public void UseSelectItem()
		{
			// Returns without effect when the item is not owned or the hero already wears it;
			// otherwise the item is equipped, and the hero slots and slider are marked dirty.
			Item item = _progress.GetItem(_selectedItemData);
			
			if (item == null)
			{
				return;
			}

			if (_selectHeroProgress.IsItemUsed(item.Data))
			{
				return;
			}
			
			_selectHeroProgress.UseItem(item);

			UpdateSelectItemInformation();
			_heroNodeUI.SetHeroSlotsDirty();
			_itemSliderDirty = true;
		}

		public void SellSelectItem()
		{
			// The sale happens only after the player confirms: the dialog shows the gold and skull
			// refund and calls AcceptSellItem on OK.
			if (!_marketManager.IsCanSell(_selectedItemData))
			{
				return;
			}

			_marketManager.GetSellCost(_selectedItemData, out int gold, out int skull);
			
			_sellHint.Show(new ShowDialogEventData
			{
				text = _sellHintTextKey,
				currencyLine = new CurrencyData
				{
					gold = gold,
					skull = skull
				},
				onOk = AcceptSellItem
			});
		}

		private void AcceptSellItem()
		{
			_marketManager.SellItem(_selectedItemData);
			_heroNodeUI.SetHeroSlotsDirty();
			// Full rebuild, because a sold item that the store does not offer drops out of the
			// list; the selection then falls back to the equipped item.
			UpdateItemSlider(true);
			SelectUsedItem();
			UpdateSelectItemInformation();
			_eventManager.TriggerEvent(new PlaySound
			{
				sound = _marketManager.MarketData.ItemSellSound
			});
		}
		
		private void UpdateSelectItemInformation()
		{
			if (_selectedItemData != null)
			{
				_itemNameText.Term = _selectedItemData.NameKey;

				Item item = _progress.GetItem(_selectedItemData);
				
				// Owned items show the buy button only when their data has HasNumber set; unowned
				// items always show buy and never show sell.
				bool showBuyButton = false;
				bool showUpgradeButton = false;

				if (item != null)
				{
					showBuyButton = _selectedItemData.HasNumber;
				}

				if (item != null)
				{
					_sellButton.gameObject.SetActive(true);
					bool canSell = _marketManager.IsCanSell(_selectedItemData);
					_sellButton.interactable = canSell;

					showUpgradeButton = item.CanUpgrade;
					
					if (showUpgradeButton)
					{
						// The upgrade cost depends on the current upgrade level and is written
						// onto the upgrade button.
						int cost = _marketManager.GetUpgradeCost(item.Data, item.UpgradeLevel);
						_upgradeButton.Label.Text = cost.ToString();
					}

					// Parameters are pushed into the description before its term is set and
					// localized at the end, so the final text is built with them.
					item.GetParams(_itemDescriptionParamsList);

					foreach (StringStringEntry entry in _itemDescriptionParamsList)
					{
						_itemDescriptionText.SetParameterValue(entry.key, entry.value);
					}
					
					// A MaxUpgradeLevel of zero marks an item that cannot be upgraded, so the
					// level line is hidden.
					if (item.Data.MaxUpgradeLevel != 0)
					{
						_itemLevelText.gameObject.SetActive(true);
						_itemLevelText.SetParameterValue("level", item.UpgradeLevel);
						_itemLevelText.SetParameterValue("maxLevel", item.Data.MaxUpgradeLevel, true);
					}
					else
					{
						_itemLevelText.gameObject.SetActive(false);
					}
				}
				else
				{
					showBuyButton = true;
					showUpgradeButton = false;
					
					_sellButton.gameObject.SetActive(false);

					// Unowned items show their parameters at level 0, matching the "0" level line
					// below.
					_selectedItemData.GetParams(_itemDescriptionParamsList, 0);

					foreach (StringStringEntry entry in _itemDescriptionParamsList)
					{
						_itemDescriptionText.SetParameterValue(entry.key, entry.value);
					}
					
					if (_selectedItemData.MaxUpgradeLevel != 0)
					{
						_itemLevelText.gameObject.SetActive(true);
						_itemLevelText.SetParameterValue("level", "0");
						_itemLevelText.SetParameterValue("maxLevel", _selectedItemData.MaxUpgradeLevel, true);
					}
					else
					{
						_itemLevelText.gameObject.SetActive(false);
					}
				}
				
				_buyButton.gameObject.SetActive(showBuyButton);
				_upgradeButton.gameObject.SetActive(showUpgradeButton);

				if (showBuyButton)
				{
					// The label is a rich-text sprite tag followed by the gold cost; a cost of 250
					// gives the sprite and then 250.
					_buyButton.Label.Text = "<sprite name=ResGold>" + _selectedItemData.CostGold;
				}
				
				_itemDescriptionText.Term = _selectedItemData.DescriptionKey;
				
				_itemDescriptionText.OnLocalize(true);
			}
			else
			{
				// With no selection, every info field is cleared and every button is hidden.
				_itemNameText.Text = string.Empty;
				_itemDescriptionText.Text = string.Empty;
				_itemLevelText.gameObject.SetActive(false);
				_upgradeButton.gameObject.SetActive(false);
				_sellButton.gameObject.SetActive(false);
				_buyButton.gameObject.SetActive(false);
			}
		}

		private void UpdateItemSlider(bool clear)
		{
			// With clear set, the slider's slots are dropped and new ones are spawned from the
			// pool; otherwise the existing slots are re-initialised.
			if (clear)
			{
				_itemSlider.Clear();
				_sliderElements.Clear();
				
				var itemsToShow = GetItemsToShow();
				// Pads with empty slots: 3 matching items and a minimum of 8 give 8 slots, 5 of
				// them empty, while 11 items give 11 slots.
				int count = Mathf.Max(_minItemCount, itemsToShow.Count);

				for (int i = 0; i < count; i++)
				{

					ItemSlot itemSlot = _objectPool.Spawn(_itemElementPrefab);
					
					if (i < itemsToShow.Count)
					{
						InitItemSlot(itemSlot, itemsToShow[i]);
					}
					else
					{
						InitItemSlot(itemSlot, null);
					}
					
					_itemSlider.AddElement(itemSlot.RectTransform);
					_sliderElements.Add(itemSlot);
				}

				_itemSlider.Build();	
			}
			else
			{
				for (int i = 0; i < _sliderElements.Count; i++)
				{
					var itemSlot = _sliderElements[i];
					InitItemSlot(itemSlot, itemSlot.ItemData);
				}
			}
			
			// Sorting the list alone does not move the UI, so each slot's sibling index is then
			// set to its sorted position.
			_sliderElements.Sort(SortItems);

			for (int i = 0; i < _sliderElements.Count; i++)
			{
				_sliderElements[i].RectTransform.SetSiblingIndex(i);
			}

			_itemSliderDirty = false;
		}

		/// <summary>
		/// Slots with item data come before empty ones. For non-potions, judged by item1's type,
		/// owned items come before unowned ones. Ties go on to the data comparison.
		/// </summary>
		private int SortItems(ItemSlot item1, ItemSlot item2)
		{
			if (item1.ItemData == null)
			{
				return item2.ItemData == null ? 0 : 1;
			}

			if (item2.ItemData == null)
			{
				return -1;
			}
			
			if (item1.ItemData.Type != ItemType.Potion)
			{
				if (item1.Item == null && item2.Item != null)
				{
					return 1;
				}
			
				if (item2.Item == null && item1.Item != null)
				{
					return -1;
				}
			}
			
			return SortItems(item1.ItemData, item2.ItemData);
		}
		
		private int SortItems(ItemData item1, ItemData item2)
		{
			int result;
			// Higher quality comes first, then higher gold cost, then name ascending. With equal
			// quality, costs of 300 and 100 give 100.CompareTo(300) < 0, so the 300 item sorts
			// first.
			result = item2.QualityType.CompareTo(item1.QualityType);
					
			if (result != 0)
			{
				return result;
			}
					
			result = item2.CostGold.CompareTo(item1.CostGold);
					
			if (result != 0)
			{
				return result;
			}

			return item1.name.CompareTo(item2.name);
		}

		private void InitItemSlot(ItemSlot itemSlot, ItemData itemData)
		{
			// All slots share the window's toggle group, which SelectItem switches off as a whole
			// when the selection is cleared.
			itemSlot.ToggleGroup = _toggleGroup;
			
			var initData = new ItemSlot.ItemSlotInitData();
			initData.itemData = itemData;
			initData.dataStorage = _dataStorage;

			if (itemData != null)
			{
				initData.item = _progress.GetItem(itemData);
				initData.used = _selectHeroProgress.IsItemUsed(itemData);
				// The extra panel marks items the player does not own yet, except potions.
				initData.showExtraPanel = initData.item == null && itemData.Type != ItemType.Potion;
				itemSlot.Init(initData);
				// Assigning, not adding, the callback means repeated inits of a pooled slot do not
				// stack handlers.
				itemSlot.OnSelect = itemElement => SelectItem(itemElement.ItemData);

				// Re-initialising keeps the current selection visibly toggled on.
				if (_selectedItemData != null && _selectedItemData == itemData)
				{
					itemSlot.Selected = true;
				}
			}
			else
			{
				itemSlot.Init(initData);
				itemSlot.CanSelect = false;
			}
		}
		
		private List<ItemData> GetItemsToShow()
		{
			_tmpItemList.Clear();
			
			foreach (ItemData itemData in _dataStorage.Items)
			{
				if (itemData.Type != _itemTypeFilter)
				{
					continue;
				}

				// Items bound to a hero appear only for that hero; items with no hero appear for
				// every hero.
				if (itemData.Hero != null && itemData.Hero != _selectHero)
				{
					continue;
				}

				Item item = _progress.GetItem(itemData);

				// Unowned items are listed only while the store offers them.
				if (item == null && !_marketManager.IsItemAvailableInStore(itemData))
				{
					continue;
				}

				_tmpItemList.Add(itemData);
			}

			return _tmpItemList;
		}

		#endregion

		protected override void CloseAction()
		{
			// Clearing the hero forces SelectHero to rebuild on the next show; the slider is
			// cleared only while this object is active and enabled.
			_selectHero = null;

			if (isActiveAndEnabled)
			{
				_itemSlider.Clear();
			}
		}
	}
}
