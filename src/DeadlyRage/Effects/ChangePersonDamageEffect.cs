/*
 * Adds a configured amount to the target's damage once on attach; detach and update do nothing, so
 * the change stays after the effect ends.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "ChangePersonDamageEffect", menuName = "Data/Effect/ChangePersonDamageEffect")]
    public class ChangePersonDamageEffect : Effect
    {
        [SerializeField] private float damage;

        protected override void OnAttach(Context context)
        {
            _target.ChangeDamage(damage);
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
        }
    }
}
