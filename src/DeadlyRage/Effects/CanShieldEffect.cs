/*
 * Sets the target's Shield flag while attached and clears it on detach. IsCancel also cancels an
 * incoming effect with this effect's Name when the target can shield and the source lies on the
 * side it faces.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "CanShieldEffect", menuName = "Data/Effect/CanShieldEffect")]
    public class CanShieldEffect : Effect
    {
        public override bool IsCancel(Effect effect)
        {
            if (base.IsCancel(effect))
            {
                return true;
            }

            if (!_target.CanShield)
            {
                return false;
            }
            
            if (effect.Name != Name)
            {
                return false;
            }

            // Example: facing Right at x 5, a source at x 7 is cancelled and one at x 3 is not; a
            // source at exactly x 5 counts for either facing.
            return _target.Direction == Direction.Right
                ? effect.SourceInfo.sourcePosition >= _target.Position.x
                : effect.SourceInfo.sourcePosition <= _target.Position.x;
        }

        protected override void OnAttach(Context context)
        {
            _target.Shield = true;
        }

        protected override void OnDetach()
        {
            _target.Shield = false;
        }

        protected override void OnUpdate(float deltaTime)
        {
        }
    }
}
