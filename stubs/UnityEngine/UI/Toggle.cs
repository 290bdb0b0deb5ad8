// Stand-in for Unity's UnityEngine.UI.Toggle: keeps isOn, fires onValueChanged when it changes and lets its ToggleGroup keep one on.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool _isOn;

        [SerializeField]
        private ToggleGroup _group;

        [SerializeField]
        private ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged => _onValueChanged;

        public bool isOn
        {
            get => _isOn;
            set => Set(value);
        }

        public ToggleGroup group
        {
            get => _group;
            set
            {
                if (_group != null)
                {
                    _group.UnregisterToggle(this);
                }
                _group = value;
                if (_group != null && IsActive())
                {
                    _group.RegisterToggle(this);
                    if (_isOn)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        /// <summary>
        /// Any pointer button flips the toggle in this stub; Unity's Toggle ignores clicks that are
        /// not with the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        private void Set(bool value)
        {
            var groupActive = _group != null && _group.isActiveAndEnabled && IsActive();
            // The group keeps its last toggle on unless it allows all off.
            if (!value && groupActive && !_group.allowSwitchOff && !_group.AnyOtherToggleOn(this))
            {
                value = true;
            }
            if (value == _isOn)
            {
                return;
            }
            _isOn = value;
            if (_isOn && groupActive)
            {
                _group.NotifyToggleOn(this);
            }
            _onValueChanged.Invoke(_isOn);
        }

        protected override void OnEnable()
        {
            if (_group != null)
            {
                _group.RegisterToggle(this);
                if (_isOn)
                {
                    _group.NotifyToggleOn(this);
                }
            }
        }

        protected override void OnDisable()
        {
            if (_group != null)
            {
                _group.UnregisterToggle(this);
            }
        }
    }
}
