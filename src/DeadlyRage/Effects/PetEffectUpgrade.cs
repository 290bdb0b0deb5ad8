/*
 * On attach, finds the target's PetEffect with the referenced asset's Name and adds each effect in
 * modifierEffects to it in list order. If there is no such effect nothing happens, and nothing is
 * removed on detach.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "PetEffectUpgrade", menuName = "Data/Effect/EffectUpgrade/PetEffectUpgrade")]
    public class PetEffectUpgrade : Effect
    {
        [SerializeField, AssetsOnly, Required] private PetEffect effectName;
        [SerializeField, AssetsOnly, InlineEditor(InlineEditorObjectFieldModes.Boxed, Expanded = true)] 
        private List<Effect> modifierEffects;

        protected override void OnAttach(Context context)
        {
            if (!(_target.GetEffect(effectName.Name) is PetEffect effect))
            {
                return;
            }

            for (var i = 0; i < modifierEffects.Count; i++)
            {
                effect.AddEffect(modifierEffects[i]);
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
        }
    }
}
