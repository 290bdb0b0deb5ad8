/*
 * On attach, this upgrade resolves the target's Player2Skill4 by the referenced asset's name and
 * forwards fury cost, spawned-person data, lifetime and damage multiplier modifiers to it.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// The menu entry and default asset name use Player2SummonUpgrade.
    /// </summary>
    [CreateAssetMenu(fileName = "Player2SummonUpgrade", menuName = "Data/Effect/SkillUpgrade/Player2SummonUpgrade")]
    public class Player2Skill4Upgrade : Effect
    {
        [SerializeField]
        [AssetsOnly]
        [Required]
        private Player2Skill4 skillName;

        [SerializeField]
        private int modifierCostFury;

        [SerializeField]
        private PersonData modifierSpawnPerson;

        [SerializeField]
        private float modifierSpawnPersonLifeTime;

        [SerializeField]
        private float modifierSpawnPersonDamageMultiplier;

        protected override void OnAttach(Context context)
        {
            Player2Skill4 targetSkill = _target.GetSkill(skillName.name) as Player2Skill4;

            if (targetSkill == null)
                return;

            targetSkill.ChangeCostFury(modifierCostFury);

            // The spawned PersonData is replaced only when one is assigned, so an empty field
            // keeps the skill's current one. The numeric modifiers below are forwarded regardless,
            // zeros included.
            if (modifierSpawnPerson != null)
                targetSkill.ChangeSpawnPerson(modifierSpawnPerson);

            targetSkill.ChangeSpawnPersonLifeTime(modifierSpawnPersonLifeTime);
            targetSkill.ChangeSpawnPersonDamageMultiplier(modifierSpawnPersonDamageMultiplier);
        }

        protected override void OnUpdate(float deltaTime) {}

        protected override void OnDetach() {}
    }
}
