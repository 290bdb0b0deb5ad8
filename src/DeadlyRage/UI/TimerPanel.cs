/*
 * Countdown shown as minutes and seconds, started by a timer event and advanced by the caller with
 * the frame time. Init must run first to fetch the CanvasGroup that Show and Process switch on and
 * off.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    public class TimerPanel : MonoBehaviour
    {
        [FormerlySerializedAs("timeText")]
        [SerializeField]
        private Text _timeText;

        private CanvasGroup _canvasGroup;
        private float _time;

        public void Init()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        public void Show(Combat.ShowTimerEventData data)
        {
            _time = data.time;
            // A time of zero hides the panel at once instead of starting a countdown.
            if (_time != 0)
            {
                _canvasGroup.alpha = 1;
                _canvasGroup.blocksRaycasts = true;
                gameObject.SetActive(true);
            }
            else
            {
                _canvasGroup.alpha = 0;
                _canvasGroup.blocksRaycasts = false;
                gameObject.SetActive(false);
            }          
        }

        public void Process(float deltaTime)
        {
            if (_time != 0)
            {
                // The time is clamped at zero. For example, 125.7 seconds gives sec 125, min 2 and
                // sec 5, shown as "02:05".
                _time = Mathf.Max(_time - deltaTime, 0);
                int sec = (int)_time;
                int min = sec / 60;
                sec %= 60;
                _timeText.text = string.Format("{0:d2}:{1:d2}", min, sec);

                // Reaching exactly zero after the clamp hides the panel, and Process then does
                // nothing until the next Show.
                if (_time == 0)
                {
                    _canvasGroup.alpha = 0;
                    _canvasGroup.blocksRaycasts = false;
                    gameObject.SetActive(false);
                }
            } 
        }
    }
}
