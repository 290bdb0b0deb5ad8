/*
 * Grants immunity through IsImmortal. Full blocks every action, while FromGroup blocks only
 * actions whose groupId matches the configured groupId. Attach, update and detach do nothing.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "ImmortalEffect", menuName = "Data/Effect/ImmortalEffect")]
    public class ImmortalEffect : Effect
    {
        public enum ImmortalType
        {
            Full,
            FromGroup
        }

        [SerializeField] private ImmortalType immortalType;
        /// <summary>
        /// Shown in the inspector only when immortalType is FromGroup, and ignored in Full mode.
        /// </summary>
        [SerializeField, ShowIf(nameof(immortalType), ImmortalType.FromGroup, true)] private int groupId;
        
        protected override void OnAttach(Context context)
        {
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {

        }
        
        public override bool IsImmortal(ActionInfo actionInfo)
        {
            switch (immortalType)
            {
                case ImmortalType.Full:
                    return true;
                case ImmortalType.FromGroup:
                    return actionInfo.groupId == groupId;
                default:
                    // Reached only for an ImmortalType value outside the two declared members.
                    throw new System.Exception();
            }
        }
    }
}
