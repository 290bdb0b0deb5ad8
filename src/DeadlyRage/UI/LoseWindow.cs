/*
 * A lose screen that raises events to buy hearts or return to the menu, and restarts combat when
 * the combat manager allows it, showing a heart shortage hint otherwise.
 */
using System;
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.UI
{
	public class LoseWindow : WindowController
	{
		private ICombatManager _combatManager;
		private IEventManager _eventManager;

		public event Action OnBuyHeart;
		public event Action OnBackMenu;

		protected override void OnInit(Context context)
		{
			_combatManager = context.Get<ICombatManager>();
			_eventManager = context.Get<IEventManager>();
		}

		public void BuyHeart()
		{
			// Listeners run before the window closes.
			OnBuyHeart?.Invoke();
			
			Close();
		}

		public void Restart()
		{
			if (!_combatManager.CanRestart)
			{
				_eventManager.TriggerEvent(new ShowNotEnoughCurrencyHint
				{
					currencyType = CurrencyType.Heart
				});
				
				return;
			}
			
			_combatManager.Restart();
		}

		public void BackMenu()
		{
			OnBackMenu?.Invoke();
		}
	}
}
