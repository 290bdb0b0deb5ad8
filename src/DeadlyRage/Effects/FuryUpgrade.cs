/*
 * Raises the target's maximum fury by modifierFury while attached. If changeCurrent is set, attach
 * also adds the same amount to current fury once. Detach subtracts the bonus from the maximum
 * only.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "FuryUpgrade", menuName = "Data/Effect/FuryUpgrade")]
    public class FuryUpgrade : Effect
    {
        [SerializeField] private int modifierFury;
        [SerializeField] private bool changeCurrent;

        protected override void OnAttach(Context context)
        {
            _target.ChangeFuryMax(modifierFury);
            if (changeCurrent)
            {
                _target.ChangeFury(modifierFury);
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            _target.ChangeFuryMax(-modifierFury);
        }
    }
}
