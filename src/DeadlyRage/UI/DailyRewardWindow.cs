/*
 * Window that shows a daily reward's currency and reports the player's choice through events. The
 * caller passes the product and whether the doubled option is offered, and a listener such as the
 * main menu claims the plain or the doubled reward.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    public class DailyRewardWindow : WindowController
    {
        [FormerlySerializedAs("rewardLine")]
        [SerializeField]
        private CurrencyLine _rewardLine;
        [SerializeField]
        private Button _doubleReward;

        public event System.Action OnDoubleReward;
        public event System.Action OnGetReward;

        public void Show(IGameProduct data, bool allowDoubleReward)
        {
            Show();
            _rewardLine.Init(data.Currency);
            // The double-reward button is hidden when doubling isn't allowed, so only GetReward
            // can be reached then.
            _doubleReward.gameObject.SetActive(allowDoubleReward);
        }

        public void GetReward()
        {
            // The window closes before the event fires, so the reward handler runs with this
            // window already closed.
            Close();
            OnGetReward?.Invoke();
        }

        public void DoubleReward()
        {
            Close();
            OnDoubleReward?.Invoke();
        }
    }
}
