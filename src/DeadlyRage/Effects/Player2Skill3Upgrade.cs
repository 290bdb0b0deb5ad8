/*
 * On attach, this upgrade resolves the target's Player2Skill3 by the referenced asset's name and
 * forwards an animation name, a spawned lifetime and two damage modifiers. The detach override
 * leaves these changes in place.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// Appears in the Create menu as Player2TeleportationUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "Player2TeleportationUpgrade", menuName = "Data/Effect/SkillUpgrade/Player2TeleportationUpgrade")]
    public class Player2Skill3Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player2Skill3 skillName;

        [SerializeField]
        private string modifierAnimationName;

        [SerializeField]
        private float modifierSpawnPersonLifeTime;

        [SerializeField]
        private float modifierBeforeTeleportDamagePct;

        [SerializeField]
        private float modifierAfterTeleportDamagePct;

        protected override void OnAttach(Context context)
        {
            Player2Skill3 targetSkill = _target.GetSkill(skillName.name) as Player2Skill3;

            // Null here covers both an absent skill and one that is not a Player2Skill3.
            if (targetSkill == null)
                return;

            // The animation name is forwarded even when it is left empty in the inspector.
            targetSkill.SetAnimationName(modifierAnimationName);
            targetSkill.ChangeSpawnPersonLifeTime(modifierSpawnPersonLifeTime);
            targetSkill.ChangeBeforeTeleportDamagePct(modifierBeforeTeleportDamagePct);
            targetSkill.ChangeAfterTeleportDamagePct(modifierAfterTeleportDamagePct);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
