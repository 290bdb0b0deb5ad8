/*
 * Pushes the target by adding speed to its effect velocity on attach and subtracting it on detach.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
	/// <summary>
	/// Эффект перемещения юнита
	/// </summary>
	public class MoveEffect : Effect
	{
        [SerializeField] private float speed;
        public float Speed => speed;
        
		public static MoveEffect Create(float time, float speed)
		{
			MoveEffect effect = ScriptableObject.CreateInstance<MoveEffect>();
			effect.Name = "MoveEffect";
			effect.duration = time;
            effect.speed = speed;
			effect.attachOnImmortal = true;
			return effect;
		}

        /// <summary>
        /// Adds value to both the stored speed and the live velocity, so detach still removes the
        /// exact total. Example: speed 2 followed by ChangeSpeed(1) adds 3 in all, and detach
        /// subtracts 3.
        /// </summary>
        public void ChangeSpeed(float value)
        {
            speed += value;
            _target.ChangeEffectVelocity(value);
        }

		protected override void OnAttach(Context context)
		{
			_target.ChangeEffectVelocity(speed);
		}

		protected override void OnUpdate(float deltaTime)
		{
			
		}

		protected override void OnDetach()
		{
			_target.ChangeEffectVelocity(-speed);
		}
	}
}
