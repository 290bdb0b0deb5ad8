// Stand-in for Unity's UnityEngine.UI.Button: a click on an active, interactable button invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => _onClick;

        /// <summary>
        /// This stub invokes onClick for a click from any pointer button, unlike Unity's Button,
        /// which reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }
}
