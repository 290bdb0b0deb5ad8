/*
 * Attaching this upgrade looks up the target's KnightSkill1 by the referenced asset's name and
 * hands it the two configured modifier values. It does no per-frame or detach work.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "KnightSkill1Upgrade", menuName = "Data/Effect/SkillUpgrade/KnightSkill1Upgrade")]
    public class KnightSkill1Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private KnightSkill1 skillName;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private int modifierHealHpPct;

        protected override void OnAttach(Context context)
        {
            KnightSkill1 targetSkill = _target.GetSkill(skillName.name) as KnightSkill1;

            // A missing skill and a skill of another type both come out of the cast as null, so
            // the upgrade silently applies nothing.
            if (targetSkill == null)
                return;

            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeHealHpPct(modifierHealHpPct);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
