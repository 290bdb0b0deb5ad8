/*
 * Puts the target in a given AI state with a changed damage multiplier while attached, and can
 * also turn off control and shielding. OnAttach stores the applied delta so OnDetach can subtract
 * that amount. Detach sets ControlOn and CanShield back to true only for the flags that attach
 * cleared.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "BraveEffect", menuName = "Data/Effect/BraveEffect")]
    public class BraveEffect : Effect
    {
        #region Fields

        [SerializeField] private string aiStateName;
        /// <summary>
        /// When false, detach leaves the AI in aiStateName.
        /// </summary>
        [SerializeField] private bool changeAIStateBack;
        [SerializeField] private string changeAIStateBackName;
        [SerializeField] private bool offControll;
        [SerializeField] private bool offShild;
        [SerializeField] private float modifierDamageMultiplier;

        /// <summary>
        /// The delta actually added at attach.
        /// </summary>
        private float _addedDamageMultiplier;

        #endregion
        
        #region Methods

        protected override void OnAttach(Context context)
        {
            _target.AI.ChangeState(aiStateName);
            _addedDamageMultiplier = modifierDamageMultiplier;
            _target.ChangeDamageMultiplier(_addedDamageMultiplier);
            if (offControll)
            {
                _target.ControlOn = false;
            }

            if (offShild)
            {
                _target.CanShield = false;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            if (changeAIStateBack)
            {
                if (string.IsNullOrEmpty(changeAIStateBackName))
                {
                    // With no name given, detach asks for the state called "Previous".
                    _target.AI.ChangeState("Previous");
                }
                else
                {
                    _target.AI.ChangeState(changeAIStateBackName);
                }
            }

            // Removes the same delta that attach added, even if ChangeModifierDamageMultiplier was
            // called while attached.
            _target.ChangeDamageMultiplier(-_addedDamageMultiplier);
            if (offControll)
            {
                _target.ControlOn = true;
            }

            if (offShild)
            {
                _target.CanShield = true;
            }
        }

        /// <summary>
        /// Changes only the configured value; it takes effect on the next attach, not on a delta
        /// already applied.
        /// </summary>
        public void ChangeModifierDamageMultiplier(float value)
        {
            modifierDamageMultiplier += value;
        }
        
        #endregion
    }
}
