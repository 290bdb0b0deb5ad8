/*
 * Combat screen controller. On load it activates the combat windows and wires their buttons, the
 * combat manager, the cutscene manager and event listeners to its handlers. On init it initializes
 * the registered windows and the player bars, and each Process call forwards to every window.
 * _currentPanel and _previousPanel record the open window and the one before it, so the market,
 * opened from the lose or reborn window, can return there when closed. Combat end, pause, reborn
 * and leaving the battle are all routed through this class.
 */
using System;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.UI
{
	public class CombatUI : Manager<CombatUI>
	{
		[FormerlySerializedAs("mainPanel")] 
		[SerializeField] private CombatMainPanelController _mainPanel;
		[FormerlySerializedAs("storyWinWindow")]
		[SerializeField] private WinWindow _storyWinWindow;
		[FormerlySerializedAs("questWinWindow")]
		[SerializeField] private WinWindow _questWinWindow;
		[FormerlySerializedAs("survivalWindow")]
		[SerializeField] private WinWindow _survivalWindow;
		[FormerlySerializedAs("loseWindow")]
		[SerializeField] private LoseWindow _loseWindow; 
		[FormerlySerializedAs("optionsPanel")]
		[SerializeField] private OptionsWindow _optionsPanel;
		[FormerlySerializedAs("marketPanel")]
        [SerializeField] private MarketWindow _marketPanel;
		[FormerlySerializedAs("topPanel")]
		[SerializeField] private TopInfoWindow _topPanel;
		[FormerlySerializedAs("hintPanel")]
		[SerializeField] private Hint _hintPanel;
		[FormerlySerializedAs("dialogUI")]
		[SerializeField] private DialogHint _dialogUI;
		[FormerlySerializedAs("imageDialogUI")]
		[SerializeField] private DialogHint _imageDialogUI;
		[FormerlySerializedAs("rebornPanel")]
		[SerializeField] private RebornWindow _rebornPanel;
		[FormerlySerializedAs("exitPopupText")]
		[SerializeField] private string _exitPopupText;
		/// <summary>
		/// Services fetched from the context in OnLoad.
		/// </summary>
		private ICombatManager _combatManager;
		private ICombatCutsceneManager _combatCutsceneManager;
		private IEventManager _eventManager;
		/// <summary>
		/// Window that was current before the last SetCurrentWindow call; OnMarketPanelClose uses
		/// it to reopen the lose or reborn window.
		/// </summary>
		private WindowController _previousPanel;
		private WindowController _currentPanel;
		/// <summary>
		/// Filled as window GameObjects register; OnInit and Process iterate it.
		/// </summary>
		private ObservedList<WindowController> _windows;
		
		protected override void OnLoad(Context context)
		{ 
			// Registered before the windows below are activated, so each window's Awake joins it.
			_windows = context.RegisterGameObjectType<WindowController>();
			_combatManager = context.Get<ICombatManager>();
			_combatCutsceneManager = context.Get<ICombatCutsceneManager>();
			_eventManager = context.Get<IEventManager>();

			_hintPanel.gameObject.SetActive(true);
			_dialogUI.gameObject.SetActive(true);
			_imageDialogUI.gameObject.SetActive(true);
			
			_mainPanel.OnPause += Pause;
            
			_topPanel.OnBackMenu += _marketPanel.Close;
			
			_topPanel.OnMoney += () => ShowMarketPanel(MarketTapType.Money);
			_topPanel.OnBoost += () => ShowMarketPanel( MarketTapType.Boost);
			_topPanel.HideMenuButtons = true;
			_topPanel.gameObject.SetActive(true);
			
			_marketPanel.OnClose += OnMarketPanelClose;
			
			_marketPanel.Combat = true; 
			_marketPanel.gameObject.SetActive(true); 

			_optionsPanel.ShowExit = true;
			_optionsPanel.CloseOnExit = false;
			_optionsPanel.OnClose += PauseBack;
			_optionsPanel.OnExit += BackMenu;
			_optionsPanel.gameObject.SetActive(true);
            
			_loseWindow.OnBackMenu += BackMenu;
			_loseWindow.OnBuyHeart += () => ShowMarketPanel(MarketTapType.Boost);
			_loseWindow.gameObject.SetActive(true);
			
			_storyWinWindow.OnBackMenu += BackMenu;
			_storyWinWindow.gameObject.SetActive(true);
			_questWinWindow.OnBackMenu += BackMenu;
			_questWinWindow.gameObject.SetActive(true);
			_survivalWindow.OnBackMenu += BackMenu;
			_survivalWindow.gameObject.SetActive(true);
			
			_rebornPanel.OnCancelReborn += _combatManager.EndRebornPlayer;
			_rebornPanel.OnBuySoulStone += () => ShowMarketPanel(MarketTapType.Money);
			_rebornPanel.OnClose += () => _topPanel.Close();
			_rebornPanel.gameObject.SetActive(true);
			
			_eventManager.AddListener<ShowHindEventData>(_hintPanel.Show, true);
			_eventManager.AddListener<ShowDialogEventData>(ShowDialog, true);
			_eventManager.AddListener<CombatEnd>(CombatEnd, true);
			
			_eventManager.AddListener<StartCutscene>(ShowDialogPanel, true);
			_eventManager.AddListener<EndCutscene>(HideDialogPanel, true);
			
			_combatCutsceneManager.OnSkipDialog += _mainPanel.EndDialog;
			_combatCutsceneManager.OnDialog += _mainPanel.Dialog;
			
			_combatManager.OnStartReborn += ShowReborn;
			_combatManager.OnEndReborn += () => CloseReborn();
		}
        
		protected override void OnInit(Context context)
		{
			// _windows is created in OnLoad, so OnLoad must have run before this.
			foreach (WindowController window in _windows)
			{
				window.Init(context);
			}

			_mainPanel.InitPlayerBars(_combatManager.PlayerName);
		}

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
		
		private void ShowMarketPanel(MarketTapType marketTap)
		{
			// PauseReborn is set while the market is open during WaitReborn; OnMarketPanelClose
			// clears it again.
			if (_combatManager.State == CombatState.WaitReborn)
			{
				_combatManager.PauseReborn = true;
			}
			
			// If the market is already open, only its tab changes, and the current and previous
			// windows stay as they are.
			if (_currentPanel == _marketPanel)
			{
				switch (marketTap)
				{
					case MarketTapType.Item:
						_marketPanel.ShowItemTap(false);
						break;
					case MarketTapType.Money:
						_marketPanel.ShowMoneyTap(false);
						break;
					case MarketTapType.Boost:
						_marketPanel.ShowBoostTap(false);
						break;
					default:
						throw new Exception();
				}
			}
			else
			{
				// _currentPanel must be set here; the market is reachable only from the top panel
				// or the buy buttons of the lose or reborn window, which is then the current one.
				_currentPanel.CloseWithoutNotification();
				// Example: with the reborn panel current, pressing buy soul stone makes the reborn
				// panel previous and the market current, so closing the market reopens reborn.
				SetCurrentWindow(_marketPanel);
				_marketPanel.CurrentTap = marketTap;
				_marketPanel.Show();
			}
		}
		
		private void ShowDialog(ShowDialogEventData data)
		{
			// Dialogs with id RewardDialog go to the image dialog; every other id, including null,
			// goes to the plain one.
			if (data.id == "RewardDialog")
			{
				_imageDialogUI.Show(data);
			}
			else
			{
				_dialogUI.Show(data);
			}
		}
		
		public void OnMarketPanelClose()
		{
			if (_combatManager.State == CombatState.WaitReborn)
			{
				_combatManager.PauseReborn = false;
			}
			
			_topPanel.Close();
			
			// Reopens whichever window opened the market. Showing it makes the market the previous
			// window. From anywhere else, only the top panel closes.
			if (_previousPanel == _loseWindow)
			{
				ShowLoseWindow();
			}
			else if (_previousPanel == _rebornPanel)
			{
				ShowReborn();
			}
		}
		
		public void BackMenu()
		{
			// While combat runs, leaving needs confirmation: the dialog is raised as an event and
			// OnOkBackMenu runs on OK. Once combat has ended, the manager goes back directly.
			if (_combatManager.State != CombatState.End)
			{
				_eventManager.TriggerEvent(new ShowDialogEventData()
				{
					text = _exitPopupText,
					okText = "UI/Ok",
					cancelText = "UI/Cancel",
					onOk = OnOkBackMenu
				});
				
				return;
			}
			
			_combatManager.BackMenu();
		}
		
		private void OnOkBackMenu()
		{
			// Closes whatever window is current, then has the combat manager register a loss.
			_currentPanel.Close();
			_combatManager.Lose();
		}
	
		public void Pause()
		{
			_combatManager.Pause(true);
			// The options panel becomes current; closing it calls PauseBack, which unpauses and
			// clears the current window.
			SetCurrentWindow(_optionsPanel);
			_optionsPanel.Show();
		}
		
		public void PauseBack()
		{
			_combatManager.Pause(false);
			SetCurrentWindow(null);
		}
		
		public void ShowReborn()
		{
			_mainPanel.Hide();
			_topPanel.Show();
			// Same top panel setup as ShowLoseWindow: gold, soul stones and hearts shown, back
			// button off.
			_topPanel.ChangeInformation(new ChangeTopPanelInformation() { gold = true, soulStone = true, heart = true, backButtonType = BackButtonType.Off});
			SetCurrentWindow(_rebornPanel);
			_rebornPanel.Show();
		}
		
		public void CloseReborn()
		{
			_mainPanel.Show();
			_rebornPanel.Close();
		}
		
		private void CombatEnd(CombatEnd data)
		{
			_mainPanel.Hide();
			
			var level = _combatManager.InitData.Level; 
			
			// Story and Quest choose the win or lose window from data.win; Survival always shows
			// its window whatever the result; any other type throws.
			switch (level.type)
			{
				case LevelType.Story:
				{
					if (data.win)
					{
						_storyWinWindow.Show();
					}
					else
					{
						ShowLoseWindow();
					}
				}
					break;
				case LevelType.Quest:
				{
					if (data.win)
					{
						_questWinWindow.Show();
					}
					else
					{
						ShowLoseWindow();
					}
				}
					break;
				case LevelType.Survival:
				{
					_survivalWindow.Show();
				}
					break;
				default:
					throw new Exception();
			}
		}
		
		private void ShowLoseWindow()
		{
			_topPanel.Show();
			_topPanel.ChangeInformation(new ChangeTopPanelInformation() { gold = true, soulStone = true, heart = true, backButtonType = BackButtonType.Off});
			SetCurrentWindow(_loseWindow);
			_loseWindow.Show();
		} 
		
		private void ShowDialogPanel(StartCutscene data)
		{   
			_mainPanel.ShowDialogPanel();
		}
		
		private void HideDialogPanel(EndCutscene data)
		{
			_mainPanel.HideDialogPanel();
		}
		
		/// <summary>
		/// Shifts the current window into _previousPanel, keeping navigation history one step deep.
		/// </summary>
		private void SetCurrentWindow(WindowController panel)
		{
			_previousPanel = _currentPanel;
			_currentPanel = panel;
		}
	}
}
