/*
 * Attaching resolves the target's Player2Skill6 by the referenced asset's name and forwards a fury
 * cost, a buff and a debuff with their durations, heal and damage modifiers, and a debuff power
 * pair. Effect references are swapped only when assigned, while every numeric value is always
 * forwarded.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using TorvaRio.Utilities;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "Player2EnchantUpgrade", menuName = "Data/Effect/SkillUpgrade/Player2EnchantUpgrade")]
    public class Player2Skill6Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player2Skill6 skillName;

        [SerializeField]
        private int modifierCostFury;

        [SerializeField]
        private Effect modifierBuff;

        [SerializeField]
        private float modifierBuffDuration;

        [SerializeField]
        private float modifierHealHpPct;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private Effect modifierDebuff;

        [SerializeField]
        private float modifierDebuffDuration;

        /// <summary>
        /// Odin's MinValue(0) keeps both components of this pair at zero or above when edited in
        /// the inspector.
        /// </summary>
        [SerializeField]
        [RangeValue]
        [MinValue(0)]
        private Vector2 modifierDebuffPower;

        protected override void OnAttach(Context context)
        {
            Player2Skill6 targetSkill = _target.GetSkill(skillName.name) as Player2Skill6;

            if (targetSkill == null)
                return;

            targetSkill.ChangeCostFury(modifierCostFury);

            // An empty buff or debuff field leaves the skill's existing effect reference alone;
            // the matching duration is still forwarded.
            if (modifierBuff != null)
                targetSkill.ChangeBuff(modifierBuff);

            targetSkill.ChangeBuffDuration(modifierBuffDuration);
            targetSkill.ChangeHealHpPct(modifierHealHpPct);
            targetSkill.ChangeDamagePct(modifierDamagePct);

            if (modifierDebuff != null)
                targetSkill.ChangeDebuff(modifierDebuff);

            targetSkill.ChangeDebuffDuration(modifierDebuffDuration);
            targetSkill.ChangeDebuffPower(modifierDebuffPower);
        }

        protected override void OnUpdate(float deltaTime){}

        protected override void OnDetach(){}
    }
}
