/*
 * On attach, this upgrade resolves the target's PlayerSkill3 by the referenced asset's name and
 * forwards damage, range, animation, an effect with its duration, fury cost and vampirism
 * modifiers. Only the effect reference is conditional; the rest are forwarded as configured.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using TorvaRio.Utilities;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// The Create menu entry is PlayerRushUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerRushUpgrade", menuName = "Data/Effect/SkillUpgrade/PlayerRushUpgrade")]
    public class PlayerSkill3Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private PlayerSkill3 skillName;

        [SerializeField]
        private float modifierRange;

        [SerializeField]
        private float modifierDamagePct;

        /// <summary>
        /// AssetsOnly limits this slot to project assets rather than scene objects.
        /// </summary>
        [SerializeField]
        [AssetsOnly]
        private Effect modifierEffect;

        [SerializeField]
        private float modifierEffectDuration;

        [SerializeField]
        private string modifierAnimationName;

        [SerializeField]
        private int modifierCostFury;

        [SerializeField]
        private int modifierVampirismHpPct;

        protected override void OnAttach(Context context)
        {
            PlayerSkill3 targetSkill = _target.GetSkill(skillName.name) as PlayerSkill3;

            if (targetSkill == null)
                return;

            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeRange(modifierRange);
            targetSkill.SetAnimationName(modifierAnimationName);

            // An empty effect field keeps the skill's current effect, while its duration is
            // forwarded regardless.
            if (modifierEffect != null)
                targetSkill.ChangeEffect(modifierEffect);

            targetSkill.ChangeEffectDuration(modifierEffectDuration);
            targetSkill.ChangeCostFury(modifierCostFury);
            targetSkill.ChangeVampirismHpPct(modifierVampirismHpPct);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
