// Stand-in for Spine's Spine.Unity.SkeletonRenderer: builds a Skeleton from its SkeletonDataAsset; draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        protected Skeleton skeleton;
        // The instance the skeleton was built for: a clone gets a copy of the fields and builds its own.
        private int _builtFor;

        // Built on first use, as Spine does when Awake has not run yet.
        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Initialize(bool overwrite)
        {
            if (skeleton != null && _builtFor == GetInstanceID() && !overwrite)
            {
                return;
            }
            _builtFor = GetInstanceID();
            skeleton = skeletonDataAsset == null ? null : new Skeleton(skeletonDataAsset.GetSkeletonData(false));
        }

        public virtual void Awake()
        {
            Initialize(false);
        }
    }
}
