/*
 * Drives the in-combat HUD: hero HP, fury and armor sliders, fury markers and skill icons, potion
 * count, pet and boss HP bars, dialog and cutscene animator flags, timer and counter panels, and
 * left/right movement input. Load runs once from Awake, takes its services from the context, and
 * subscribes to combat-manager, event-manager, cutscene and dialog callbacks. Those callbacks
 * rebuild the bars or store which pet and boss to track. Update then polls the player, pet and
 * boss every frame to refresh slider values and icon colors. It also advances the skip-text
 * countdown, the timer and the counters, and sends movement to the player controller.
 */
using System;
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Skills;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    public class CombatMainPanelController : MonoBehaviour
    {
        private const int HpMarkerStep = 20;

        [FormerlySerializedAs("heroIcon")]
        [SerializeField] private Image _heroIcon;
        [FormerlySerializedAs("hpSlider")]
        [SerializeField] private Slider _hpSlider;
        [FormerlySerializedAs("hpMarkersContainer")]
        [SerializeField] private RectTransform _hpMarkersContainer;
        [FormerlySerializedAs("furySlider")]
        [SerializeField] private Slider _furySlider;
        [FormerlySerializedAs("furyMarkersContainer")]
        [SerializeField] private RectTransform _furyMarkersContainer;
        [FormerlySerializedAs("lockSkillIconColor")]
        [SerializeField] private Color _lockSkillIconColor;
        [FormerlySerializedAs("openSkillIconColor")]
        [SerializeField] private Color _openSkillIconColor;
        [FormerlySerializedAs("armorSlider")]
        [SerializeField] private Slider _armorSlider;
        [FormerlySerializedAs("armorMarkersContainer")]
        [SerializeField] private RectTransform _armorMarkersContainer;
        [FormerlySerializedAs("skillIcons")]
        [SerializeField] private Image[] _skillIcons;
        [FormerlySerializedAs("heroPanel")]
        [SerializeField] private Animator _heroPanel;
        [FormerlySerializedAs("potionPanel")]
        [SerializeField] private CanvasGroup _potionPanel;
        [FormerlySerializedAs("potionImage")]
        [SerializeField] private Image _potionImage;
        [FormerlySerializedAs("potionNumberText")]
        [SerializeField] private Text _potionNumberText;
        [FormerlySerializedAs("petPanel")]
        [SerializeField] private CanvasGroup _petPanel;
        [FormerlySerializedAs("petIcon")]
        [SerializeField] private Image _petIcon;
        [FormerlySerializedAs("petHpBar")]
        [SerializeField] private Slider _petHpBar;
        [FormerlySerializedAs("bossPanelAnimator")]
        [SerializeField] private Animator _bossPanelAnimator;
        [FormerlySerializedAs("bossIcon")]
        [SerializeField] private Image _bossIcon;
        [FormerlySerializedAs("bossHpBar")]
        [SerializeField] private Slider _bossHpBar;
        [FormerlySerializedAs("dialogPanel")]
        [SerializeField] private DialogPanel _dialogPanel;
        [FormerlySerializedAs("noFuryText")]
        [SerializeField] private Animator _noFuryText;
        [FormerlySerializedAs("leftArrow")]
        [SerializeField] private GameObject _leftArrow;
        [FormerlySerializedAs("rightArrow")]
        [SerializeField] private GameObject _rightArrow;
        [FormerlySerializedAs("marker")]
        [SerializeField] private RectTransform _marker;
        [FormerlySerializedAs("ultPanel")]
        [SerializeField] private CanvasGroup _ultPanel;
        [FormerlySerializedAs("ultImage")]
        [SerializeField] private Image _ultImage;

        [FormerlySerializedAs("leftMove")]
        [SerializeField] private EnterPointerTracker _leftMove;
        [FormerlySerializedAs("rightMove")]
        [SerializeField] private EnterPointerTracker _rightMove;

        [FormerlySerializedAs("timer")]
        [SerializeField] private TimerPanel _timer;
        [FormerlySerializedAs("counterPanel")]
        [SerializeField] private CounterPanel _counterPanel;
        [FormerlySerializedAs("goldCounterPanel")]
        [SerializeField] private CounterPanel _goldCounterPanel;

        [FormerlySerializedAs("skipTextDuration")]
        [SerializeField] private float _skipTextDuration;

        /// <summary>
        /// Services resolved once in Load; every handler and Update uses them, so they must be set
        /// before any subscribed event fires.
        /// </summary>
        private ICombatManager _combatManager;
        private ICombatCutsceneManager _combatCutsceneManager;
        private IEventManager _eventManager;
        private ITargetsManager _targetsManager;
        private IPlayerController _playerController;
        private GestureDetector _gestureDetector;

        private Canvas _canvas;
        /// <summary>
        /// Fury marker objects created by InitFuryBar, kept so they can be destroyed when the
        /// player changes.
        /// </summary>
        private List<GameObject> _markers;
        /// <summary>
        /// Castable skills shown on the fury bar, each paired with the icon slot from _skillIcons
        /// it was given in InitFuryBar; Update recolors these.
        /// </summary>
        private List<KeyValuePair<Skill, Image>> _skillElements;
        private Animator _animator;
        private IPerson _player;

        /// <summary>
        /// Id of the pet whose HP bar Update polls; null means no pet panel is shown.
        /// </summary>
        private string _petId;
        /// <summary>
        /// Id of the boss whose HP bar Update polls; null means the boss panel is off.
        /// </summary>
        private string _bossId;
        
        /// <summary>
        /// Seconds left before the "SkipText" animator flag is cleared; zero means no countdown is
        /// running.
        /// </summary>
        private float _skipTextTime;
        
        public event Action OnPause;

        private void Awake()
        {
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            // The lists are created before any subscription, because OnPlayerChange can call
            // InitPlayerBars, which clears both of them.
            _markers = new List<GameObject>();
            _skillElements = new List<KeyValuePair<Skill, Image>>();

            _canvas = GetComponent<Canvas>();
            _animator = GetComponent<Animator>();

            _combatManager = context.Get<ICombatManager>();
            _combatCutsceneManager = context.Get<ICombatCutsceneManager>();
            _eventManager = context.Get<IEventManager>();
            _targetsManager = context.Get<ITargetsManager>();
            _playerController = context.Get<IPlayerController>();
            _gestureDetector = context.Get<GestureDetector>();

            // On every player change the hero bars are rebuilt and the pet bar is cleared, so a
            // pet tracked for the previous player is dropped.
            _combatManager.OnPlayerChange += (playerName) =>
            {
                InitPlayerBars(playerName);
                SetPetHpBar(string.Empty);
            };
            _eventManager.AddListener<ItemUsedEvent>(UpdateItemBar, true);
            _eventManager.AddListener<SetHpBar>(SetHpBar, true);
            _eventManager.AddListener<PersonHitEventData>(OnPlayerHit, true);
            // Only the no-fury case gets feedback: the hero panel gets its "NoFury" trigger and
            // the fury text animation restarts from time 0, so repeated failures replay it from
            // the start.
            _eventManager.AddListener<CantCastSkill>(data =>
            {
                if (data.noFury)
                {
                    _heroPanel.SetTrigger("NoFury");
                    _noFuryText.Play("FuryText", -1, 0);
                }
            }, true);
            _eventManager.AddListener<ShowArrowEvent>(ShowArrow, true);

            _combatCutsceneManager.OnTrySkipCutscene += OnTrySkipCutscene;

            _dialogPanel.OnEnd += OnDialogEnd;

            // Each panel is deactivated and then initialized here, so nothing shows until its
            // event arrives.
            _timer.gameObject.SetActive(false);
            _timer.Init();
            _counterPanel.gameObject.SetActive(false);
            _counterPanel.Init();
            _goldCounterPanel.gameObject.SetActive(false);
            _goldCounterPanel.Init();

            _eventManager.AddListener<ShowTimerEventData>(_timer.Show, true);
            _eventManager.AddListener<ShowCounterEventData>(ShowCounter, true);

            _eventManager.AddListener<PlayUIAnimation>(PlayUIAnimation, true);
        }

        /// <summary>
        /// Rebuilds the hero panel for the named person. If the targets manager finds no one, the
        /// panel is hidden and the old markers and skill entries are left in place. Otherwise old
        /// markers are destroyed first, so switching players does not stack markers, and then the
        /// HP, fury and armor bars and the potion panel are rebuilt.
        /// </summary>
        public void InitPlayerBars(string playerName)
        {
            _player = _targetsManager.GetPerson(playerName);

            if (_player == null)
            {
                _heroPanel.gameObject.SetActive(false);
            }
            else
            {
                _heroPanel.gameObject.SetActive(true);
                _heroIcon.sprite = _player.Data.icon;

                for (int i = 0; i < _markers.Count; i++)
                    Destroy(_markers[i]);
                
                _markers.Clear();

                InitHpBar();
                InitFuryBar();
                InitArmorBar();

                var potion = _player.GetItem(ItemType.Potion);
                if (potion != null)
                {
                    UIUtility.SetActive(_potionPanel, true);
                    _potionImage.sprite = potion.Data.Icon;
                    _potionImage.SetNativeSize();
                    _potionNumberText.text = potion.CanUseNumber.ToString();
                }
                else
                {
                    UIUtility.SetActive(_potionPanel, false);
                }
            }
        }

        /// <summary>
        /// Only the maximum is set here; Update moves the slider value to the player's current HP
        /// on the next frame.
        /// </summary>
        private void InitHpBar()
        {
            _hpSlider.maxValue = _player.HpMax;
        }

        /// <summary>
        /// Hides the ult panel and clears all skill slots, then lays out the fury bar. A player
        /// with FuryMax 0 gets no fury slider, markers or skill icons. Otherwise the container
        /// width is split into segments of furyMarkerStep fury each. Example: FuryMax 100, step 25
        /// and width 200 give a segment width of 25*200/100 = 50 and ceil(100/25) = 4 segments.
        /// Markers go at x = 50, 100 and 150; the loop starts at 1, so none sits at 0.
        /// </summary>
        private void InitFuryBar()
        {
            UIUtility.SetActive(_ultPanel, false);
            _skillElements.Clear();
            for (int i = 0; i < _skillIcons.Length; i++)
                _skillIcons[i].enabled = false;

            if (_player.FuryMax == 0)
                _furySlider.gameObject.SetActive(false);
            else
            {
                _furySlider.gameObject.SetActive(true);
                _furySlider.maxValue = _player.FuryMax;

                float furyMarkerStep = _player.Data.furyMarkerStep;
                float width = furyMarkerStep * _furyMarkersContainer.sizeDelta.x / _player.FuryMax;
                int marksNumber = Mathf.CeilToInt(_player.FuryMax / furyMarkerStep);
                for (int i = 1; i < marksNumber; i++)
                {
                    // Each marker is scaled uniformly so its height matches the container's height
                    // while its aspect ratio is kept.
                    RectTransform rt = Instantiate(_marker);
                    Vector2 sizeDelta = rt.sizeDelta;
                    rt.sizeDelta = sizeDelta * _furyMarkersContainer.sizeDelta.y / sizeDelta.y;
                    rt.SetParent(_furyMarkersContainer, false);
                    rt.anchoredPosition = new Vector3(i * width, 0);
                    _markers.Add(rt.gameObject);
                }

                // Skills that are unavailable or have no icon are left out. Slots are taken in the
                // order GetSkills returns them. If several skills carry an ult icon, the last
                // one's sprite stays on _ultImage.
                foreach (var skill in _player.GetSkills())
                {
                    if (!skill.IsAvailable)
                        continue;

                    var skillUi = skill.SkillUI;

                    if (skillUi.icon == null)
                        continue;
                    
                    if (skillUi.ultIcon != null)
                    {
                        _ultImage.enabled = true;
                        _ultImage.sprite = skillUi.ultIcon;
                        _ultImage.SetNativeSize();
                    }

                    _skillElements.Add(new KeyValuePair<Skill, Image>(skill, _skillIcons[_skillElements.Count]));
                }

                foreach (var pair in _skillElements)
                {
                    Skill skill = pair.Key;
                    Image image = pair.Value;
                    image.enabled = true;
                    // The icon is centered in the segment the skill's cost reaches. Continuing the
                    // example above, a cost of 30 gives position ceil(30/25) = 2, so x = (2 - 0.5)
                    // * 50 = 75, the middle of the 50 to 100 segment.
                    image.rectTransform.anchoredPosition = new Vector2((GetSkillPosition(skill, furyMarkerStep) - 0.5f) * width, 0);

                    // Joint icons must be chosen after _skillElements is complete, because
                    // IsUseJointIcon compares against every other listed skill.
                    if (IsUseJointIcon(skill))
                        image.sprite = skill.SkillUI.jointIcon;
                    else
                        image.sprite = skill.SkillUI.icon;

                    image.SetNativeSize();
                }
            }
        }

        /// <summary>
        /// Rounds a skill's fury cost up to a 1-based segment index, so a cost of exactly 50 with
        /// step 25 lands in segment 2, not 3.
        /// </summary>
        private int GetSkillPosition(Skill skill, float furyMarkerStep)
        {
            return Mathf.CeilToInt(skill.GetCostFury() / furyMarkerStep);
        }

        /// <summary>
        /// Returns true when another listed skill falls in the same segment. Both skills then show
        /// their jointIcon instead of separate icons at one spot. The check compares each skill
        /// with every other, so the cost grows with the square of the skill count.
        /// </summary>
        private bool IsUseJointIcon(Skill skill)
        {
            float furyMarkerStep = _player.Data.furyMarkerStep;
            int skillPosition = GetSkillPosition(skill, furyMarkerStep);

            foreach (var pair in _skillElements)
            {
                if (pair.Key != skill)
                {
                    if (GetSkillPosition(pair.Key, furyMarkerStep) == skillPosition)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An ArmorMax of 0 hides the armor slider. Otherwise, as with HP, only the maximum is set
        /// here.
        /// </summary>
        private void InitArmorBar()
        {
            if (_player.ArmorMax == 0)
                _armorSlider.gameObject.SetActive(false);
            else
            {
                _armorSlider.gameObject.SetActive(true);
                _armorSlider.maxValue = _player.ArmorMax;
            }
        }

        private void Update()
        {
            // Subtracting and clamping at 0 makes the equality test below hit exactly once, which
            // clears "SkipText" after _skipTextDuration seconds.
            if (_skipTextTime > 0)
            {
                _skipTextTime = Mathf.Max(_skipTextTime - Time.deltaTime, 0);

                if (_skipTextTime == 0)
                    _animator.SetBool("SkipText", false);
            }

            if (_player != null)
            {
                // Values are written only when they differ, so unchanged frames do not reassign
                // the sliders.
                if (_hpSlider.value != _player.Hp)
                    _hpSlider.value = _player.Hp;

                if (_furySlider.value != _player.Fury)
                    _furySlider.value = _player.Fury;

                if (_armorSlider.value != _player.Armor)
                    _armorSlider.value = _player.Armor;

                // Icons are recolored every frame from IsCanCast. The ult panel follows the
                // castability of each skill that has an ult icon; if there are several, the last
                // one in the list decides.
                foreach (var pair in _skillElements)
                {
                    Skill skill = pair.Key;
                    bool canCast = skill.IsCanCast();
                    pair.Value.color = canCast ? _openSkillIconColor : _lockSkillIconColor;

                    if (skill.SkillUI.ultIcon != null)
                        UIUtility.SetActive(_ultPanel, canCast);
                }
            }

            // The pet is looked up again each frame; once the targets manager no longer returns
            // it, the panel is cleared and polling stops.
            if (_petId != null)
            {
                IPerson pet = _targetsManager.GetPerson(_petId);

                if (pet == null)
                {
                    SetPetHpBar(string.Empty);
                }
                else if (_petHpBar.value != pet.Hp)
                {
                    _petHpBar.value = pet.Hp;
                }
            }

            // Same polling as the pet: a boss that can no longer be found closes the boss panel
            // through SetBossHpBar with an empty id.
            if (_bossId != null)
            {
                IPerson boss = _targetsManager.GetPerson(_bossId);

                if (boss == null)
                {
                    SetBossHpBar(string.Empty, null);
                }
                else if (_bossHpBar.value != boss.Hp)
                {
                    _bossHpBar.value = boss.Hp;
                }
            }

            // The timer advances by the combat manager's DeltaTime rather than Time.deltaTime; the
            // counters get no time argument.
            _timer.Process(_combatManager.DeltaTime);
            _counterPanel.Process();            
            _goldCounterPanel.Process();            

            // Right takes precedence when both buttons are held. With neither held,
            // Move(Vector2.zero) is still sent every frame.
            if (IsMove(_rightMove))
            {
                _playerController.Move(Vector2.right);
            }
            else if (IsMove(_leftMove))
            {
                _playerController.Move(Vector2.left);
            }
            else
            {
                _playerController.Move(Vector2.zero);
            }
        }

        /// <summary>
        /// Returns true when any pointer id tracked by the button matches a finger the gesture
        /// detector currently finds. A tracker with no ids returns false.
        /// </summary>
        private bool IsMove(EnterPointerTracker pressButton)
        {
            foreach (int pointerId in pressButton.PointerIds)
            {
                int id = pointerId;
                if (id == -1) id = 0; //Fix for default mouse id
                
                if (_gestureDetector.FindFinger(id) != null)
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// The "Dialog" animator flag is raised before the dialog starts; OnDialogEnd lowers it.
        /// </summary>
        public void Dialog(DialogData data)
        {
            _animator.SetBool("Dialog", true);
            _dialogPanel.Dialog(data);
        }

        public void EndDialog()
        {
            _dialogPanel.EndDialog();
        }

        /// <summary>
        /// Runs from the dialog panel's OnEnd event. It first tells the cutscene manager the dialog
        /// finished, then lowers the "Dialog" flag.
        /// </summary>
        private void OnDialogEnd()
        {
            _combatCutsceneManager.DialogEnd();
            _animator.SetBool("Dialog", false);
        }

        public void SkipCutscene()
        {
            _combatCutsceneManager.SkipCutscene();
        }

        /// <summary>
        /// Each skip attempt restarts the countdown from the full _skipTextDuration, so repeated
        /// attempts keep the skip text visible.
        /// </summary>
        private void OnTrySkipCutscene()
        {
            _animator.SetBool("SkipText", true);
            _skipTextTime = _skipTextDuration;
        }

        /// <summary>
        /// The IsHide guard means calling this while the panel is already shown changes neither the
        /// animator nor the panel; HideDialogPanel mirrors it.
        /// </summary>
        public void ShowDialogPanel()
        {
            if (!_dialogPanel.IsHide) return;

            _animator.SetBool("CutScene", true);
            _dialogPanel.Show();
        }

        public void HideDialogPanel()
        {
            if (_dialogPanel.IsHide) return;

            _animator.SetBool("CutScene", false);
            _dialogPanel.Hide();
        }

        /// <summary>
        /// Show and Hide only toggle the Canvas component. Update keeps running while the HUD is
        /// hidden, so bars and input stay live.
        /// </summary>
        public void Show()
        {
            _canvas.enabled = true;
        }

        public void Hide()
        {
            _canvas.enabled = false;
        }

        public void Pause()
        {
            OnPause?.Invoke();
        }

        /// <summary>
        /// Only potion usage is handled. The count is refreshed while the player still holds a
        /// potion item; once GetItem returns null, the panel is hidden.
        /// </summary>
        private void UpdateItemBar(ItemUsedEvent data)
        {
            if (data.itemType == ItemType.Potion)
            {
                var item = _player.GetItem(ItemType.Potion);

                if (item != null)
                {
                    _potionNumberText.text = item.CanUseNumber.ToString();
                }
                else
                {
                    UIUtility.SetActive(_potionPanel, false);
                }
            }
        }

        /// <summary>
        /// An empty id clears the pet panel and stops polling; any other id looks the person up and
        /// shows its HP maximum and icon. The stored id comes from the found person's Id, not from
        /// the argument.
        /// </summary>
        private void SetPetHpBar(string personId)
        {
            if (personId != string.Empty)
            {
                IPerson pet = _targetsManager.GetPerson(personId);

                UIUtility.SetActive(_petPanel, true);
                _petHpBar.maxValue = pet.HpMax;
                _petIcon.sprite = pet.Data.icon;
                _petId = pet.Id;
            }
            else
            {
                _petId = null;
                UIUtility.SetActive(_petPanel, false);
                _petIcon.sprite = null;
            }
        }

        /// <summary>
        /// Unlike the pet bar, the boss icon comes from the caller instead of the person's data.
        /// The panel is shown and hidden through the animator's "Action" flag rather than the
        /// canvas group.
        /// </summary>
        private void SetBossHpBar(string personId, Sprite icon)
        {
            if (personId != string.Empty)
            {
                IPerson boss = _targetsManager.GetPerson(personId);

                _bossPanelAnimator.SetBool("Action", true);
                _bossHpBar.maxValue = boss.HpMax;
                _bossIcon.sprite = icon;
                _bossId = boss.Id;
            }
            else
            {
                _bossId = null;
                _bossPanelAnimator.SetBool("Action", false);
            }
        }
        
        /// <summary>
        /// Id 0 routes to the general counter panel and id 1 to the gold counter; any other id is
        /// ignored.
        /// </summary>
        private void ShowCounter(ShowCounterEventData data)
        {
            switch (data.id)
            {
                case 0:
                    _counterPanel.Show(data);
                    break;
                case 1:
                    _goldCounterPanel.Show(data);
                    break;
            }
        }

        /// <summary>
        /// Routes to the pet or boss bar by type; an empty personId in the data clears that bar.
        /// </summary>
        private void SetHpBar(SetHpBar data)
        {
            switch (data.type)
            {
                case HpBarType.Pet:
                    SetPetHpBar(data.personId);
                    break;
                case HpBarType.Boss:
                    SetBossHpBar(data.personId, data.icon);
                    break;
            }
        }

        public void UsePotion()
        {
            _playerController.UsePotion();
        }

        public void UseUlt()
        {
            _playerController.UseUlt();
        }

        /// <summary>
        /// Hits on other persons are ignored while a player is set. When no player is set, any hit
        /// triggers the screen damage animation.
        /// </summary>
        private void OnPlayerHit(PersonHitEventData eventData)
        {
            if (_player != null && eventData.personId != _player.Id)
                return;

            _animator.SetTrigger("ScreenDamage");
        }

        /// <summary>
        /// Plays the named state on the requested animator layer.
        /// </summary>
        private void PlayUIAnimation(PlayUIAnimation data)
        {
            _animator.Play(data.animationName, data.track);
        }

        /// <summary>
        /// Any direction other than Left toggles the right arrow.
        /// </summary>
        private void ShowArrow(ShowArrowEvent data)
        {
            if (data.direction == Direction.Left)
                _leftArrow.SetActive(data.activate);
            else
                _rightArrow.SetActive(data.activate);
        }
    }
}
