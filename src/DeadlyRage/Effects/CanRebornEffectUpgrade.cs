/*
 * Pushes modifier values once into an already attached CanRebornEffect on the target, found by the
 * referenced asset's Name. Numeric modifiers are added, non-null buff and debuff effects replace
 * the current ones, and the animation is replaced only when the modifier string is non-empty.
 * Nothing is undone on detach and updates do nothing, so the changes outlast this effect.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "CanRebornEffectUpgrade", menuName = "Data/Effect/EffectUpgrade/CanRebornEffectUpgrade")]
    public class CanRebornEffectUpgrade : Effect
    {
        [SerializeField, AssetsOnly, Required] private CanRebornEffect effectName;
        [SerializeField] private float modifierRebornHpPct;
        [SerializeField] private float modifierRebornFuryPct;
        [SerializeField] private Effect modifierRebornBuff;
        [SerializeField] private float modifierRebornBuffDuration;
        [SerializeField] private float modifierRebornDamagePct;
        [SerializeField] private Effect modifierRebornDebuff;
        [SerializeField] private float modifierRebornDebuffDuration;
        [SerializeField, RangeValue]
        private Vector2 modifierRebornDebuffPower;
        [SerializeField] private string modifierAdditionalAnimation;

        protected override void OnAttach(Context context)
        {
            // Without a matching CanRebornEffect already on the target the upgrade does nothing,
            // so it must be attached after that effect.
            if (!(_target.GetEffect(effectName.Name) is CanRebornEffect effect))
            {
                return;
            }

            effect.ChangeRebornHpPct(modifierRebornHpPct);
            effect.ChangeRebornFuryPct(modifierRebornFuryPct);
            // A null modifier keeps the existing buff rather than clearing it.
            if (modifierRebornBuff != null)
            {
                effect.ChangeRebornBuff(modifierRebornBuff);
            }
            effect.ChangeRebornBuffDuration(modifierRebornBuffDuration);
            effect.ChangeRebornDamagePct(modifierRebornDamagePct);
            if (modifierRebornDebuff != null)
            {
                effect.ChangeRebornDebuff(modifierRebornDebuff);
            }
            effect.ChangeRebornDebuffDuration(modifierRebornDebuffDuration);
            effect.ChangeRebornDebuffPower(modifierRebornDebuffPower);
            effect.SetAdditionalAnimation(modifierAdditionalAnimation);
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
        }
    }
}
