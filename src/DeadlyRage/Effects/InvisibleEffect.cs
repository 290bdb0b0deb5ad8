/*
 * Hides the target while attached: Visible is set false on attach and true again on detach,
 * whatever it was before.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "InvisibleEffect", menuName = "Data/Effect/InvisibleEffect")]
    public class InvisibleEffect : Effect
    {
        protected override void OnAttach(Context context)
        {
            _target.Visible = false;
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            _target.Visible = true;
        }
    }
}
