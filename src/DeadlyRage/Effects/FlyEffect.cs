/*
 * Puts its target into a flying state while attached. Attach can make the target immortal and hide
 * it, and it maps the view's "move" and "stand" animation names to the configured clips. Detach
 * reverses each step under the same flags.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "FlyEffect", menuName = "Data/Effect/FlyEffect")]
    public class FlyEffect : Effect
    {
        [SerializeField] private string moveAnimation;
        [SerializeField] private string standAnimation;
        /// <summary>
        /// When false, the target is hidden on attach and shown again on detach; when true,
        /// visibility is left untouched.
        /// </summary>
        [SerializeField] private bool visible = false;
        [SerializeField] private bool immortal = true;

        protected override void OnAttach(Context context)
        {
            if (immortal)
            {
                _target.SetImmortal(true);
            }
            
            if (!visible)
            {
                _target.Visible = false;
            }

            _target.View.AddAnimationName("move", moveAnimation);
            _target.View.AddAnimationName("stand", standAnimation);
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            if (immortal)
            {
                _target.SetImmortal(false);
            }
            
            if (!visible)
            {
                _target.Visible = true;
            }

            _target.View.RemoveAnimationName("move", moveAnimation);
            _target.View.RemoveAnimationName("stand", standAnimation);
        }
    }
}
