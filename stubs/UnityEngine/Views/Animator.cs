// Stand-in for Unity's UnityEngine.Animator: records the parameters, fired triggers and played states; runs no state machine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly List<string> _triggers = new List<string>();
        private readonly Dictionary<int, string> _playedStates = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;

        // Stand-in records: bool parameters by name, triggers in the order fired, the last state played per layer.
        public IReadOnlyDictionary<string, bool> Bools => _bools;
        public IReadOnlyList<string> Triggers => _triggers;
        public IReadOnlyDictionary<int, string> PlayedStates => _playedStates;

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        // Layer -1 means the first layer, as in Unity.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _playedStates[layer < 0 ? 0 : layer] = stateName;
        }
    }
}
