// Stand-in for Spine's Spine.Unity.SkeletonAnimation: a SkeletonRenderer with an AnimationState it advances each frame
// by Time.deltaTime * timeScale.
namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;

        private AnimationState _state;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return _state;
            }
        }

        public override void Initialize(bool overwrite)
        {
            var built = skeleton;
            base.Initialize(overwrite);
            if (!ReferenceEquals(skeleton, built))
            {
                _state = skeleton == null ? null : new AnimationState(skeleton.Data);
            }
        }

        public virtual void Update()
        {
            Update(UnityEngine.Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            AnimationState?.Update(deltaTime * timeScale);
        }
    }
}
