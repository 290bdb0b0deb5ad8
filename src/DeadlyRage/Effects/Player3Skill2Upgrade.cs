/*
 * On attach, this upgrade resolves the target's Player3Skill2 by the referenced asset's name and
 * forwards heal, damage, push, debuff, movement and animation settings, plus an optional
 * immortality switch. An unassigned debuff or a false flag skips its call, and every other value
 * is forwarded as configured. Nothing is reverted on detach.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using TorvaRio.Utilities;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "Player3RestorationUpgrade", menuName = "Data/Effect/SkillUpgrade/Player3RestorationUpgrade")]
    public class Player3Skill2Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player3Skill2 skillName;

        [SerializeField]
        private float modifierHealPct;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        [RangeValue]
        private Vector2 modifierPushDistance;

        [SerializeField]
        private Effect modifierDebuff;

        [SerializeField]
        private float modifierDebuffDuration;

        [SerializeField]
        private float modifierMoveSpeed;

        [SerializeField]
        private string modifierAnimationName;

        [SerializeField]
        private string[] modifierMoveAnimationNames;

        [SerializeField]
        private bool modifierImmortal;

        protected override void OnAttach(Context context)
        {
            Player3Skill2 targetSkill = _target.GetSkill(skillName.name) as Player3Skill2;

            if (targetSkill == null)
                return;

            // When the flag is false, the skill's immortality setting is left as it was rather
            // than cleared, since SetImmortal is only called with true.
            if (modifierImmortal)
                targetSkill.SetImmortal(true);

            targetSkill.ChangeHealPct(modifierHealPct);
            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangePushDistance(modifierPushDistance);

            // An empty debuff field keeps the skill's current debuff; its duration is forwarded
            // either way.
            if (modifierDebuff != null)
                targetSkill.ChangeDebuff(modifierDebuff);

            targetSkill.ChangeDebuffDuration(modifierDebuffDuration);
            targetSkill.ChangeMoveSpeed(modifierMoveSpeed);
            targetSkill.SetAnimationName(modifierAnimationName);
            targetSkill.SetMoveAnimationNames(modifierMoveAnimationNames);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
