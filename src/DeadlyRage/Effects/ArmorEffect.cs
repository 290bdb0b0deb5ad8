/*
 * Computes, per hit, how much of the incoming damage this effect accounts for, limited by an HP
 * threshold and a total pool. The three lifecycle hooks do nothing, and all work happens in
 * GetArmor.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "ArmorEffect", menuName = "Data/Effect/ArmorEffect")]
    public class ArmorEffect : Effect
    {
        #region Fields

        [SerializeField]
        private int afterHpValue;
        
        [SerializeField]
        private int value = -1;

        #endregion
        
        #region Methods

        protected override void OnAttach(Context context)
        {
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
        }

        public override int GetArmor(int damage, ActionInfo action)
        {
            int retDamage = 0;

            // With Hp 100, afterHpValue 30 and damage 90, the hit would leave 10, so 20 is
            // returned; damage 50 gives 0.
            if (afterHpValue != 0 && _target.Hp > afterHpValue)
            {
                retDamage = Mathf.Max(afterHpValue - (_target.Hp - damage), 0);
            }
            else
            {
                retDamage = damage;
            }
            
            // -1 means no pool; otherwise the pool caps the result and shrinks by it.
            if (value != -1)
            {
                retDamage = Mathf.Min(value, retDamage);
                value -= retDamage;
            }

            return retDamage;
        }

        #endregion
    }
}
