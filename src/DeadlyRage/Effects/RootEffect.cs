/*
 * Holds the target in place: CanMove is false from attach to detach. When an animationObject is
 * set, its Down animation plays once, as soon as one second or less of the duration remains.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
	/// <summary>
	/// Эффект обездвиживания персонажа
	/// </summary>
	[CreateAssetMenu(fileName = "RootEffect", menuName = "Data/Effect/RootEffect")]
	public class RootEffect : Effect
	{
		private bool _down;
		
		public static RootEffect Create(float duration, AnimationObject animationObject)
		{
			RootEffect effect = ScriptableObject.CreateInstance<RootEffect>();
			effect.Name = "RootEffect";
			effect.duration = duration;
			effect.animationObject = animationObject;
			effect.detachEffectWithSameName = true;
            effect.cancelEffects = new [] {"DropEffect"};
            effect.detachEffects = new [] {"HitEffect", "DropEffect"};
			return effect;
		}

		protected override void OnAttach(Context context)
		{
			_target.CanMove = false;
		}

		protected override void OnUpdate(float deltaTime)
		{
			// Example: with duration 5, Down plays on the first update where _totalTime is at
			// least 4; _down stops it from repeating.
			if (animationObject != null && !_down && duration - _totalTime <= 1f)
			{
				animationObject.SetAnimation(AnimationObject.AnimationType.Down);
				_down = true;
			}
		}

		protected override void OnDetach()
		{
			_target.CanMove = true;
		}
	}
}
