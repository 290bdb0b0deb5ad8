/*
 * Knockback state: while attached the target cannot move or cast, plays a looping state animation
 * and gets an extra effect velocity that is removed again on detach. Create builds an instance in
 * code that replaces any other DropEffect and HitEffect on the target. The push direction is
 * either fixed or taken from the source's x position at attach time.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "DropEffect", menuName = "Data/Effect/DropEffect")]
    public class DropEffect : Effect, IStateEffect
    {
        [SerializeField] private float speed;
        [SerializeField] private string stateAnimation;
        [SerializeField] private DropDirectionType directionType;
        [SerializeField, ShowIf("directionType", DropDirectionType.FixedDirection, true)] private Direction direction = Direction.Right;

        public string StateAnimation => stateAnimation;
        public bool StateAnimationLoop => true;
        public EffectPersonState State => EffectPersonState.Generic;

        /// <summary>
        /// Speed may be signed; it is multiplied by the direction field, which defaults to Right,
        /// to set the push side.
        /// </summary>
        public static DropEffect Create(float time, float speed)
        {
            var dropEffect = CreateInstance<DropEffect>();
            dropEffect.Name = nameof(DropEffect);
            dropEffect.duration = time;
            dropEffect.speed = speed;
            dropEffect.stateAnimation = "Drop";
            dropEffect.detachEffectWithSameName = true;
            dropEffect.detachEffects = new[] { "HitEffect" };

            return dropEffect;
        }

        protected override void OnAttach(Context context)
        {
            // A non-zero power from Copy is read as a distance to cover over the duration.
            // Example: power 6 and duration 2 give speed 3.
            if (_power != 0)
            {
                speed = _power / duration;
            }
            
            _target.StartEffectState(this);
            
            _target.CanCast = false;
            _target.CanMove = false;

            switch (directionType)
            {
                case DropDirectionType.FromSourceX:
                    // A source left of the target (target x greater) pushes Right, away from it;
                    // otherwise Left.
                    direction = _sourceInfo.sourcePosition - _target.Position.x < 0
                        ? Direction.Right
                        : Direction.Left;
                    break;
                case DropDirectionType.ToSourceX:
                    // The opposite rule: the target is pulled toward the source.
                    direction = _sourceInfo.sourcePosition - _target.Position.x < 0
                        ? Direction.Left
                        : Direction.Right;
                    break;
            }

            _target.ChangeEffectVelocity(speed * direction.GetInt());
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            _target.CanMove = true;
            _target.CanCast = true;
            
            // Subtracts exactly the velocity added in OnAttach, so speed and direction must not
            // change in between.
            _target.ChangeEffectVelocity(-speed * direction.GetInt());

            _target.EndEffectState(this);
        }
    }
}
