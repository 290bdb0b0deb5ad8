/*
 * Reborn prompt that reads the reborn timer and availability flags from the combat manager on each
 * update and forwards button presses back to it. Buying soul stones pauses the reborn wait and
 * closes the window; cancelling raises its event and closes.
 */
using System;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class RebornWindow : WindowController
	{
		[FormerlySerializedAs("rebornCostText")] [SerializeField] private Text _rebornCostText;
		[FormerlySerializedAs("timeSlider")] [SerializeField] private Slider _timeSlider;
		[FormerlySerializedAs("adsRebornButton")] [SerializeField] private Button _adsRebornButton;
		[FormerlySerializedAs("buyRebornButton")] [SerializeField] private Button _buyRebornButton;
		
		private DataStorage _dataStorage;
		private ICombatManager _combatManager;
		private IScoreManager _scoreManager;
		
		public event Action OnBuySoulStone;
		public event Action OnCancelReborn;

		protected override void OnInit(Context context)
		{
			_dataStorage = context.Get<DataStorage>();
			_combatManager = context.Get<ICombatManager>();
			_scoreManager = context.Get<IScoreManager>();
		}

		protected override void ShowAction()
		{
			_rebornCostText.text = _dataStorage.RebornCost.ToString();
			_combatManager.PauseReborn = false;

			// The ad reborn button appears only while no ad reborn has been used, that is while
			// AdsReborns is 0 or less.
			_adsRebornButton.gameObject.SetActive(_scoreManager.AdsReborns < 1);
		}

		protected override void UpdateState()
		{
			_timeSlider.value = _combatManager.WaitRebornTimePct;

			// Buttons are re-evaluated every update, and BuyReborn and AdsReborn check the same
			// flags again before acting.
			_adsRebornButton.interactable = _combatManager.CanAdsReborn;
			_buyRebornButton.interactable = _combatManager.CanReborn;
		}

		public void BuyReborn()
		{
			if(!_combatManager.CanReborn)
				return;
						   
			_combatManager.RebornPlayer();
		}

		public void AdsReborn()
		{
			if(!_combatManager.CanAdsReborn)
				return;
			
			_combatManager.AdsRebornPlayer();
		}
		
		public void BuySoulStone()
		{
			OnBuySoulStone?.Invoke();

			// PauseReborn stays set until ShowAction clears it on the next show.
			_combatManager.PauseReborn = true;
			Close();
		}

		public void CancelReborn()
		{
			OnCancelReborn?.Invoke();
			Close();
		}
	}
}
