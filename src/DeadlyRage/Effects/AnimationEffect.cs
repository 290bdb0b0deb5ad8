/*
 * Drives a person's view through a scripted animation sequence when the effect has no animation
 * object of its own. On attach it loops a single name, or plays the first once and queues the
 * second. During update it can switch to a third, ending animation near the end of the duration.
 * On detach it either plays that third animation or clears the view, and _phase makes the end
 * switch happen once.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "AnimationEffect", menuName = "Data/Effect/AnimationEffect")]
    public class AnimationEffect : Effect
    {
        #region Fields

        [SerializeField] private float endPhaseDuration;
        
        private int _phase;
        
        #endregion

        #region Properties

        public override bool IsStandardAnimation => animationObject != null;

        #endregion

        protected override void OnAttach(Context context)
        {
            if(!IsStandardAnimation)
            {
                if (animationNames.Length == 1)
                {
                    _target.View.SetAnimation(animationNames[0], true);
                }
                else
                {
                    _target.View.SetAnimation(animationNames[0], false);
                    _target.View.AddAnimation(animationNames[1]);
                }
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 0:
                    // Remaining time is duration minus _totalTime; with duration 5 and
                    // endPhaseDuration 1, the third animation starts once _totalTime reaches 4.
                    if (!IsStandardAnimation && animationNames.Length == 3 && endPhaseDuration != 0 && (duration - _totalTime) <= endPhaseDuration)
                    {
                        _target.View.SetAnimation(animationNames[2], false);
                        _phase = 1;
                    }
                    break;
            }
        }

        protected override void OnDetach()
        {
            if (IsStandardAnimation)
                return;
            
            if (animationNames.Length == 3 && endPhaseDuration == 0)
            {
                _target.View.SetAnimation(animationNames[2], false);
            }
            else
            {
                _target.View.SetAnimation(null);
            }
        }
    }
}
