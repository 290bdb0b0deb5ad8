/*
 * Tooltip-like hint that the event manager shows at a screen position with a localized text term
 * and an optional tail pointing in one of four corners. Once open, it counts elapsed time in
 * Update and can close on a click, on its duration running out, or on a matching TriggerEvent
 * message. A minimum duration can hold off clicks until enough time has passed. On closing it
 * plays the close animation, hides every tail and may raise its own TriggerEvent, so one hint can
 * start the next step of a sequence.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    public class Hint : MonoBehaviour, IPointerClickHandler
    {
        [FormerlySerializedAs("hintText")]
        [SerializeField]
        private LocalizedText _hintText;

        [FormerlySerializedAs("rewardLine")]
        [SerializeField]
        private CurrencyLine _rewardLine;

        [FormerlySerializedAs("leftBottomTail")]
        [SerializeField]
        private Image _leftBottomTail;

        [FormerlySerializedAs("rightBottomTail")]
        [SerializeField]
        private Image _rightBottomTail;

        [FormerlySerializedAs("leftTopTail")]
        [SerializeField]
        private Image _leftTopTail;

        [FormerlySerializedAs("rightTopTail")]
        [SerializeField]
        private Image _rightTopTail;

        [FormerlySerializedAs("bodyRectTransform")]
        [SerializeField]
        private Transform _bodyRectTransform;

        private IEventManager _eventManager;
        private CanvasGroup _canvasGroup;
        private Animator _animator;
        private float _hintTime;
        private string _msg;
        private string _closeMsg;
        private float _minDuration;
        private float _duration;
        private bool _open;

        public CurrencyLine RewardLine => _rewardLine;

        private void Awake()
        {
            // Dependencies come from the shared Context.Instance here, since the hint is a plain
            // MonoBehaviour and is not initialised by the window list.
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            _eventManager = context.Get<IEventManager>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _animator = GetComponent<Animator>();
            // The group starts invisible and ignores raycasts until Show is called.
            _canvasGroup.SetActive(false);
        }
        
        public void Show(ShowHindEventData data)
        {
            // A request that arrives while a hint is already open is dropped rather than queued,
            // so only the first of two overlapping requests is shown.
            if (_open)
            {
                return;
            }
            _open = true;

            // Selecting this object gives it focus in the event system as soon as it appears.
            EventSystem.current.SetSelectedGameObject(gameObject);

            // Show only switches one tail on, and Close switches all four off, so a new hint never
            // keeps the tail of the previous one.
            switch (data.direction)
            {
                case HintDirection.Center:
                    break;
                case HintDirection.LeftBottom:
                    _leftBottomTail.enabled = true;
                    break;
                case HintDirection.RightBottom:
                    _rightBottomTail.enabled = true;
                    break;
                case HintDirection.LeftTop:
                    _leftTopTail.enabled = true;
                    break;
                case HintDirection.RightTop:
                    _rightTopTail.enabled = true;
                    break;
            }

            _bodyRectTransform.position = data.position;
            _hintText.Term = data.text;
            _animator.Play("HintAnimation", 0, 0);
            _canvasGroup.blocksRaycasts = true;

            _msg = data.msg;
            _closeMsg = data.closeMsg;
            // The listener is only added when a close message is given; Close uses the same test
            // on the same field to remove it.
            if (!string.IsNullOrEmpty(_closeMsg))
            {
                _eventManager.AddListener<TriggerEvent>(OnCloseMsg);
            }
            _minDuration = data.minDuration;
            _duration = data.duration;
            // The timer restarts for every hint, so the duration and minimum duration are measured
            // from this Show.
            _hintTime = 0;
        }

        /// <summary>
        /// A matching message clears the minimum duration first, so the hint closes at once even if
        /// it has only just appeared.
        /// </summary>
        private void OnCloseMsg(TriggerEvent data)
        {
            if (data.msg == _closeMsg)
            {
                _minDuration = 0;
                Close();
            }
        }

        private void Update()
        {
            if (_open)
            {
                _hintTime += Time.deltaTime;

                // A duration of zero or less means the hint never closes on its own. For example,
                // with duration 3 it closes on the first frame where the total time reaches 3
                // seconds.
                if (_duration > 0 && _hintTime >= _duration)
                {
                    _minDuration = 0;
                    Close();
                }
            }
        }

        public void Close()
        {
            if (!_open)
            {
                return;
            }
            // Clicks are ignored until the minimum time has passed. With minDuration 2, a click at
            // 1.2 seconds returns here and the hint stays open. Timed and message closes set
            // minDuration to zero before calling, so they are never held back.
            if (_minDuration > 0 && _hintTime < _minDuration)
            {
                return;
            }
            _open = false;

            _animator.Play("HintCloseAnimation", 0, 0);
            _canvasGroup.blocksRaycasts = false;

            if (_leftBottomTail != null)
            {
                _leftBottomTail.enabled = false;
            }
            if (_rightBottomTail != null)
            {
                _rightBottomTail.enabled = false;
            }
            if (_leftTopTail != null)
            {
                _leftTopTail.enabled = false;
            }
            if (_rightTopTail != null)
            {
                _rightTopTail.enabled = false;
            }

            if (!string.IsNullOrEmpty(_closeMsg))
            {
                _eventManager.RemoveListener<TriggerEvent>(OnCloseMsg);
            }

            // The message is raised after the hint has fully closed, so a listener that opens
            // another hint gets past the _open check in Show.
            if (!string.IsNullOrEmpty(_msg))
            {
                _eventManager.TriggerEvent(new TriggerEvent
                {
                    msg = _msg,
                });
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Close();
        }

        public void OnBackgroundClick()
        {
            Close();
        }
    }
}
