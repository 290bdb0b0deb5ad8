/*
 * Drives the market window: a tabbed shop with tabs for trader items, money products, potions and
 * boosts, plus a trader upgrade page, all sharing one product slider and one description panel.
 * Tab toggles and the inherited show, close and update hooks route into per-tab Show methods,
 * which rebuild the slider from pooled ProductSlot instances and select the first slot. Selecting
 * a slot stores the chosen product, and UpdateSelectProductInformation fills the name,
 * description, level and price from it. BuyProduct dispatches on the current tab to the market
 * manager and then redraws the affected slot and the description. Progress and market events are
 * subscribed on show and unsubscribed on close.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TorvaRio.DeadlyRage.Items;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    public class MarketWindow : WindowController
    {
        /// <summary>
        /// Localization term shown as the top panel header by every tab.
        /// </summary>
        [FormerlySerializedAs("headerKey")] [SerializeField] string _headerKey = default;
        [FormerlySerializedAs("buyTextKey")] [SerializeField] string _buyTextKey = default;
        [FormerlySerializedAs("wathAdsTextKey")] [SerializeField] string _wathAdsTextKey = default;
        [FormerlySerializedAs("toggleGroup")] [SerializeField] ToggleGroup _toggleGroup = default;
        [FormerlySerializedAs("tapToggleGroup")] [SerializeField] ToggleGroup _tapToggleGroup = default;
        [FormerlySerializedAs("productSlider")] [SerializeField] ScrollSnapRect _productSlider = default;
        [FormerlySerializedAs("productSlotPrefab")] [SerializeField] ProductSlot _productSlotPrefab = default;
        [FormerlySerializedAs("buyButton")] [SerializeField] Button _buyButton = default;
        [FormerlySerializedAs("traderUpgradeButton")] [SerializeField] Button _traderUpgradeButton = default;

        [Title("Description")]
        [FormerlySerializedAs("descriptionPanel")] [SerializeField] GameObject _descriptionPanel = default;
        [FormerlySerializedAs("nameText")] [SerializeField] LocalizedText _nameText = default;
        [FormerlySerializedAs("levelText")] [SerializeField] LocalizedText _levelText = default;
        /// <summary>
        /// Term for the level line of an item with upgrade levels; it receives a maxLevel
        /// parameter.
        /// </summary>
        [FormerlySerializedAs("levelMaxKey")] [SerializeField] string _levelMaxKey = default;
        [FormerlySerializedAs("descriptionText")] [SerializeField] LocalizedText _descriptionText = default;
        [FormerlySerializedAs("costLine")] [SerializeField] CurrencyLine _costLine = default;
        
        [Title("ItemTap")]
        [FormerlySerializedAs("itemTapToggle")] [SerializeField] Toggle _itemTapToggle = default;
        [FormerlySerializedAs("itemTap")] [SerializeField] CanvasGroup _itemTap = default;
        /// <summary>
        /// Minimum number of slots in the item and potion sliders; any slots beyond the real
        /// products are left empty, so the strip keeps a fixed length.
        /// </summary>
        [FormerlySerializedAs("minItemCount")] [SerializeField] int _minItemCount = 8;
        [FormerlySerializedAs("refreshButton")] [SerializeField] ButtonWithText _refreshButton = default;
        /// <summary>
        /// Shown on the refresh button once the refresh cooldown has run out; while it runs, a
        /// timer and cost replace it.
        /// </summary>
        [FormerlySerializedAs("refreshTextKey")] [SerializeField, TermsPopup] string _refreshTextKey = default;
        
        [Title("MoneyTap")]
        [FormerlySerializedAs("moneyTapToggle")] [SerializeField] Toggle _moneyTapToggle = default;

        [Title("PotionTap")]
        [FormerlySerializedAs("potionTapToggle")] [SerializeField]Toggle _potionTapToggle = default;

        [Title("BoostTap")]
        [FormerlySerializedAs("boostTapToggle")] [SerializeField] Toggle _boostTapToggle = default;
        [FormerlySerializedAs("boostTap")] [SerializeField] CanvasGroup _boostTap = default;
        [FormerlySerializedAs("randomRewardButton")] [SerializeField] Button _randomRewardButton = default;
        [FormerlySerializedAs("heartButton")] [SerializeField] Button _heartButton = default;
        
        [Title("TraderUpgradeTap")]
        [FormerlySerializedAs("traderUpgradeTap")] [SerializeField] CanvasGroup _traderUpgradeTap = default;
        [FormerlySerializedAs("currentLevelTitleText")] [SerializeField] LocalizedText _currentLevelTitleText = default;
        [FormerlySerializedAs("currentLevelSubTitleText")] [SerializeField] LocalizedText _currentLevelSubTitleText = default;
        [FormerlySerializedAs("currentLevelDescriptionText")] [SerializeField] LocalizedText _currentLevelDescriptionText = default;
        /// <summary>
        /// Prefix for trader level title terms; the level number is appended, so level 3 reads this
        /// key followed by "3".
        /// </summary>
        [FormerlySerializedAs("traderLevelKey")] [SerializeField] string _traderLevelKey = default;
        [FormerlySerializedAs("traderLevelCurrentKey")] [SerializeField] string _traderLevelCurrentKey = default;
        [FormerlySerializedAs("traderLevelNextKey")] [SerializeField] string _traderLevelNextKey = default;
        [FormerlySerializedAs("traderLevelMaxKey")] [SerializeField] string _traderLevelMaxKey = default;
        /// <summary>
        /// Prefix for the per-quality line in trader level descriptions; the quality type name is
        /// appended.
        /// </summary>
        [FormerlySerializedAs("traderItemQualityKey")] [SerializeField] string _traderItemQualityKey = default;
        /// <summary>
        /// Prefix for the potion quality line; the level's potion quality type is appended.
        /// </summary>
        [FormerlySerializedAs("traderPotionQualityKey")] [SerializeField] string _traderPotionQualityKey = default;
        [FormerlySerializedAs("traderModifierGoldKey")] [SerializeField] string _traderModifierGoldKey = default;
        [FormerlySerializedAs("traderModifierSkullKey")] [SerializeField] string _traderModifierSkullKey = default;
        [FormerlySerializedAs("traderModifierEnemyHpKey")] [SerializeField] string _traderModifierEnemyHpKey = default;
        [FormerlySerializedAs("traderModifierEnemyDamageKey")] [SerializeField] string _traderModifierEnemyDamageKey = default;
        
        IProgressManager _progress = default;
        IMarketManager _marketManager = default;
        ILocalizationManager _localizationManager = default;
        IEventManager _eventManager = default;
        ObjectPool _objectPool = default;
        DataStorage _dataStorage = default;

        /// <summary>
        /// Slots currently in the slider, kept in display order; tabs look up and select slots
        /// through this list.
        /// </summary>
        List<ProductSlot> _sliderElements = default;
        /// <summary>
        /// Product whose details fill the description panel; null when nothing is selected.
        /// </summary>
        IMarketProduct _selectProduct = default;
        /// <summary>
        /// Active tab; each Show method checks it to skip redundant rebuilds, and BuyProduct and
        /// UpdateState branch on it.
        /// </summary>
        MarketTapType _currentTap = default;
        /// <summary>
        /// Reused by GetTraderLevelDescription, which clears it on each call.
        /// </summary>
        StringBuilder _stringBuilder = default;
        
        /// <summary>
        /// Scratch list that items fill with description parameters; cleared before every use.
        /// </summary>
        readonly List<StringStringEntry> _descriptionParamsList = new List<StringStringEntry>();
        /// <summary>
        /// When set, the item and potion tabs and the trader upgrade button are disabled the next
        /// time the window opens.
        /// </summary>
        bool _combat = default;

        /// <summary>
        /// Lets callers choose the tab to open with; writes are ignored while the window is open
        /// (the inherited _open flag), so it cannot switch tabs on an open window.
        /// </summary>
        public MarketTapType CurrentTap { set { if (!_open) { _currentTap = value; } } }
        
        /// <summary>
        /// Same open-window guard as CurrentTap; the value is read only in ShowAction.
        /// </summary>
        public bool Combat { set { if (!_open) { _combat = value; } } }

        /// <summary>
        /// Resolves services from the context, creates the working collections and wires buttons
        /// and tab toggles once per window instance.
        /// </summary>
        protected override void OnInit(Context context)
        {
            _progress = context.Get<IProgressManager>();
            _marketManager = context.Get<IMarketManager>();
            _localizationManager = context.Get<ILocalizationManager>();
            _eventManager = context.Get<IEventManager>();
            _dataStorage = context.Get<DataStorage>();
            _objectPool = context.Get<ObjectPool>();
            
            _sliderElements = new List<ProductSlot>();
            _stringBuilder = new StringBuilder();

            // The boost buttons call the market manager directly; the outcome comes back later
            // through OnGetRandomReward or the progress change events.
            _randomRewardButton.onClick.AddListener(_marketManager.ShowRandomRewardAds);
            _heartButton.onClick.AddListener(_marketManager.BuyHeart);
            _productSlider.Init();
            
            // Listeners react only to a toggle turning on. Each Show method sets _currentTap
            // before setting its toggle's isOn, so the listener fired by that assignment meets the
            // same-tab guard and returns without a second rebuild.
            _itemTapToggle.onValueChanged.AddListener(delegate(bool on) { if (on) { ShowItemTap(); } });
            _moneyTapToggle.onValueChanged.AddListener(delegate (bool on) { if (on) { ShowMoneyTap(); } });
            _boostTapToggle.onValueChanged.AddListener(delegate (bool on) { if (on) { ShowBoostTap(); } });
            _potionTapToggle.onValueChanged.AddListener(delegate (bool on) { if (on) { ShowPotionTap(); } });
        }
        
        /// <summary>
        /// Answers a random reward from the market manager with its buy sound and a reward dialog
        /// showing the reward's currency.
        /// </summary>
        void OnGetRandomReward(IGameProduct reward)
        {
            _eventManager.TriggerEvent(new PlaySound() { sound = reward.BuySound });
            _eventManager.TriggerEvent(new ShowDialogEventData()
            {
                id = "RewardDialog", currencyLine = reward.Currency,
                text = "UI/Market/RandomRewardHintHeader", okText = "UI/Ok"
            });
        }

        /// <summary>
        /// Subscribes to progress and market events for the open period; CloseAction removes the
        /// same three handlers, so the two must stay paired.
        /// </summary>
        protected override void ShowAction()
        {
            _progress.OnSoulStoneChange += OnSoulStoneChange;    
            _progress.OnHeartChange += OnHeartChange;    
            _marketManager.OnGetRandomReward += OnGetRandomReward;

            _itemTapToggle.interactable = !_combat;
            _potionTapToggle.interactable = !_combat;
            _traderUpgradeButton.interactable = !_combat;
            
            // Passes force = true because _currentTap may already hold the requested tab (set
            // through CurrentTap or left from the last session), and the same-tab guard would
            // otherwise skip the rebuild.
            switch (_currentTap)
            {
                case MarketTapType.Item:
                    ShowItemTap(true);
                    break;
                case MarketTapType.Money:
                    ShowMoneyTap(true);
                    break;
                case MarketTapType.Potion:
                    ShowPotionTap(true);
                    break;
                case MarketTapType.Boost:
                    ShowBoostTap(true);
                    break;
                case MarketTapType.TraderUpgrade:
                    ShowBoostTap(true);
                    break;
                // Any tab value without a case throws, which stops the window from opening with an
                // unhandled tab.
                default: throw new Exception();
            }
        }

        /// <summary>
        /// Per-tab refresh of values that change over time: the refresh cooldown label on the item
        /// tab and ad readiness on the boost tab; the other tabs have nothing to update.
        /// </summary>
        protected override void UpdateState()
        {
            switch (_currentTap)
            {
                case MarketTapType.Item:
                    UpdateRefreshButton(false);
                    break;
                case MarketTapType.Boost:
                    _randomRewardButton.interactable = _marketManager.IsAdsReady();
                    break;
                case MarketTapType.Money:
                case MarketTapType.Potion:
                case MarketTapType.TraderUpgrade:
                    break;
                default: throw new Exception();
            }
        }

        /// <summary>
        /// While the cooldown runs, the label shows total minutes and seconds, then a soul stone
        /// sprite and the cost. For example, 125 seconds left and a cost of 5 gives "02:05"
        /// followed by the sprite and "5"; 90 minutes gives "90:00", because TotalMinutes is not
        /// capped at 60.
        /// </summary>
        void UpdateRefreshButton(bool init)
        {
            var time = _marketManager.RefreshCoolDown;

            if (time.TotalSeconds > 0)
            {
                _refreshButton.LocalizedLabel.Text = $"{(int)time.TotalMinutes:d2}:{time.Seconds:d2}<sprite name=ResSoulStone>{_marketManager.TraderItemsRefreshCost}";
            }
            else
            {
                _refreshButton.LocalizedLabel.Term = _refreshTextKey;
            }
        }

        protected override void CloseAction()
        {
            _progress.OnSoulStoneChange -= OnSoulStoneChange;
            _progress.OnHeartChange -= OnHeartChange;
            _marketManager.OnGetRandomReward -= OnGetRandomReward;
        }
        
        /// <summary>
        /// Soul stone and heart changes both feed the heart button's enabled check.
        /// </summary>
        void OnSoulStoneChange(int soulStone)
        {
            UpdateHeartButton();
        }
        
        void OnHeartChange(int heart)
        {
            UpdateHeartButton();
        }
        
        /// <summary>
        /// Fills the description panel for the selected product according to the tab. Only the
        /// item, money and potion tabs reach this method; the boost and trader upgrade tabs use
        /// their own description logic. With no selection, the panel is cleared instead.
        /// </summary>
        void UpdateSelectProductInformation()
        {
            if (_selectProduct != null)
            {
                _nameText.Term = _selectProduct.NameKey;
                _descriptionParamsList.Clear();
                // Level line starts hidden, and only items with upgrade levels show it again.
                _levelText.gameObject.SetActive(false);
                
                switch (_currentTap)
                {
                    case MarketTapType.Item:
                    {
                        ItemData item = _selectProduct as ItemData;
                        InitPrice(new MarketPrice() { gold = item.CostGold });
                        // Buy button is hidden for an item the player already owns and reset to
                        // enabled otherwise.
                        _buyButton.gameObject.SetActive(!_marketManager.HasItem(item));
                        _buyButton.interactable = true;
                        item.GetParams(_descriptionParamsList);
                        // MaxUpgradeLevel of 0 means the item has no upgrade levels, so the level
                        // line stays hidden.
                        if (item.MaxUpgradeLevel != 0)
                        {
                            _levelText.gameObject.SetActive(true);
                            _levelText.Term = _levelMaxKey;
                            _levelText.SetParameterValue("maxLevel", item.MaxUpgradeLevel, true);
                        }
                        break;
                    }

                    case MarketTapType.Money:
                        InitPrice(_marketManager.GetPrice(_selectProduct as IGameProduct));
                        // Money products hide the buy button when the manager reports they cannot
                        // be bought.
                        _buyButton.gameObject.SetActive(_marketManager.IsCanBuyProduct(_selectProduct as IGameProduct));
                        break;

                    case MarketTapType.Potion:
                    {
                        ItemData item = _selectProduct as ItemData;
                        InitPrice(new MarketPrice() { gold = item.CostGold });
                        item.GetParams(_descriptionParamsList);
                        break;
                    }

                    default: throw new Exception();
                }
                
                // Description parameters are pushed before the term is assigned, so the term is
                // set only once every parameter is in place.
                for (int i = 0; i < _descriptionParamsList.Count; i++)
                {
                    StringStringEntry param = _descriptionParamsList[i];
                    _descriptionText.SetParameterValue(param.key, param.value, false);
                }

                _descriptionText.Term = _selectProduct.DescriptionKey;
            }
            else
            {
                ShowEmptyDescription();
            }
        }
        
        /// <summary>
        /// Uses currency amounts when either gold or soul stone is non-zero; otherwise falls back
        /// to the product's price string. For example, gold 0 and soul stone 0 shows priceString,
        /// while gold 150 shows a currency line of 150 gold.
        /// </summary>
        void InitPrice(MarketPrice price)
        {
            if (price.gold != default || price.soulStone != default)
            {
                _costLine.Init(new CurrencyData()
                {
                    gold = price.gold,
                    soulStone = price.soulStone
                });
            }
            else
            {
                _costLine.Init(price.priceString);
            }
        }
        
        /// <summary>
        /// Wired to the buy button. Each tab that can buy has a case here; any other tab throws.
        /// </summary>
        public void BuyProduct()
        {
            switch (_currentTap)
            {
                case MarketTapType.Item:
                case MarketTapType.Potion:
                    ItemData item = _selectProduct as ItemData;
                    // On failure only the gold shortage hint is raised, since item and potion
                    // prices are built from CostGold.
                    if (!_marketManager.IsCanBuyItem(item))
                    {
                        _eventManager.TriggerEvent(new ShowNotEnoughCurrencyHint() { currencyType = CurrencyType.Gold });
                        return;
                    }
                    _marketManager.BuyItem(item);
                    // A null slot makes InitProductSlot find the slot holding this item, so its
                    // used mark and stack count redraw after the purchase.
                    InitProductSlot(null, item);
                    // Redrawing the description hides the buy button now that the item is owned.
                    UpdateSelectProductInformation();
                    _eventManager.TriggerEvent(new PlaySound() { sound = _marketManager.MarketData.ItemBuySound });
                    break;

                case MarketTapType.Money:
                    _marketManager.BuyProduct(_selectProduct as IGameProduct);
                    UpdateSelectProductInformation();
                    break;
                
                case MarketTapType.TraderUpgrade:
                    UpgradeTrader();
                    break;

                default: throw new Exception();
            }
        }
        
        /// <summary>
        /// Switches the tab-specific canvas groups; money and potion tabs have none of their own
        /// and rely on the shared slider. The trader upgrade button is hidden only while its own
        /// page is showing.
        /// </summary>
        void ExecuteCommonShowAction()
        {
            UIUtility.SetActive(_itemTap, _currentTap == MarketTapType.Item);
            UIUtility.SetActive(_boostTap, _currentTap == MarketTapType.Boost);
            UIUtility.SetActive(_traderUpgradeTap, _currentTap == MarketTapType.TraderUpgrade);
            _traderUpgradeButton.gameObject.SetActive(_currentTap != MarketTapType.TraderUpgrade);
        }
        
        /// <summary>
        /// Rebuilds the money slider and selects its first product. force = true bypasses the
        /// same-tab guard.
        /// </summary>
        public void ShowMoneyTap(bool force = false)
        {
            if (!force && _currentTap == MarketTapType.Money) { return; }
            _currentTap = MarketTapType.Money;
            _moneyTapToggle.isOn = true;
            ExecuteCommonShowAction();
            _buyButton.gameObject.SetActive(true);
            _buyButton.interactable = true;
            _productSlider.gameObject.SetActive(true);
            _descriptionPanel.SetActive(true);
            
            UpdateMoneySlider();
            // Indexes the first slot directly, so this tab expects the market to list at least one
            // product.
            SelectMoneyElement(_sliderElements[0], true);
            
            _eventManager.TriggerEvent(new ChangeTopPanelInformation()
            {
                header = _headerKey,
                heart = true,
                soulStone = true,
                gold = true,
                backButtonType = BackButtonType.Close
            });
        }

        /// <summary>
        /// One available slot per market product, each selectable through SelectMoneyElement, with
        /// its number shown as text.
        /// </summary>
        void UpdateMoneySlider()
        {
            _sliderElements.Clear();
            _productSlider.Clear();
            foreach (IGameProduct product in _marketManager.Products)
            {
                ProductSlot productElement = _objectPool.Spawn(_productSlotPrefab);
                productElement.Init(new ProductSlotInitData()
                {
                    product = product,
                    available = true,
                    onSelect = SelectMoneyElement,
                    numberType = MarketProductNumberType.Text,
                    number = product.Number,
                    toggleGroup = _toggleGroup
                });
                _productSlider.AddElement(productElement.RectTransform);
                _sliderElements.Add(productElement);
            }
            _productSlider.Build();
        }

        /// <summary>
        /// Callback form matching the slot's onSelect signature; the user already toggled the slot,
        /// so it is not toggled again.
        /// </summary>
        void SelectMoneyElement(ProductSlot productSlot)
        {
            SelectMoneyElement(productSlot, false);
        }

        /// <summary>
        /// An unavailable slot clears all toggles and the selection; an available one becomes the
        /// selected product, and its toggle is turned on only when onToggle is set.
        /// </summary>
        void SelectMoneyElement(ProductSlot productSlot, bool onToggle)
        {
            if (!productSlot.Available)
            {
                _toggleGroup.SetAllTogglesOff();
                _selectProduct = null;
            }
            else
            {
                if (onToggle) { productSlot.Selected = true; }
                _selectProduct = productSlot.Product;
            }
            
            UpdateSelectProductInformation();
        }
        
        /// <summary>
        /// Rebuilds the trader item slider, selects the first slot if it holds an item (otherwise
        /// clears the selection), and refreshes the refresh button label.
        /// </summary>
        public void ShowItemTap(bool force = false)
        {
            if (!force && _currentTap == MarketTapType.Item) { return; }
            _currentTap = MarketTapType.Item;
            _itemTapToggle.isOn = true;
            ExecuteCommonShowAction();
            _buyButton.gameObject.SetActive(true);
            _buyButton.interactable = true;
            _productSlider.gameObject.SetActive(true);
            _descriptionPanel.SetActive(true);
            UpdateItemSlider();
            if (_sliderElements.Count != 0 && _sliderElements[0].Product != null)
            {
                SelectItemSlot(_sliderElements[0].Product, true);
            }
            else
            {
                SelectItemSlot(null);
            }
            UpdateRefreshButton(true);
            
            _eventManager.TriggerEvent(new ChangeTopPanelInformation()
            {
                header = _headerKey,
                heart = true,
                soulStone = true,
                gold = true,
                backButtonType = BackButtonType.Close
            });
        }
        
        /// <summary>
        /// Builds max(_minItemCount, trader slot count) slots. For example, with a minimum of 8 and
        /// 3 trader items, slots 0 to 2 get items and slots 3 to 7 are initialized empty.
        /// </summary>
        void UpdateItemSlider()
        {
            _productSlider.Clear();
            _sliderElements.Clear();
            var traderItems = _progress.TraderSlots;
            var slideCount = Mathf.Max(_minItemCount, traderItems.Count);
            
            for (int i = 0; i < slideCount; i++)
            {
                ProductSlot productElement = _objectPool.Spawn(_productSlotPrefab);
                if (i < traderItems.Count)
                {
                    InitProductSlot(productElement, traderItems[i].item);
                }
                else
                {
                    InitProductSlot(productElement, null);
                }
                _productSlider.AddElement(productElement.RectTransform);
                _sliderElements.Add(productElement);
            }

            // Pooled objects may come back at any sibling position, so the hierarchy order is
            // reset to match the list before the slider is built.
            for (int i = 0; i < _sliderElements.Count; i++)
            {
                _sliderElements[i].RectTransform.SetSiblingIndex(i);
            }

            _productSlider.Build();
        }
        
        /// <summary>
        /// With a null slot and a non-null item, the item's existing slot is looked up in
        /// _sliderElements; both arguments null would leave productUI null. An empty item produces
        /// init data that has only the toggle group set, with available left false.
        /// </summary>
        void InitProductSlot(ProductSlot productUI, ItemData itemData)
        {
            if (productUI == null && itemData != null) { productUI = GetSliderElement(itemData); }
            ProductSlotInitData uiData = new ProductSlotInitData() { toggleGroup = _toggleGroup };
            
            if (itemData != null)
            {
                uiData.product = itemData;
                uiData.available = true;
                uiData.onSelect = delegate (ProductSlot itemElement)
                {
                    SelectItemSlot(itemElement.Product);
                };
                uiData.qualitySprite = _dataStorage.GetQualityIcon(itemData.QualityType);
                
                // Used and number are drawn from the player's owned copy of this item, if any.
                Item item = _progress.GetItem(itemData);
                // Potions are never marked as used, so they stay purchasable after the player owns
                // one.
                if (itemData.Type != ItemType.Potion)
                {
                    uiData.used = item != null;
                }
                
                // Shows a stack count panel only for owned items whose data declares a number.
                if (item != null && item.Data.HasNumber)
                {
                    uiData.numberType = MarketProductNumberType.Panel;
                    uiData.number = item.Number;
                }
            }
            
            productUI.Init(uiData);
        }

        /// <summary>
        /// A null item clears every toggle. With onToggle set, the item's slot is found and marked
        /// selected, which turns its toggle on for selections made from code.
        /// </summary>
        public void SelectItemSlot(IMarketProduct item, bool onToggle = false)
        {
            if (item == null)
            {
                _toggleGroup.SetAllTogglesOff();
            }
            else if (onToggle)
            {
                ProductSlot itemElement = GetSliderElement(item);
                itemElement.Selected = true;
            }
            
            _selectProduct = item;
            UpdateSelectProductInformation();
        }

        /// <summary>
        /// While the cooldown runs, this only tries to reset it, returning early if the manager
        /// disallows the reset, and the items are not refreshed on this call. After the cooldown,
        /// the items are refreshed, the slider is rebuilt and the first slot is selected; if it is
        /// empty, its null product clears the selection.
        /// </summary>
        public void RefreshItems()
        {
            if (_marketManager.RefreshCoolDown.TotalSeconds > 0)
            {
                if (!_marketManager.IsCanResetTraderRefreshCoolDown()) { return; }
                _marketManager.ResetTraderRefreshCoolDown();
            }
            else
            {
                _marketManager.RefreshTraderItems();
                UpdateItemSlider();
                SelectItemSlot(_sliderElements[0].Product, true);
            }
        }
        
        /// <summary>
        /// Same flow as the item tab but fed by the manager's available potions, and without the
        /// refresh button.
        /// </summary>
        public void ShowPotionTap(bool force = false)
        {
            if (!force && _currentTap == MarketTapType.Potion) { return; }
            _currentTap = MarketTapType.Potion;
            _potionTapToggle.isOn = true;
            ExecuteCommonShowAction();
            _buyButton.gameObject.SetActive(true);
            _buyButton.interactable = true;
            _productSlider.gameObject.SetActive(true);
            _descriptionPanel.SetActive(true);
            UpdatePotionSlider();
            if (_sliderElements.Count != 0 && _sliderElements[0].Product != null)
            {
                SelectItemSlot(_sliderElements[0].Product, true);
            }
            else
            {
                SelectItemSlot(null);
            }
            
            _eventManager.TriggerEvent(new ChangeTopPanelInformation()
            {
                header = _headerKey,
                heart = true,
                soulStone = true,
                gold = true,
                backButtonType = BackButtonType.Close
            });
        }

        /// <summary>
        /// Slot count follows the same rule as the item slider: at least _minItemCount slots, with
        /// the slots past the potion list left empty.
        /// </summary>
        void UpdatePotionSlider()
        {
            _productSlider.Clear();
            _sliderElements.Clear();
            List<ItemData> itemDatas = _marketManager.GetAvailablePotions();
            int slideCount = Mathf.Max(_minItemCount, itemDatas.Count);
            
            for (int j = 0; j < slideCount; j++)
            {
                ProductSlot productUI = _objectPool.Spawn(_productSlotPrefab);
                InitProductSlot(productUI, j < itemDatas.Count ? itemDatas[j] : null);
                _productSlider.AddElement(productUI.RectTransform);
                _sliderElements.Add(productUI);
            }
            
            for (int j = 0; j < _sliderElements.Count; j++)
            {
                _sliderElements[j].RectTransform.SetSiblingIndex(j);
            }

            _productSlider.Build();
        }
        
        /// <summary>
        /// The boost tab has no slider or description; the empty description also hides the buy
        /// button, and the heart button state is refreshed on entry.
        /// </summary>
        public void ShowBoostTap(bool force = false)
        {
            if (!force && _currentTap == MarketTapType.Boost) { return; }
            _currentTap = MarketTapType.Boost;
            _boostTapToggle.isOn = true;
            ExecuteCommonShowAction();
            _productSlider.gameObject.SetActive(false);
            _descriptionPanel.SetActive(false);
            ShowEmptyDescription();
            UpdateHeartButton();
            
            _eventManager.TriggerEvent(new ChangeTopPanelInformation()
            {
                header = _headerKey,
                heart = true,
                soulStone = true,
                gold = true,
                backButtonType = BackButtonType.Close
            });
        }

        /// <summary>
        /// Enabled only with at least one soul stone and hearts below the recoverable maximum. For
        /// example, 2 soul stones with 4 of 5 hearts enables it; 0 soul stones or 5 of 5 hearts
        /// disables it.
        /// </summary>
        void UpdateHeartButton()
        {
            _heartButton.interactable = _progress.SoulStone >= 1 && _progress.Heart < _progress.HeartRecoverMax;
        }
        
        /// <summary>
        /// This page has no toggle in the tab group, so all tab toggles are turned off. It reuses
        /// the description panel: the title texts show the current level and the name and
        /// description texts show the next one.
        /// </summary>
        public void ShowTraderUpgradeTap(bool force = false)
        {
            if (!force && _currentTap == MarketTapType.TraderUpgrade) { return; }
            _currentTap = MarketTapType.TraderUpgrade;
            _tapToggleGroup.SetAllTogglesOff();
            ExecuteCommonShowAction();
            _productSlider.gameObject.SetActive(false);
            _descriptionPanel.SetActive(true);
            _buyButton.gameObject.SetActive(true);
            _currentLevelSubTitleText.Term = _traderLevelCurrentKey;
            _levelText.gameObject.SetActive(true);
            _levelText.Term = _traderLevelNextKey;
            UpdateTraderLevelDescription();
            
            // Unlike the other tabs, the top panel shows medals instead of hearts, matching the
            // medal cost of upgrades.
            _eventManager.TriggerEvent(new ChangeTopPanelInformation()
            {
                header = _headerKey,
                medal = true,
                soulStone = true,
                gold = true,
                backButtonType = BackButtonType.Close
            });
        }
        
        /// <summary>
        /// Below the maximum level, the next level is current + 1 and the cost line shows the
        /// upgradeCost of the current level's data in medals. For example, level 2 with maximum 5
        /// shows level 3's texts and level 2's cost. At the maximum, the cost line shows the max
        /// text and the next level texts repeat the current level.
        /// </summary>
        void UpdateTraderLevelDescription()
        {
            MarketDataStorage marketData = _marketManager.MarketData;
            TraderLevelData traderLevel = marketData.GetTraderLevelData(_marketManager.TraderLevel);
            _currentLevelTitleText.Text = _localizationManager.GetTranslation(_traderLevelKey + _marketManager.TraderLevel);
            _currentLevelDescriptionText.Text = GetTraderLevelDescription(_marketManager.TraderLevel, marketData);
            int nextLevel = _marketManager.TraderLevel;
            if (nextLevel < marketData.TraderMaxUpgradeLevel)
            {
                nextLevel++;
                _costLine.Init(new CurrencyData() { medal = traderLevel.upgradeCost });
            }
            else
            {
                _costLine.Init(_localizationManager.GetTranslation(_traderLevelMaxKey));
            }

            _nameText.Text = _localizationManager.GetTranslation(_traderLevelKey + nextLevel);
            _descriptionText.Text = GetTraderLevelDescription(nextLevel, marketData);
            // Buy button enabled state comes from the manager's upgrade check on every refresh,
            // including after an upgrade.
            _buyButton.interactable = _marketManager.IsCanUpgradeTrader();
        }

        /// <summary>
        /// Builds a multi-line summary of a trader level: the item quality weights, the potion
        /// quality, a blank line, the gold and skull bonuses, a blank line, then the enemy damage
        /// and HP modifiers. Modifier lines are added only when their value is non-zero.
        /// </summary>
        string GetTraderLevelDescription(int level, MarketDataStorage data)
        {
            _stringBuilder.Length = 0;
            TraderLevelData traderLevel = data.GetTraderLevelData(level);
            QualityTypeFloatPair[] qualityPairs = traderLevel.qualityTypeWeights;
            
            foreach (QualityTypeFloatPair pair in qualityPairs)
            {
                // Quality A is left out of the weight list.
                if (pair.key == ItemQualityType.A) { continue; }
                string key = _traderItemQualityKey + pair.key;
                _stringBuilder.AppendLine(_localizationManager.GetTranslation(key));
                // Replace runs over the whole builder, but earlier placeholders have already been
                // substituted, so it fills the line just appended. For example, a line ending in
                // "{[value]}" with a weight of 0.3 ends in "0.3".
                _stringBuilder.Replace("{[value]}", pair.value.ToString());
            }

            string potionKey = _traderPotionQualityKey + traderLevel.potionQualityType;
            _stringBuilder.AppendLine(_localizationManager.GetTranslation(potionKey));
            _stringBuilder.AppendLine();

            if (traderLevel.modifierGoldRewardPct != default)
            {
                _stringBuilder.AppendLine(_localizationManager.GetTranslation(_traderModifierGoldKey));
                _stringBuilder.Replace("{[value]}", traderLevel.modifierGoldRewardPct.ToString());
            }

            if (traderLevel.additionalSkulls != default)
            {
                _stringBuilder.AppendLine(_localizationManager.GetTranslation(_traderModifierSkullKey));
                _stringBuilder.Replace("{[value]}", traderLevel.additionalSkulls.ToString());
            }
            
            _stringBuilder.AppendLine();
            
            if (traderLevel.modifierEnemyDamagePct != default)
            {
                _stringBuilder.AppendLine(_localizationManager.GetTranslation(_traderModifierEnemyDamageKey));
                _stringBuilder.Replace("{[value]}", traderLevel.modifierEnemyDamagePct.ToString());
            }
            
            if (traderLevel.modifierEnemyHpPct != default)
            {
                _stringBuilder.AppendLine(_localizationManager.GetTranslation(_traderModifierEnemyHpKey));
                _stringBuilder.Replace("{[value]}", traderLevel.modifierEnemyHpPct.ToString());
            }

            return _stringBuilder.ToString();
        }

        /// <summary>
        /// Checks the manager again before upgrading, then redraws the page for the new level.
        /// </summary>
        void UpgradeTrader()
        {
            if (!_marketManager.IsCanUpgradeTrader()) { return; }
            _marketManager.UpgradeTrader();
            UpdateTraderLevelDescription();
        }
        
        /// <summary>
        /// Clears the name and description, hides the level line and the buy button, leaving
        /// nothing to buy.
        /// </summary>
        void ShowEmptyDescription()
        {
            _nameText.Text = string.Empty;
            _descriptionText.Text = string.Empty;
            _levelText.gameObject.SetActive(false);
            _buyButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Linear search by reference over the current slots; returns null when the product is not
        /// in the slider.
        /// </summary>
        public ProductSlot GetSliderElement(IMarketProduct product)
        {
            for (int i = 0; i < _sliderElements.Count; i++)
            {
                ProductSlot itemUI = _sliderElements[i];
                if (itemUI.Product == product) { return itemUI; }
            }
            
            return null;
        }
    }
}
