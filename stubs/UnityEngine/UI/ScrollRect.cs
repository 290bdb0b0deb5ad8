// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps the content it scrolls. Scrolls nothing by itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private RectTransform _content;

        public RectTransform content
        {
            get => _content;
            set => _content = value;
        }
    }
}
