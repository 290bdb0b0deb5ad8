/*
 * On attach, this upgrade resolves the target's PlayerSkill2 by the referenced asset's name and
 * forwards range, damage, push, fury cost and crit chance modifiers along with two animation
 * names. All seven values are forwarded as configured, empty strings included.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// Listed in the Create menu as PlayerPushUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerPushUpgrade", menuName = "Data/Effect/SkillUpgrade/PlayerPushUpgrade")]
    public class PlayerSkill2Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private PlayerSkill2 skillName;

        [SerializeField]
        private float modifierRange;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private float modifierPushDistance;

        [SerializeField]
        private string modifierAnimationName;

        [SerializeField]
        private int modifierCostFury;

        [SerializeField]
        private float modifierCritChancePct;

        [SerializeField]
        private string modifierAdditionalAnimation;

        protected override void OnAttach(Context context)
        {
            PlayerSkill2 targetSkill = _target.GetSkill(skillName.name) as PlayerSkill2;

            // Returns before any change when the name lookup misses or the found skill is of
            // another type.
            if (targetSkill == null)
                return;

            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeRange(modifierRange);
            targetSkill.SetAnimationName(modifierAnimationName);
            targetSkill.ChangePushDistance(modifierPushDistance);
            targetSkill.ChangeCostFury(modifierCostFury);
            targetSkill.ChangeCritChancePct(modifierCritChancePct);
            // The additional animation is forwarded even when left empty.
            targetSkill.SetAdditionalAnimation(modifierAdditionalAnimation);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
