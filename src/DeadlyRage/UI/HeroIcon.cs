/*
 * Toggle button for one hero in a selection list. Available swaps the open or closed icon,
 * interactability and name. Selected sets the toggle without raising an event. A click that turns
 * the toggle on raises HeroSelectEventData through the event manager.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class HeroIcon : MonoBehaviour
	{
		[FormerlySerializedAs("hero")]
		[SerializeField] private HeroData _hero;
        [FormerlySerializedAs("image")]
        [SerializeField] private Image _image;
		[FormerlySerializedAs("nameText")]
		[SerializeField] private LocalizedText _nameText;
		
		private Hero _heroProgress;
		private bool _selected;
		private bool _available = true;
		
		private IEventManager _eventManager;
		private Toggle _toggle;
		private bool _force;
		
		public HeroData Hero
		{
			get => _hero;
			set => _hero = value;
		}
		
		public ToggleGroup ToggleGroup
		{
			// Needs _toggle, so it is only valid after Awake.
			set => _toggle.group = value;
		}
		
		public bool Selected
		{
			get => _selected;
			set
			{
				// _force hides the event for the toggle change that follows; it is reset here too,
				// since a toggle already at the value raises no change.
				_force = true;
				_toggle.isOn = value;
				_force = false;
			}
		}
		
		public bool Available
		{
			get => _available;
			set
			{
				if (value)
				{
					_image.sprite = _hero.IconOpen;
				}
				else
				{
					_image.sprite = _hero.IconClose;
				}
				_toggle.interactable = value;
				_available = value;
				// Locked heroes show the UI/Question term instead of their name.
				_nameText.Term = value ? _hero.NameKey : "UI/Question";
			}
		}
		
		private void Awake()
		{
			Load(Context.Instance);
		}
		
		private void Load(Context context)
		{
			_eventManager = context.Get<IEventManager>();
			_toggle = GetComponent<Toggle>();
			_toggle.onValueChanged.AddListener(OnSelect);
		}
		
		private void Start()
		{
			// Reapplies the stored value so the icon, toggle and name match it at start.
			Available = Available;
		}
        
		private void OnSelect(bool value)
		{
			// Only a change from off to on raises the event; turning off, or a repeated on, just
			// records the value.
			if (!_selected && value)
			{
				_selected = value;
				if (!_force)
				{
					_eventManager.TriggerEvent(new HeroSelectEventData() { hero = _hero });
				}
			}
			else
			{
				_selected = value;
			}
			
			_force = false;
		}
	}	
}
