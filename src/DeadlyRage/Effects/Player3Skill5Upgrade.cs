/*
 * On attach, this upgrade finds the target's Player3Skill5 by the referenced asset's name and
 * forwards damage, projectile distance and push distance modifiers. A missing or differently typed
 * skill makes it a no-op.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// Appears in the Create menu as Player3BlastUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "Player3BlastUpgrade", menuName = "Data/Effect/SkillUpgrade/Player3BlastUpgrade")]
    public class Player3Skill5Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player3Skill5 skillName;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private float modifierProjectileMoveDistance;

        [SerializeField]
        private float modifierPushDistance;

        protected override void OnAttach(Context context)
        {
            Player3Skill5 targetSkill = _target.GetSkill(skillName.name) as Player3Skill5;

            if (targetSkill == null)
                return;

            // All three values are forwarded even when left at zero.
            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeProjectileMoveDistance(modifierProjectileMoveDistance);
            targetSkill.ChangePushDistance(modifierPushDistance);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
