/*
 * Applies the HP multiplier and the flat bonus to the maximum, then heals by exactly the rise in
 * the maximum, so the missing HP stays the same.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "HpUpgrade", menuName = "Data/Effect/HpUpgrade")]
    public class HpUpgrade : Effect
    {
        [SerializeField] private int modifierHp;
        [SerializeField] private float modifierHpMultiplier;

        protected override void OnAttach(Context context)
        {
            int oldHpMax = _target.HpMax;
            _target.ChangeHpMultiplier(modifierHpMultiplier);
            _target.ChangeHpMax(modifierHp, false);
            // Example: HpMax 100 and HP 70; if the changes bring HpMax to 130, ChangeHp(30) raises
            // HP to 100.
            _target.ChangeHp(_target.HpMax - oldHpMax);
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
        }
    }
}
