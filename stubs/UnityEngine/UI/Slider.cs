// Stand-in for Unity's UnityEngine.UI.Slider: keeps value clamped to 0..maxValue and fires onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float _maxValue = 1f;

        [SerializeField]
        private float _value;

        [SerializeField]
        private SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged => _onValueChanged;

        public float maxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public virtual float value
        {
            get => _value;
            set => Set(value);
        }

        private void Set(float input)
        {
            // Clamps to 0 in this stub, where Unity's Slider uses its minValue and rounds when
            // wholeNumbers is set.
            var clamped = Mathf.Clamp(input, 0f, _maxValue);
            if (clamped == _value)
            {
                return;
            }
            _value = clamped;
            _onValueChanged.Invoke(_value);
        }
    }
}
