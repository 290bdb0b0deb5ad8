/*
 * On attach, this upgrade finds the target's Player2Skill2 by the referenced asset's name and
 * forwards damage, fury and vampirism modifiers to it.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// Created from the menu as Player2PullUpgrade rather than under the class name.
    /// </summary>
    [CreateAssetMenu(fileName = "Player2PullUpgrade", menuName = "Data/Effect/SkillUpgrade/Player2PullUpgrade")]
    public class Player2Skill2Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player2Skill2 skillName;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private float modifierVampirismPct;

        [SerializeField]
        private int modifierFury;

        protected override void OnAttach(Context context)
        {
            Player2Skill2 targetSkill = _target.GetSkill(skillName.name) as Player2Skill2;

            // Leaves the skill untouched when the name resolves to nothing or to a different skill
            // type.
            if (targetSkill == null)
                return;

            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeFury(modifierFury);
            targetSkill.ChangeVampirismPct(modifierVampirismPct);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
