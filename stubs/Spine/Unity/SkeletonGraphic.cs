// Stand-in for Spine's Spine.Unity.SkeletonGraphic (the UI skeleton): builds a Skeleton from its SkeletonDataAsset; draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        private Skeleton _skeleton;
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

        public void Initialize(bool overwrite)
        {
            if (_skeleton != null && _builtFor == GetInstanceID() && !overwrite)
            {
                return;
            }
            _builtFor = GetInstanceID();
            var data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(false);
            _skeleton = data == null ? null : new Skeleton(data);
        }

        public void Awake()
        {
            Initialize(false);
        }
    }
}
