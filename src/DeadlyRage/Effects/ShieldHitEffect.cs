/*
 * Shield-block state built in code by Create, shaped like the hit stagger. Attach starts the
 * Shield person state with the fixed "shield" animation and forbids casting and moving; detach
 * ends the state and allows both again.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.Effects
{
	/// <summary>
	/// Эффект при получении урона щита
	/// </summary>
	public class ShieldHitEffect : Effect, IStateEffect
	{
        public string StateAnimation => "shield";
        public bool StateAnimationLoop => false;
        public EffectPersonState State => EffectPersonState.Shield;

        /// <summary>
        /// The factory sets attachOnImmortal and detachEffectWithSameName, flags read by the base
        /// Effect.
        /// </summary>
        public static ShieldHitEffect Create(float time)
		{
			ShieldHitEffect effect = ScriptableObject.CreateInstance<ShieldHitEffect>();
			effect.Name = "ShieldHitEffect";
			effect.duration = time;
            effect.attachOnImmortal = true;
			effect.detachEffectWithSameName = true;
			return effect;
		}

		protected override void OnAttach(Context context)
		{
			_target.StartEffectState(this);
			_target.CanCast = false;
			_target.CanMove = false;
		}

		protected override void OnUpdate(float deltaTime)
		{
		}

		protected override void OnDetach()
		{
            _target.EndEffectState(this);
            _target.CanMove = true;
			_target.CanCast = true;
        }
	}
}
