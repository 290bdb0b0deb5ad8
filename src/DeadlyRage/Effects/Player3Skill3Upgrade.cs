/*
 * Attaching resolves the target's Player3Buff by the referenced asset's name and forwards heal,
 * damage, buff, duration, damage multiplier and immortality duration modifiers. The referenced
 * type is Player3Buff, not a class named after this upgrade, so the target must hold a Player3Buff
 * registered under that asset's name.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// Created through the Create menu as Player3BuffUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "Player3BuffUpgrade", menuName = "Data/Effect/SkillUpgrade/Player3BuffUpgrade")]
    public class Player3Skill3Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player3Buff skillName;

        [SerializeField]
        private float modifierHealHpPct;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private float modifierTargetBuffDuration;

        [SerializeField]
        private float modifierDamageMultiplier;

        [SerializeField]
        private Effect modifierSelfBuff;

        [SerializeField]
        private float modifierSelfBuffDuration;

        [SerializeField]
        private float modifierSelfImmortalDuration;

        [SerializeField]
        private float modifierTargetImmortalDuration;

        protected override void OnAttach(Context context)
        {
            // A missing entry or a cast mismatch gives null, and the early return then applies
            // nothing.
            Player3Buff targetSkill = _target.GetSkill(skillName.name) as Player3Buff;

            if (targetSkill == null)
                return;

            targetSkill.ChangeHealHpPct(modifierHealHpPct);
            targetSkill.ChangeDamagePct(modifierDamagePct);
            // The self buff reference is passed on even when the field is empty, so in that case
            // the skill receives null.
            targetSkill.ChangeSelfBuff(modifierSelfBuff);
            targetSkill.ChangeSelfBuffDuration(modifierSelfBuffDuration);
            targetSkill.ChangeSelfImmortalDuration(modifierSelfImmortalDuration);
            targetSkill.ChangeTargetBuffDuration(modifierTargetBuffDuration);
            targetSkill.ChangeDamageMultiplier(modifierDamageMultiplier);
            targetSkill.ChangeTargetImmortalDuration(modifierTargetImmortalDuration);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
