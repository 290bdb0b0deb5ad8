// Stand-in for Unity's UnityEngine.CanvasGroup: records the alpha and raycast flags of a UI group. Renders nothing.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float _alpha = 1f;

        [SerializeField]
        private bool _blocksRaycasts = true;

        [SerializeField]
        private bool _ignoreParentGroups;

        public float alpha
        {
            get => _alpha;
            set => _alpha = Mathf.Clamp(value, 0f, 1f);
        }

        public bool blocksRaycasts
        {
            get => _blocksRaycasts;
            set => _blocksRaycasts = value;
        }

        public bool ignoreParentGroups
        {
            get => _ignoreParentGroups;
            set => _ignoreParentGroups = value;
        }
    }
}
