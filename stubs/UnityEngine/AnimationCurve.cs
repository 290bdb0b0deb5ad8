// Stand-in for Unity's UnityEngine.AnimationCurve: keys joined by cubic Hermite segments with flat tangents; held flat outside the keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set
            {
                _keys = (Keyframe[])(value ?? new Keyframe[0]).Clone();
                Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            Keyframe last = _keys[_keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (_keys[i].time < time)
            {
                i++;
            }
            Keyframe a = _keys[i - 1];
            Keyframe b = _keys[i];
            float s = (time - a.time) / (b.time - a.time);
            return a.value + (b.value - a.value) * s * s * (3f - 2f * s);
        }
    }
}
