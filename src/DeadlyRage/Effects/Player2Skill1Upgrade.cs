/*
 * On attach, this upgrade finds the target's Player2Skill1 by the referenced asset's name and
 * forwards six inspector values to it in one pass. Every value is forwarded as configured,
 * including zeros and an empty animation string. The detach override restores nothing.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// The default asset name and the menu entry read Player2BasicAttackUpgrade, not the class
    /// name.
    /// </summary>
    [CreateAssetMenu(fileName = "Player2BasicAttackUpgrade", menuName = "Data/Effect/SkillUpgrade/Player2BasicAttackUpgrade")]
    public class Player2Skill1Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player2Skill1 skillName;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private float modifierMoveRange;

        [SerializeField]
        private int modifierAddFury;

        [SerializeField]
        private float modifierComboDamagePctMultiplier;

        [SerializeField]
        private float modifierComboAddFuryMultiplier;

        [SerializeField]
        private string modifierComboAdditionalAnimation;

        protected override void OnAttach(Context context)
        {
            // skillName must be assigned, because its .name is read without a check, and the
            // target must hold a Player2Skill1 under that name.
            Player2Skill1 targetSkill = _target.GetSkill(skillName.name) as Player2Skill1;

            if (targetSkill == null)
                return;

            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeMoveRange(modifierMoveRange);
            targetSkill.ChangeAddFury(modifierAddFury);
            targetSkill.ChangeComboDamagePctMultiplier(modifierComboDamagePctMultiplier);
            targetSkill.ChangeComboAddFuryMultiplier(modifierComboAddFuryMultiplier);
            targetSkill.SetComboAdditionalAnimation(modifierComboAdditionalAnimation);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
