/*
 * Attaching resolves the target's PlayerSkill1 by the referenced asset's name and forwards damage,
 * fury, combo multipliers, combo vampirism, interrupt time, a combo animation name and the combo
 * debuff settings. Every field, the combo debuff reference included, is forwarded as configured
 * with no null check. The detach override reverts nothing.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using TorvaRio.Utilities;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// The menu entry and default asset name read PlayerBasicAttackUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerBasicAttackUpgrade", menuName = "Data/Effect/SkillUpgrade/PlayerBasicAttackUpgrade")]
    public class PlayerSkill1Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private PlayerSkill1 skillName;

        [SerializeField]
        private float modifierDamagePct;

        [SerializeField]
        private int modifierAddFury;

        [SerializeField]
        private float modifierComboDamagePctMultiplier;

        [SerializeField]
        private float modifierComboAddFuryMultiplier;

        [SerializeField]
        private float modifierComboVampirismPct;

        [SerializeField]
        private string modifierComboAdditionalAnimation;

        [SerializeField]
        private float modifierInterruptTime;

        [SerializeField]
        private Effect modifierComboDebuff;

        [SerializeField]
        private float modifierComboDebuffDuration;

        [SerializeField]
        [RangeValue]
        private Vector2 modifierComboDebuffPower;

        protected override void OnAttach(Context context)
        {
            // skillName must be assigned, because its .name is read directly and serves as the
            // lookup key.
            PlayerSkill1 targetSkill = _target.GetSkill(skillName.name) as PlayerSkill1;

            if (targetSkill == null)
                return;

            targetSkill.ChangeDamagePct(modifierDamagePct);
            targetSkill.ChangeAddFury(modifierAddFury);
            targetSkill.ChangeComboDamagePctMultiplier(modifierComboDamagePctMultiplier);
            targetSkill.ChangeComboVampirismPct(modifierComboVampirismPct);
            targetSkill.ChangeComboAddFuryMultiplier(modifierComboAddFuryMultiplier);
            targetSkill.ChangeInterruptTime(modifierInterruptTime);
            targetSkill.SetComboAdditionalAnimation(modifierComboAdditionalAnimation);
            // An empty combo debuff field is passed on as null rather than skipped.
            targetSkill.ChangeComboDebuff(modifierComboDebuff);
            targetSkill.ChangeComboDebuffDuration(modifierComboDebuffDuration);
            targetSkill.ChangeComboDebuffPower(modifierComboDebuffPower);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
