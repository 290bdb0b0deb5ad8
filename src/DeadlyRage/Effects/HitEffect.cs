/*
 * Hit-stagger state built in code by Create. On attach it starts the Hit person state and forbids
 * casting and moving; on detach it ends the state and allows both again.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.Effects
{
	/// <summary>
	/// Эффект при получении урона
	/// </summary>
	public class HitEffect : Effect, IStateEffect
	{
        /// <summary>
        /// Chosen on every read: Random.value above 0.5 yields "damage_1", otherwise "damage_2", so
        /// repeated reads may differ.
        /// </summary>
        public string StateAnimation => Random.value>0.5f ? "damage_1" : "damage_2";
        public bool StateAnimationLoop => false;
        public EffectPersonState State => EffectPersonState.Hit;

        public static HitEffect Create(float time)
		{
			HitEffect effect = ScriptableObject.CreateInstance<HitEffect>();
			effect.Name = "HitEffect";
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
