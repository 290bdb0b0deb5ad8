/*
 * Adds a flat damage bonus and a damage multiplier change on attach and subtracts the same amounts
 * on detach.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "DamageUpgrade", menuName = "Data/Effect/DamageUpgrade")]
    public class DamageUpgrade : Effect
    {
        [SerializeField] private int modifierDamage;
        [SerializeField] private float modifierDamageMultiplier;

        protected override void OnAttach(Context context)
        {
            _target.ChangeDamage(modifierDamage);
            _target.ChangeDamageMultiplier(modifierDamageMultiplier);
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// Negating the same fields restores the target's values only while the modifiers are
        /// unchanged between attach and detach.
        /// </summary>
        protected override void OnDetach()
        {
            _target.ChangeDamage(-modifierDamage);
            _target.ChangeDamageMultiplier(-modifierDamageMultiplier);
        }
    }
}
