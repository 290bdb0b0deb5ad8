/*
 * On attach, this upgrade resolves the target's PlayerSkill4 by the referenced asset's name and
 * forwards range, damage and heal modifiers plus two animation names. A missing or mistyped skill
 * makes it do nothing, and detaching reverts nothing.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// Created through the Create menu as PlayerStingUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerStingUpgrade", menuName = "Data/Effect/SkillUpgrade/PlayerStingUpgrade")]
    public class PlayerSkill4Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private PlayerSkill4 skillName;

        [SerializeField]
        private float modifierRange;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private float modifierHealHpPct;

        [SerializeField]
        private string modifierAnimationName;

        [SerializeField]
        private string modifierAdditionalAnimation;

        protected override void OnAttach(Context context)
        {
            // skillName must be assigned, because its .name is read unchecked.
            PlayerSkill4 targetSkill = _target.GetSkill(skillName.name) as PlayerSkill4;

            if (targetSkill == null)
                return;

            targetSkill.ChangeRange(modifierRange);
            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeHealHpPct(modifierHealHpPct);
            // Both animation names are forwarded even when empty.
            targetSkill.SetAnimationName(modifierAnimationName);
            targetSkill.SetAdditionalAnimation(modifierAdditionalAnimation);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
