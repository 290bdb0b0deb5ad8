/*
 * Requests a sound through the event manager when this object is clicked: OnPointerClick raises a
 * PlaySound event carrying the clip set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;


namespace TorvaRio.DeadlyRage.UI
{
    public class SoundOnClick : MonoBehaviour, IPointerClickHandler
    {
        [FormerlySerializedAs("sound")]
        [SerializeField]
        private AudioClip _sound;
        private Selectable _selectable;
        private IEventManager _eventManager;

        private void Awake()
        {
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            _eventManager = context.Get<IEventManager>();
            _selectable = GetComponent<Selectable>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // An object without a Selectable always plays the sound; one with a Selectable that is
            // not interactable stays silent.
            if (_selectable != null && !_selectable.IsInteractable()) return;
            _eventManager.TriggerEvent(new PlaySound
            {
                sound = _sound
            });
        }
    }
}
