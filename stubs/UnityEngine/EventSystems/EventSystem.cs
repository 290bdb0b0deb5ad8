// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the first enabled one is current. Routes no input and keeps no selection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        // Destroyed ones (equal to null) are passed over.
        public static EventSystem current => _systems.Find(system => system != null);

        public void SetSelectedGameObject(GameObject selected)
        {
        }

        protected override void OnEnable()
        {
            _systems.Add(this);
        }

        protected override void OnDisable()
        {
            _systems.Remove(this);
        }
    }
}
