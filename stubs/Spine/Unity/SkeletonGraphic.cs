// Stand-in for Spine's Spine.Unity.SkeletonGraphic (the UI skeleton): builds a Skeleton and an AnimationState from its
// SkeletonDataAsset and advances the state each frame by Time.deltaTime * timeScale; draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;

        private Skeleton _skeleton;
        private AnimationState _state;
        // The instance the skeleton was built for: a clone gets a copy of the fields and builds its own.
        private int _builtFor;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return _skeleton;
            }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return _state;
            }
        }

        public void Initialize(bool overwrite)
        {
            if (_skeleton != null && _builtFor == GetInstanceID() && !overwrite)
            {
                return;
            }
            _builtFor = GetInstanceID();
            var data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(false);
            _skeleton = data == null ? null : new Skeleton(data);
            _state = data == null ? null : new AnimationState(data);
        }

        public void Awake()
        {
            Initialize(false);
        }

        public void Update()
        {
            AnimationState?.Update(Time.deltaTime * timeScale);
        }
    }
}
