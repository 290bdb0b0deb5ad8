/*
 * Attaching resolves the target's PlayerSkill5 by the referenced asset's name and forwards damage,
 * range, a push distance pair, heal, animation, fury cost, immortal effect duration and debuff
 * settings. The debuff effect is set only when assigned, and every other value is forwarded as
 * configured. The overrides at the end do no per-frame or detach work.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using TorvaRio.Utilities;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// The Create menu entry is PlayerEarthquakeUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerEarthquakeUpgrade", menuName = "Data/Effect/SkillUpgrade/PlayerEarthquakeUpgrade")]
    public class PlayerSkill5Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private PlayerSkill5 skillName;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private float modifierRange;

        [SerializeField]
        [RangeValue]
        private Vector2 modifierPushDistance;

        [SerializeField]
        private float modifierHealHpPct;

        [SerializeField]
        private string modifierAnimationName;

        [SerializeField]
        private int modifierCostFury;

        [SerializeField]
        private float modifierImmortalEffectDuration;

        [SerializeField]
        private Effect modifierDebuff;

        [SerializeField]
        private float modifierDebuffDuration;

        protected override void OnAttach(Context context)
        {
            // Null here covers both an absent skill and one of another type.
            PlayerSkill5 targetSkill = _target.GetSkill(skillName.name) as PlayerSkill5;

            if (targetSkill == null)
                return;

            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeRange(modifierRange);
            targetSkill.ChangePushDistance(modifierPushDistance);
            targetSkill.ChangeHealHpPct(modifierHealHpPct);
            targetSkill.SetAnimationName(modifierAnimationName);
            targetSkill.ChangeCostFury(modifierCostFury);
            targetSkill.ChangeImmortalEffectDuration(modifierImmortalEffectDuration);

            // This upgrade sets the debuff through SetDebuff, and only when one is assigned; the
            // duration is forwarded either way.
            if (modifierDebuff != null)
                targetSkill.SetDebuff(modifierDebuff);

            targetSkill.ChangeDebuffDuration(modifierDebuffDuration);
        }

        protected override void OnDetach(){}

        protected override void OnUpdate(float deltaTime){}
    }
}
