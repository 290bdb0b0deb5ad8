/*
 * On attach, this upgrade finds the target's Player3Skill1 by the referenced asset's name and
 * forwards a single fury modifier. If no skill of that type exists under the name, it does
 * nothing.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// Listed in the Create menu as Player3OrderUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "Player3OrderUpgrade", menuName = "Data/Effect/SkillUpgrade/Player3OrderUpgrade")]
    public class Player3Skill1Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player3Skill1 skillName;

        [SerializeField]
        private int modifierFury;

        protected override void OnAttach(Context context)
        {
            Player3Skill1 targetSkill = _target.GetSkill(skillName.name) as Player3Skill1;

            if (targetSkill == null)
                return;

            targetSkill.ChangeFury(modifierFury);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
