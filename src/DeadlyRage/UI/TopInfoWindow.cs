/*
 * Top bar with currency counters, a heart recovery timer, a header and back or pause buttons.
 * Which parts are visible is set by ChangeTopPanelInformation events. Not-enough-currency events
 * become hint events placed at the matching counter's anchor. Counter texts follow progress change
 * events only while the window is open: ShowAction writes each value and subscribes, and
 * CloseAction unsubscribes. The button handlers only raise events for the owner to act on.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class TopInfoWindow : WindowController
	{
		[FormerlySerializedAs("heroSettingsButton")] [SerializeField] private Button _heroSettingsButton;
		[FormerlySerializedAs("marketButton")] [SerializeField] private Button _marketButton;
		
		[FormerlySerializedAs("header")] [SerializeField] private GameObject _header;
		[FormerlySerializedAs("headerText")] [SerializeField] private LocalizedText _headerText;
		
		[FormerlySerializedAs("goldCounter")] [SerializeField] private GameObject _goldCounter;
		[FormerlySerializedAs("goldCounterText")] [SerializeField] private Text _goldCounterText;

		[FormerlySerializedAs("goldHintAnchor")] [SerializeField] private RectTransform _goldHintAnchor;
		
		[FormerlySerializedAs("notEnoughGoldKey")] [SerializeField, TermsPopup("UI")] private string _notEnoughGoldKey;
		
		[FormerlySerializedAs("skullCounter")] [SerializeField] private GameObject _skullCounter;
		[FormerlySerializedAs("skullCounterText")] [SerializeField] private Text _skullCounterText;
		
		[FormerlySerializedAs("skullHintAnchor")] [SerializeField] private RectTransform _skullHintAnchor;
		
		[FormerlySerializedAs("notEnoughSkullKey")] [SerializeField, TermsPopup("UI")] private string _notEnoughSkullKey;
		
		[FormerlySerializedAs("soulStoneCounter")] [SerializeField] private GameObject _soulStoneCounter;
		[FormerlySerializedAs("soulStoneCounterText")] [SerializeField] private Text _soulStoneCounterText;

		[FormerlySerializedAs("soulStoneHintAnchor")] [SerializeField] private RectTransform _soulStoneHintAnchor;
		
		[FormerlySerializedAs("notEnoughSoulStoneKey")] [SerializeField, TermsPopup("UI")] private string _notEnoughSoulStoneKey;
		
		[FormerlySerializedAs("medalCounter")] [SerializeField] private GameObject _medalCounter;
		[FormerlySerializedAs("medalCounterText")] [SerializeField] private Text _medalCounterText;

		[FormerlySerializedAs("medalHintAnchor")] [SerializeField] private RectTransform _medalHintAnchor;
		
		[FormerlySerializedAs("heartCounter")] [SerializeField] private GameObject _heartCounter;
		[FormerlySerializedAs("heartCounterText")] [SerializeField] private Text _heartCounterText;

		[FormerlySerializedAs("heartHintAnchor")] [SerializeField] private RectTransform _heartHintAnchor;
		
		[FormerlySerializedAs("notEnoughHeartKey")] [SerializeField, TermsPopup("UI")] private string _notEnoughHeartKey;
		
		[FormerlySerializedAs("heartTimer")] [SerializeField] private GameObject _heartTimer;
		[FormerlySerializedAs("heartTimerText")] [SerializeField] private Text _heartTimerText;
		
		[FormerlySerializedAs("closeButton")] [SerializeField] private Button _closeButton;

		[FormerlySerializedAs("pauseButton")] [SerializeField] private Button _pauseButton;

		private IProgressManager _progress;
		private IEventManager _eventManager;
		
		/// <summary>
		/// Write-only; true hides both the hero settings and market buttons, false shows them.
		/// </summary>
		public bool HideMenuButtons {set
		{
			_heroSettingsButton.gameObject.SetActive(!value);
			_marketButton.gameObject.SetActive(!value);
		}}
		
		public event Action OnBackMenu;
		public event Action OnMarket;
		public event Action OnHeroSettings;

		public event Action OnBoost;
		public event Action OnMoney;

		protected override void OnInit(Context context)
		{
			_progress = context.Get<IProgressManager>();
			_eventManager = context.Get<IEventManager>();
			
			// Registered in OnInit, which Init runs only once, so these handlers keep receiving
			// events even while the window is closed; this class does not remove them.
			_eventManager.AddListener<ChangeTopPanelInformation>(ChangeInformation, true);
			_eventManager.AddListener<ShowNotEnoughCurrencyHint>(ShowNotEnoughCurrencyHint, true);
		}

		protected override void ShowAction()
		{
			// Each counter is written from the current value before subscribing, so it is correct
			// at once and then tracks changes; the _open guard in Show prevents duplicate
			// subscriptions.
			SetGoldValue(_progress.Gold);
			_progress.OnGoldChange += SetGoldValue;

			SetSkullValue(_progress.Skull);
			_progress.OnSkullChange += SetSkullValue;

			
			SetSoulStoneValue(_progress.SoulStone);
			_progress.OnSoulStoneChange += SetSoulStoneValue;
			
			SetMedalValue(_progress.Medal);
			_progress.OnMedalChange += SetMedalValue;
			
			SetHeartValue(_progress.Heart);
			_progress.OnHeartChange += SetHeartValue;
		}

		protected override void UpdateState()
		{
			// The timer shows only while hearts are below the recovery maximum. TimeSpan.Minutes
			// drops whole hours, so 1 h 2 min 5 s shows "02:05".
			if(_progress.Heart < _progress.HeartRecoverMax)
			{
				_heartTimer.SetActive(true);
				
				var timeSpan = _progress.HeartRecoveryCoolDown;
				_heartTimerText.text = $"{timeSpan.Minutes:d2}:{timeSpan.Seconds:d2}";
			}
			else
			{
				_heartTimer.SetActive(false);
			}
		}

		public void ChangeInformation(ChangeTopPanelInformation data)
		{
			// A null or empty header hides the header object; otherwise the localized text
			// receives the term.
			if(string.IsNullOrEmpty(data.header))
			{
				_header.SetActive(false);
			}
			else
			{
				_header.SetActive(true);
				_headerText.Term = data.header;
			}
			
			// A flag left false hides its counter, so each event fully decides which counters are
			// shown.
			_goldCounter.SetActive(data.gold);
			_soulStoneCounter.SetActive(data.soulStone);
			_medalCounter.SetActive(data.medal);
			_skullCounter.SetActive(data.skull);
			_heartCounter.SetActive(data.heart);

			// Pause shows only the pause button, Close only the close button and Off neither; any
			// other value leaves both as they were.
			switch(data.backButtonType)
			{
				case BackButtonType.Pause:
					_closeButton.gameObject.SetActive(false);
					_pauseButton.gameObject.SetActive(true);
					break;
				case BackButtonType.Close:
					_closeButton.gameObject.SetActive(true);
					_pauseButton.gameObject.SetActive(false);
					break;
				case BackButtonType.Off:
					_closeButton.gameObject.SetActive(false);
					_pauseButton.gameObject.SetActive(false);
					break;
			}
		}

		private void ShowNotEnoughCurrencyHint(ShowNotEnoughCurrencyHint data)
		{
			ShowHindEventData hintData;
			
			// Gold, soul stone, skull and heart each map to their own anchor position and
			// localization key, all pointing LeftTop. Any other type, medal included, throws, and
			// no hint event is sent.
			switch(data.currencyType)
			{
				case CurrencyType.Gold:
				{
					hintData = new ShowHindEventData()
					{
						position = _goldHintAnchor.position,
						text = _notEnoughGoldKey,
						direction = HintDirection.LeftTop
					};
				}
					break;
				case CurrencyType.SoulStone:
				{
					hintData = new ShowHindEventData()
					{
						position = _soulStoneHintAnchor.position,
						text = _notEnoughSoulStoneKey,
						direction = HintDirection.LeftTop
					};
				}
					break;
				case CurrencyType.Skull:
				{
					hintData = new ShowHindEventData()
					{
						position = _skullHintAnchor.position,
						text = _notEnoughSkullKey,
						direction = HintDirection.LeftTop
					};
				}
					break;
				case CurrencyType.Heart:
				{
					hintData = new ShowHindEventData()
					{
						position = _heartHintAnchor.position,
						text = _notEnoughHeartKey,
						direction = HintDirection.LeftTop
					};
				}
					break;
				default:
					throw new Exception();
			}

			// hintData is always assigned by this point because the default case throws.
			_eventManager.TriggerEvent(hintData);
		}

		private void SetGoldValue(int gold)
		{
			_goldCounterText.text = CurrencyUtils.GetCurrencyString(gold, CurrencyType.Gold);
		}

		private void SetSoulStoneValue(int soulStone)
		{
			_soulStoneCounterText.text = CurrencyUtils.GetCurrencyString(soulStone, CurrencyType.SoulStone);
		}

		private void SetMedalValue(int medal)
		{
			// Medal and heart have no case in CurrencyUtils, so these two counters always show the
			// full number.
			_medalCounterText.text = CurrencyUtils.GetCurrencyString(medal, CurrencyType.Medal);
		}

		private void SetHeartValue(int heart)
		{
			_heartCounterText.text = CurrencyUtils.GetCurrencyString(heart, CurrencyType.Heart);
		}
		
		private void SetSkullValue(int skull)
		{
			_skullCounterText.text = CurrencyUtils.GetCurrencyString(skull, CurrencyType.Skull);
		}

		/// <summary>
		/// Mirrors the five subscriptions made in ShowAction; leaving one out would keep updating
		/// its counter text after the window closes.
		/// </summary>
		protected override void CloseAction()
		{
			_progress.OnGoldChange -= SetGoldValue;
			_progress.OnSoulStoneChange -= SetSoulStoneValue;
			_progress.OnMedalChange -= SetMedalValue;
			_progress.OnHeartChange -= SetHeartValue;
			_progress.OnSkullChange -= SetSkullValue;
		}

		/// <summary>
		/// These handlers only raise their events; nothing in this window changes state.
		/// </summary>
		public void BackMenu()
		{
			OnBackMenu?.Invoke();
		}

		public void OpenMarketPanel()
		{
			OnMarket?.Invoke();
		}
		
		public void OpenHeroSettingsPanel()
		{
			OnHeroSettings?.Invoke();
		}

		public void OpenMoney()
		{
			OnMoney?.Invoke();
		}

		public void OpenBoost()
		{
			OnBoost?.Invoke();
		}
	}
}
