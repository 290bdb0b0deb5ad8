// Stand-in for Spine's Spine.Unity.BoneFollower: each frame puts its object at the named bone's position in the skeleton's
// space (keeping z unless followZPosition); draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class BoneFollower : MonoBehaviour
    {
        public string boneName;
        public bool followLocalScale;
        public bool followZPosition = true;

        [SerializeField] private SkeletonRenderer _skeletonRenderer;

        public SkeletonRenderer SkeletonRenderer
        {
            get => _skeletonRenderer;
            set => _skeletonRenderer = value;
        }

        public void LateUpdate()
        {
            var bone = _skeletonRenderer == null ? null : _skeletonRenderer.Skeleton?.FindBone(boneName);
            if (bone == null)
            {
                return;
            }
            var z = followZPosition ? 0f : transform.localPosition.z;
            if (transform.parent == _skeletonRenderer.transform)
            {
                transform.localPosition = new Vector3(bone.WorldX, bone.WorldY, z);
            }
            else
            {
                var position = _skeletonRenderer.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));
                transform.position = new Vector3(position.x, position.y, followZPosition ? position.z : transform.position.z);
            }
        }
    }
}
