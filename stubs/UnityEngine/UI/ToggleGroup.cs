// Stand-in for Unity's UnityEngine.UI.ToggleGroup: keeps its enabled toggles; turning one on turns the others off.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool _allowSwitchOff;

        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get => _allowSwitchOff;
            set => _allowSwitchOff = value;
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        /// <summary>
        /// This stub accepts a toggle that is not registered; Unity's ToggleGroup throws an
        /// ArgumentException for it.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            // A copy, since a listener may change the group.
            foreach (var other in _toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        internal bool AnyOtherToggleOn(Toggle toggle)
        {
            return _toggles.Exists(other => other != toggle && other.isOn);
        }

        public void SetAllTogglesOff()
        {
            var allowSwitchOff = _allowSwitchOff;
            _allowSwitchOff = true;
            foreach (var toggle in _toggles.ToArray())
            {
                toggle.isOn = false;
            }
            _allowSwitchOff = allowSwitchOff;
        }
    }
}
