/*
 * On attach, this upgrade resolves the target's Player3Skill4 by the referenced asset's name and
 * forwards projectile distance, stop range and damage modifiers, plus the combo projectile, combo
 * damage multiplier and combo debuff settings. The combo debuff effect is swapped only when
 * assigned, and every other field is forwarded as configured. Detaching reverts nothing.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using TorvaRio.Utilities;
using TorvaRio.DeadlyRage.Skills;
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// The Create menu entry is Player3BasicAttackUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "Player3BasicAttackUpgrade", menuName = "Data/Effect/SkillUpgrade/Player3BasicAttackUpgrade")]
    public class Player3Skill4Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player3Skill4 skillName;

        [SerializeField]
        private float modifierStopRange;

        [SerializeField]
        private float modifierProjectileMoveDistance;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private AnimationObject modifierComboProjectileAnimationObject;

        [SerializeField]
        private float modifierComboDamagePctMultiplier;

        /// <summary>
        /// AssetsOnly restricts this slot to project assets, not scene objects.
        /// </summary>
        [SerializeField]
        [AssetsOnly]
        private Effect modifierComboDebuff;

        [SerializeField]
        private float modifierComboDebuffDuration;

        [SerializeField]
        [RangeValue]
        private Vector2 modifierComboDebuffPower;

        protected override void OnAttach(Context context)
        {
            Player3Skill4 targetSkill = _target.GetSkill(skillName.name) as Player3Skill4;

            if (targetSkill == null)
                return;

            targetSkill.ChangeProjectileMoveDistance(modifierProjectileMoveDistance);
            targetSkill.ChangeStopRange(modifierStopRange);
            targetSkill.ChangeDamagePct(modifierDamagePct);
            // The animation object is forwarded even when the field is empty.
            targetSkill.SetComboProjectileAnimationObject(modifierComboProjectileAnimationObject);
            targetSkill.ChangeComboDamagePctMultiplier(modifierComboDamagePctMultiplier);

            // Leaving the combo debuff empty keeps the skill's current one; its duration and power
            // still go through.
            if (modifierComboDebuff != null)
                targetSkill.ChangeComboDebuff(modifierComboDebuff);

            targetSkill.ChangeComboDebuffDuration(modifierComboDebuffDuration);
            targetSkill.ChangeComboDebuffPower(modifierComboDebuffPower);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
