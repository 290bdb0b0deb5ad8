using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "CannotHealEffect", menuName = "Data/Effect/CannotHealEffect")]
    public class CannotHealEffect : Effect
    {
        #region Methods

        protected override void OnAttach(Context context)
        {
            // The person counts the bans, so detach lifts only this one; another active no-heal
            // source stays.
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
