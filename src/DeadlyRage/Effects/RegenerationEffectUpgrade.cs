/*
 * On attach, adds modifierFuryPeriod to the fury period of the target's matching
 * RegenerationEffect, if one is attached. Detach does nothing, so the change stays after this
 * effect ends.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "RegenerationEffectUpgrade", menuName = "Data/Effect/EffectUpgrade/RegenerationEffectUpgrade")]
    public class RegenerationEffectUpgrade : Effect
    {
        [SerializeField, AssetsOnly, Required] private RegenerationEffect effectName;
        [SerializeField] private float modifierFuryPeriod;

        protected override void OnAttach(Context context)
        {
            if (!(_target.GetEffect(effectName.Name) is RegenerationEffect effect))
            {
                return;
            }
            
            effect.ChangeFuryPeriod(modifierFuryPeriod);
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
        }
    }
}
