/*
 * Blocks casting, moving, shielding and heavy hits on the target while attached. On detach all
 * four are set back to true, whatever they were before.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "StunEffect", menuName = "Data/Effect/StunEffect")]
    public class StunEffect : Effect
    {
        protected override void OnAttach(Context context)
        {
            _target.CanCast = false;
            _target.CanMove = false;
            _target.CanShield = false;
            _target.CanHeavyHit = false;
        }
        
        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            _target.CanMove = true;
            _target.CanCast = true;
            _target.CanShield = true;
            _target.CanHeavyHit = true;
        }
    }
}
