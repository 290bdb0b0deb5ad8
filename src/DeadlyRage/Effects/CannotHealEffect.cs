using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "CannotHealEffect", menuName = "Data/Effect/CannotHealEffect")]
    public class CannotHealEffect : Effect
    {
        #region Methods

        protected override void OnAttach(Context context)
        {
            // Detach sets CanHeal back to true unconditionally, so another active no-heal source
            // is also lifted when this one ends.
            _target.CanHeal = false;
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            _target.CanHeal = true;
        }

        #endregion
    }
}
