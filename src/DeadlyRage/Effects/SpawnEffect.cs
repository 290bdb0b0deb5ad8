/*
 * Puts a person into a spawn state for a set time. On attach it hides them, makes them immortal,
 * stops casting, moving and AI, and starts the non-looping "spawn" state animation; on detach it
 * turns all of these back. While active, each update removes the velocity it added last time and
 * adds a new value from the optional speed curve, so the effect's own velocity never stacks.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    public class SpawnEffect : Effect, IStateEffect
    {
        private AnimationCurve _speed;

        /// <summary>
        /// Velocity added on the previous update. It is subtracted before the next value is added,
        /// and once more on detach, so the target's effect velocity ends where it started.
        /// </summary>
        private float _oldSpeedValue;

        public string StateAnimation => "spawn";
        public bool StateAnimationLoop => false;
        public EffectPersonState State => EffectPersonState.Spawn;
        /// <summary>
        /// Without a speed curve the person adds no velocity while spawning.
        /// </summary>
        public static SpawnEffect Create(float time, AnimationCurve speed = null)
        {
            SpawnEffect instance = CreateInstance<SpawnEffect>();
            instance.Name = nameof(SpawnEffect);
            instance.duration = time;
            instance.attachOnImmortal = true;
            instance._speed = speed;
            instance.detachEffectWithSameName = true;
            return instance;
        }
        
        protected override void OnAttach(Context context)
        {
            _target.StartEffectState(this);
            _target.CanCast = false;
            _target.CanMove = false;
            _target.Visible = false;
            _target.SetImmortal(true);
            _target.AI.Active = false;
        }
        
        protected override void OnUpdate(float deltaTime)
        {
            _target.ChangeEffectVelocity(-_oldSpeedValue);
            
            // The curve is sampled at the effect's elapsed time and multiplied by the int form of
            // the target's direction. For example, a curve value of 3 with direction -1 adds -3.
            float newSpeedValue = _speed != null ? _speed.Evaluate(_totalTime) * _target.Direction.GetInt() : 0f;
            
            _target.ChangeEffectVelocity(newSpeedValue);
            
            _oldSpeedValue = newSpeedValue;
        }

        protected override void OnDetach()
        {
            _target.EndEffectState(this);
            _target.CanMove = true;
            _target.CanCast = true;
            _target.SetImmortal(false);
            _target.Visible = true;
            _target.ChangeEffectVelocity(-_oldSpeedValue);
            _target.AI.Active = true;
        }
    }
}
