// Stand-in for Unity's UnityEngine.UI.Selectable: records whether the control takes input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool _interactable = true;

        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        public virtual bool IsInteractable()
        {
            return _interactable;
        }
    }
}
