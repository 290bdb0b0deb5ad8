/*
 * Shows one Level as a pressable map marker. Init shows or hides it, sets the name term and then
 * styles it by level type. Story, quest and survival levels each get their own sprites, colors,
 * boss skulls, survival timer and quest counter. While required quests are unfinished, the counter
 * replaces the name. _available, set per type, decides whether OnButtonPress raises OnPress with
 * the level. Survival levels subscribe to their TimeLeft property to keep an hours:minutes readout
 * current, and OnDestroy removes that subscription.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    public class MapPoint : MonoBehaviour
    {
        [FormerlySerializedAs("nameText")] [SerializeField]
        private LocalizedText _nameText;
        [FormerlySerializedAs("background")] [SerializeField]
        private Image _background;
        [FormerlySerializedAs("nameplate")] [SerializeField]
        private Image _nameplate;
        [FormerlySerializedAs("skulls")] [SerializeField]
        private GameObject _skulls;
        [FormerlySerializedAs("swords")] [SerializeField]
        private GameObject _swords;
        [FormerlySerializedAs("questCounter")] [SerializeField]
        private GameObject _questCounter;
        [FormerlySerializedAs("questCounterText")] [SerializeField]
        private Text _questCounterText;
        [FormerlySerializedAs("timer")] [SerializeField]
        private GameObject _timer;
        [FormerlySerializedAs("timerText")] [SerializeField]
        private Text _timerText;
        [FormerlySerializedAs("completedColor")] [SerializeField]
        private Color _completedColor;
        [FormerlySerializedAs("closeColor")] [SerializeField]
        private Color _closeColor;
        [FormerlySerializedAs("availableColor")] [SerializeField]
        private Color _availableColor;
        [FormerlySerializedAs("questAvailableColor")] [SerializeField]
        private Color _questAvailableColor;
        [FormerlySerializedAs("nameplateStory")] [SerializeField]
        private Sprite _nameplateStory;
        [FormerlySerializedAs("nameplateQuest")] [SerializeField]
        private Sprite _nameplateQuest;
        [FormerlySerializedAs("commonBackground")] [SerializeField]
        private Sprite _commonBackground;
        [FormerlySerializedAs("survivalBackground")] [SerializeField]
        private Sprite _survivalBackground;
        
        private Level _level;
        /// <summary>
        /// Set by the Init branch for the level's type, and read only by OnButtonPress.
        /// </summary>
        private bool _available;
        private RectTransform _rectTransform;
        /// <summary>
        /// Kept only so OnDestroy can unsubscribe from the survival timer.
        /// </summary>
        private IProperty<TimeSpan> _timerTime;
        
        /// <summary>
        /// Попытка начать уровень.
        /// </summary>
        public event Action<Level> OnPress;

        /// <summary>
        /// World-space x of the marker, not its anchored UI position.
        /// </summary>
        public float PositionX => transform.position.x;

        public Level Level => _level;

        public RectTransform RectTransform => _rectTransform;

        private void Awake()
        {
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            context.AddGameObject(this);
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Инициализация.
        /// </summary>
        public void Init(Level level)
        {
            _level = level;
            
            // A null level hides the marker and skips all styling.
            gameObject.SetActive(level != null);
            
            if (level == null) return;
           
            // The Term setter forces a localization pass even if the name object is inactive.
            _nameText.Term = level.Data.MapPointNameKey;

            switch (level.Data.type)
            {
                case LevelType.Story:
                    InitStory();
                    break;
                case LevelType.Quest:
                    InitQuest();
                    break;
                case LevelType.Survival:
                    InitSurvival();
                    break;
                default:
                    // Any level type other than these three throws.
                    throw new Exception();
            }
        }

        private void InitStory()
        {
            _nameplate.sprite = _nameplateStory;
            _background.sprite = _commonBackground;
            
            _nameText.Target.color = Constants.RedTextColor;
            _questCounterText.color = Constants.RedTextColor;
            
            _skulls.SetActive(_level.Data.boss);
            _swords.SetActive(false);
            _timer.SetActive(false);
            
            // A completed story level hides the counter and cannot be pressed again.
            if (_level.Completed)
            {
                InitQuestCounter();
                _available = false;
                _background.color = _completedColor;
            }
            else
            {
                // Not completed: the counter shows progress toward required quests, and IsCanPlay
                // decides between the open and closed colors.
                InitQuestCounter(_level.Data.requiredCompleteQuests, _level.CurrentCompleteQuests);
               
                if (_level.IsCanPlay())
                {
                    _available = true;
                    _background.color = _availableColor;
                }
                else
                {
                    _available = false;
                    _background.color = _closeColor;
                }
            }
        }

        private void InitQuest()
        {
            // Quest levels are always pressable and never show a counter.
            _available = true;
            
            _skulls.SetActive(false);
            _swords.SetActive(false);
            _timer.SetActive(false);
            _nameplate.sprite = _nameplateStory;
            _background.sprite = _commonBackground;
            
            _nameText.Target.color = Constants.RedTextColor;
            _questCounterText.color = Constants.RedTextColor;
            
            InitQuestCounter();
            
            _background.color = _questAvailableColor;
        }
        
        private void InitSurvival()
        {
            // The cast throws InvalidCastException unless the level object is a SurvivalLevel.
            var level = (SurvivalLevel) _level;

            _nameplate.sprite = _nameplateQuest;
            _background.sprite = _survivalBackground;
            // White leaves the survival background sprite's own colors unchanged.
            _background.color = Color.white;
            
            _nameText.Target.color = Constants.LightTextColor;
            _questCounterText.color = Constants.LightTextColor;
            
            _skulls.SetActive(false);
            _swords.SetActive(true);
            _timer.SetActive(true);

            InitQuestCounter(_level.Data.requiredCompleteQuests, _level.CurrentCompleteQuests);
            // Availability comes from IsCanPlay, but the background color stays the same either
            // way.
            _available = _level.IsCanPlay();

            _timerTime = level.TimeLeft;
            
            // Shows the current time at once, then follows later changes through the event.
            OnTimeLeftChange(level.TimeLeft.Value);
            level.TimeLeft.OnValueChange += OnTimeLeftChange;
        }

        private void OnTimeLeftChange(TimeSpan value)
        {
            // Uses total hours, floored, rather than the hours component, so the hours can exceed
            // 23. For example, 1 day, 2 h and 5 min shows "26:05", and 3 h 7 min shows "03:07".
            _timerText.text = $"{Mathf.FloorToInt(Convert.ToSingle(value.TotalHours)):d2}:{value.Minutes:d2}";
        }

        private void InitQuestCounter(int requiredCompleteQuests = 0, int currentCompleteQuests = 0)
        {
            // The counter appears only when some quests are required and fewer are done. For
            // example, required 3 and done 1 shows "1/3" with the name hidden. The defaults of 0
            // and 0 show the name.
            if (requiredCompleteQuests != 0 && currentCompleteQuests < requiredCompleteQuests)
            {
                _nameText.Target.enabled = false;

                _questCounter.SetActive(true);
                _questCounterText.text = $"{currentCompleteQuests}/{requiredCompleteQuests}";
            }
            else
            {
                _nameText.Target.enabled = true;
                _questCounter.SetActive(false);
            }
        }

        public void OnButtonPress()
        {
            // Presses on an unavailable marker are ignored, and nothing happens when OnPress has
            // no listeners.
            if (_available)
            {
                OnPress?.Invoke(_level);
            }
        }

        private void OnDestroy()
        {
            if (_timerTime != null)
            {
                _timerTime.OnValueChange -= OnTimeLeftChange;
            }
        }
    }
}
