/*
 * A two-state button that flips its state on each click, swaps the sprite on the target Image and
 * reports the new state through _onValueChanged. Init sets the state and sprite the same way but
 * raises no event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.UI
{
    public class ToggleButton : MonoBehaviour, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleButtonEvent : UnityEvent<bool> { }

        [FormerlySerializedAs("state")]
        [SerializeField]
        private bool _state;
        [FormerlySerializedAs("target")]
        [SerializeField]
        private Image _target;
        [FormerlySerializedAs("offSprite")]
        [SerializeField]
        private Sprite _offSprite;
        [FormerlySerializedAs("onValueChanged")]
        [SerializeField]
        private ToggleButtonEvent _onValueChanged;

        public bool State => _state;

        public void OnPointerClick(PointerEventData eventData)
        {
            _state = !_state;
            OnChangeState();
        }

        public void Init(bool value)
        {
            _state = value;
            // True shows _offSprite as an override; false shows the Image's own sprite by setting
            // the override back to it.
            if (_state)
            {
                _target.overrideSprite = _offSprite;
            }
            else
            {
                _target.overrideSprite = _target.sprite;
            }
        }

        private void OnChangeState()
        {
            if (_state)
            {
                _target.overrideSprite = _offSprite;
            }
            else
            {
                _target.overrideSprite = _target.sprite;
            }
            // Listeners run after the sprite has changed and receive the new state.
            _onValueChanged.Invoke(_state);
        }
    }
}
