/*
 * Makes damage miss by chance. When IsImmortal is asked about an ApplyDamage action and the
 * chancePct roll passes, it plays the first configured animation once and reports immunity.
 * Attach, update and detach keep no state.
 */
using TorvaRio.Utilities;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "Evade", menuName = "Data/Effect/Evade")]
    public class Evade : Effect
    {
        [SerializeField] private float chancePct = 100;

        public override bool IsStandardAnimation => false;

        protected override void OnAttach(Context context)
        {
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
        }
        
        public override bool IsImmortal(ActionInfo actionInfo)
        {
            // Only ApplyDamage actions are rolled; every other action type returns false without a
            // roll.
            if (actionInfo.actionType == ActionType.ApplyDamage && MathUtils.CalcChance(chancePct))
            {
                if (animationNames != null && animationNames.Length > 0)
                {
                    _target.View.SetAnimation(animationNames[0], false, animationTrack);
                }
                
                return true;
            }

            return false;
        }
    }
}
