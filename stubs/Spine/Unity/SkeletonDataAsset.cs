// Stand-in for Spine's Spine.Unity.SkeletonDataAsset: holds the SkeletonData the host fills (animations with durations, skins, bones, slots).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        private SkeletonData _skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return _skeletonData ??= new SkeletonData { Name = name };
        }
    }
}
