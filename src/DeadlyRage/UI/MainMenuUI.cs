/*
 * Main-menu manager that activates every menu window, wires their events to navigation methods and
 * decides the first screen. Loading registers the window list, turns the windows on and subscribes
 * to hint, dialog, level and black-screen events. Initialising passes the context to each
 * registered window, and afterwards every frame runs each window's Process. _currentPanel and
 * _previousPanel track navigation. Switching windows either closes, hides or closes without
 * notification the current one, depending on where the player is going.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.UI
{
    public class MainMenuUI : Manager<MainMenuUI>
    {
        [FormerlySerializedAs("mapPanel")]
        [SerializeField]
        private MapWindow _mapPanel;

        [FormerlySerializedAs("aboutWindow")]
        [SerializeField]
        private AboutWindow _aboutWindow;

        [FormerlySerializedAs("dialogUI")]
        [SerializeField]
        private DialogHint _dialogUI;

        [FormerlySerializedAs("imageDialogUI")]
        [SerializeField]
        private DialogHint _imageDialogUI;

        [FormerlySerializedAs("mainPanel")]
        [SerializeField]
        private StartWindow _mainPanel;

        [FormerlySerializedAs("topPanel")]
        [SerializeField]
        private TopInfoWindow _topPanel;

        [FormerlySerializedAs("levelSelectionPanel")]
        [SerializeField]
        private LevelSelectionWindow _levelSelectionPanel;

        [FormerlySerializedAs("marketPanelUI")]
        [SerializeField]
        private MarketWindow _marketPanelUI;

        [FormerlySerializedAs("heroSettingsPanelUI")]
        [SerializeField]
        private HeroSettingsWindow _heroSettingsPanelUI;

        [FormerlySerializedAs("optionsPanel")]
        [SerializeField]
        private OptionsWindow _optionsPanel;

        [FormerlySerializedAs("dailyRewardWindow")]
        [SerializeField]
        private DailyRewardWindow _dailyRewardWindow;

        [SerializeField]
        private PrivacyAgreement _privacyAgreement;

        [FormerlySerializedAs("hintPanel")]
        [SerializeField]
        private Hint _hintPanel;

        [SerializeField]
        private GameObject _blackPanel;

        /// <summary>
        /// Set only through SetCurrentPanel, so it always holds the panel that was current just
        /// before the latest switch.
        /// </summary>
        [ShowInInspector]
        [ReadOnly]
        private WindowController _previousPanel;

        [ShowInInspector]
        [ReadOnly]
        private WindowController _currentPanel;

        public Object CurrentPanel => _currentPanel;

        private IMainMenuManager _mainMenuManager;
        private ILevelManager _levelManager;
        private IEventManager _eventManager;
        /// <summary>
        /// The list is filled by the context as window objects become active, and OnInit and
        /// Process walk it.
        /// </summary>
        private ObservedList<WindowController> _windows;

        protected override void OnLoad(Context context)
        {
            // Registered before the windows below are activated, so each window's Awake joins it.
            _windows = context.RegisterGameObjectType<WindowController>();
            _mainMenuManager = context.Get<IMainMenuManager>();
            _eventManager = context.Get<IEventManager>();

            _dialogUI.gameObject.SetActive(true);
            _imageDialogUI.gameObject.SetActive(true);
            _hintPanel.gameObject.SetActive(true);

            _mapPanel.gameObject.SetActive(true);
            
            _mainPanel.gameObject.SetActive(true);
            _mainPanel.OnLoadGame += StartGame;
            _mainPanel.OnOption += ShowOptions;
            // The About window is shown directly, without becoming the current panel, and its
            // close handler returns to the main menu.
            _mainPanel.OnAbout += _aboutWindow.Show;

            _aboutWindow.gameObject.SetActive(true);
            _aboutWindow.OnClose += ShowMainMenu;

            _optionsPanel.gameObject.SetActive(true);
            _optionsPanel.OnClose += OnCloseOptions;

            _topPanel.gameObject.SetActive(true);
            _topPanel.OnMoney += () => ShowMarketPanel(MarketTapType.Money);
            _topPanel.OnBoost += () => ShowMarketPanel(MarketTapType.Boost);
            _topPanel.OnHeroSettings += ShowHeroSettingsPanel;
            _topPanel.OnMarket += () => ShowMarketPanel(MarketTapType.Item);
            _topPanel.OnBackMenu += BackMenu;

            _heroSettingsPanelUI.gameObject.SetActive(true);
            _heroSettingsPanelUI.OnClose += ReturnToMap;

            _marketPanelUI.gameObject.SetActive(true);
            _marketPanelUI.OnClose += ReturnToMap;

            _levelSelectionPanel.gameObject.SetActive(true);
            _levelSelectionPanel.OnClose += ShowMap;
            // Picking a slot in level selection opens hero settings with the item list already
            // filtered to that slot's type.
            _levelSelectionPanel.OnSelectSlotItem += (itemType) =>
            {
                ShowHeroSettingsPanel();
                _heroSettingsPanelUI.ChangeItemTypeFilter(itemType);
            };

            _dailyRewardWindow.gameObject.SetActive(true);
            _dailyRewardWindow.OnGetReward += _mainMenuManager.GetDailyReward;
            _dailyRewardWindow.OnDoubleReward += _mainMenuManager.GetDoubleDailyReward;

            _privacyAgreement.gameObject.SetActive(true);
            _privacyAgreement.OnAccept += OnAcceptPrivacy;

            _eventManager.AddListener<SelectedLevelEventData>(ShowLevelPanel);
            _eventManager.AddListener<ShowHindEventData>(_hintPanel.Show);

            _eventManager.AddListener<ShowDialogEventData>(ShowDialog);

            _eventManager.AddListener<ShowBlackScreenEventData>(ShowBlackScreen);
            _eventManager.AddListener<CloseBlackScreenEventData>(CloseBlackScreen);
        }

        /// <summary>
        /// Every registered window is initialised before the first screen is picked, so the chosen
        /// screen is ready when it is shown.
        /// </summary>
        protected override void OnInit(Context context)
        {
            foreach (WindowController window in _windows)
            {
                window.Init(context);
            }

            _levelManager = context.Get<ILevelManager>();

            MainMenuInitData data = _mainMenuManager.InitData;
            _mapPanel.SetScrollPosition(data.MapFocusOnLevel);

            // Going straight to the map needs both the map request and a finished first level.
            // Otherwise the privacy agreement comes before the main menu when it is still
            // required.
            if (data.LoadMap && _levelManager.IsFirstLevelComplete())
            {
                StartGame();
            }
            else if (_mainMenuManager.IsNeedToShowPrivacyAgreement)
            {
                ShowPrivacyAgreement();
            }
            else
            {
                ShowMainMenu();
            }
        }

        /// <summary>
        /// This indexed loop calls each window's Process on every frame.
        /// </summary>
        protected override void Process()
        {
            for (int i = 0; i < _windows.Count; i++)
            {
                _windows[i].Process();
            }
        }

        protected override void OnUnload(Context context)
        {
            context.UnregisterGameObjectType<WindowController>();
        }

        private void ShowDialog(ShowDialogEventData data)
        {
            // Only the dialog whose id is "RewardDialog" uses the image dialog; every other id
            // goes to the plain dialog.
            if (data.id == "RewardDialog")
            {
                _imageDialogUI.Show(data);
            }
            else
            {
                _dialogUI.Show(data);
            }
        }

        private void ShowBlackScreen(ShowBlackScreenEventData data)
        {
            _blackPanel.gameObject.SetActive(true);
        }

        private void CloseBlackScreen(CloseBlackScreenEventData data)
        {
            _blackPanel.gameObject.SetActive(false);
        }
        
        public void ShowMainMenu()
        {
            SetCurrentPanel(_mainPanel);
            _mainPanel.Show();
        }

        private void SetCurrentPanel(WindowController panel)
        {
            _previousPanel = _currentPanel;
            _currentPanel = panel;
        }

        /// <summary>
        /// Level selection is only hidden, which fits ReturnToMap, which checks its Open flag and
        /// calls Restore. Any other panel is closed with CloseWithoutNotification instead of Close.
        /// </summary>
        public void ShowHeroSettingsPanel()
        {
            if (_currentPanel == _heroSettingsPanelUI)
            {
                return;
            }
            if (_currentPanel == _levelSelectionPanel)
            {
                _currentPanel.Hide();
            }
            else
            {
                _currentPanel.CloseWithoutNotification();
            }
            SetCurrentPanel(_heroSettingsPanelUI);
            _heroSettingsPanelUI.Show();
        }

        private void ShowMarketPanel(MarketTapType marketTap)
        {
            // When the market is already current, only the tab changes. An unlisted tab value
            // throws.
            if (_currentPanel == _marketPanelUI)
            {
                switch (marketTap)
                {
                    case MarketTapType.Item:
                        _marketPanelUI.ShowItemTap(false);
                        break;
                    case MarketTapType.Money:
                        _marketPanelUI.ShowMoneyTap(false);
                        break;
                    case MarketTapType.Boost:
                        _marketPanelUI.ShowBoostTap(false);
                        break;
                    default:
                        throw new System.Exception();
                }
            }
            else
            {
                if (_currentPanel == _levelSelectionPanel)
                {
                    _currentPanel.Hide();
                }
                else
                {
                    _currentPanel.CloseWithoutNotification();
                }
                SetCurrentPanel(_marketPanelUI);
                // The tab is set before Show, so the market opens directly on the requested tab.
                _marketPanelUI.CurrentTap = marketTap;
                _marketPanelUI.Show();
            }
        }

        /// <summary>
        /// Hero settings and market both close into this method. It goes back to level selection if
        /// it is still open, otherwise to the map.
        /// </summary>
        public void ReturnToMap()
        {
            if (_levelSelectionPanel.Open)
            {
                SetCurrentPanel(_levelSelectionPanel);
                _levelSelectionPanel.Restore();
            }
            else
            {
                ShowMap();
            }
        }

        public void BackMenu()
        {
            // From the map, the map and top bar both close and the main menu returns. Any other
            // panel is closed with Close, and its own close handler chooses the next screen; level
            // selection, for example, closes into ShowMap.
            if (_currentPanel == _mapPanel)
            {
                _currentPanel.Close();
                _topPanel.Close();
                ShowMainMenu();
            }
            else
            {
                _currentPanel.Close();
            }
        }

        public void ShowOptions()
        {
            SetCurrentPanel(_optionsPanel);
            _optionsPanel.Show();
        }

        public void ShowPrivacyAgreement()
        {
            SetCurrentPanel(_privacyAgreement);
            _privacyAgreement.Show();
        }

        /// <summary>
        /// When LoadFirstCutScene reports true, the map is not shown. The daily reward window opens
        /// on top of the map only when the manager offers a product.
        /// </summary>
        public void StartGame()
        {
            if (_mainMenuManager.LoadFirstCutScene())
            {
                return;
            }

            ShowMap();
            if (_mainMenuManager.TryShowDailyReward(out IGameProduct product, out bool allowDoubleReward))
            {
                _dailyRewardWindow.Show(product, allowDoubleReward);
            }
        }

        public void ShowMap()
        {
            SetCurrentPanel(_mapPanel);
            _topPanel.Show();
            _mapPanel.Show();
        }
        
        /// <summary>
        /// ShowOptions made options current, so the panel before it is in _previousPanel. If
        /// options were opened from the main menu, closing them goes back there; otherwise BackMenu
        /// runs.
        /// </summary>
        public void OnCloseOptions()
        {
            if (_previousPanel == _mainPanel)
            {
                ShowMainMenu();
            }
            else
            {
                BackMenu();
            }
        }

        public void ShowLevelPanel(SelectedLevelEventData eventData)
        {
            // The current panel gets a normal Close, so its close handler runs before level
            // selection takes over.
            _currentPanel.Close();
            _levelSelectionPanel.Level = eventData.level.Data;
            SetCurrentPanel(_levelSelectionPanel);
            _levelSelectionPanel.Show();
        }

        /// <summary>
        /// Acceptance is recorded in the manager before the main menu is shown.
        /// </summary>
        public void OnAcceptPrivacy()
        {
            _mainMenuManager.AcceptPrivacy();
            ShowMainMenu();
        }
    }
}
