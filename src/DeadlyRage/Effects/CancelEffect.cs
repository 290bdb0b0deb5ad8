/*
 * An effect with no behaviour of its own: its attach, update and detach hooks are all empty, so
 * attaching it runs only the shared Effect logic.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "CancelEffect", menuName = "Data/Effect/CancelEffect")]
    public class CancelEffect : Effect
    {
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

        #endregion
    }
}
