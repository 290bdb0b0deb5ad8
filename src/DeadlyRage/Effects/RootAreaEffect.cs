/*
 * Roots enemies in an area for a time window, built in code by Create. When the inherited
 * _totalTime reaches actTime, it attaches a copy of buff to each enemy within range of the
 * container and tracks these copies. When the time reaches actTime plus actDuration, it dispels
 * them and plays the Down animation. Detach dispels any copies still tracked.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
	/// <summary>
	/// Эффект обездвиживания врагов в области
	/// </summary>
	public class RootAreaEffect : Effect
	{
		[SerializeField] private float actTime;
		[SerializeField] private float actDuration;
		[SerializeField] private float range;
		[SerializeField] private Effect buff;
		
		/// <summary>
		/// 0 means waiting to root, 1 means roots are held, and 2 means done.
		/// </summary>
		private int _phase;
		private ITargetsManager _targetsManager;
		private List<Effect> _attachedEffects;
		private float _actEndTime;

		public static RootAreaEffect Create(
			float time
			,float actTime, float actDuration, float range, Effect buff
			,AnimationObject animationObject)
		{
			RootAreaEffect effect = ScriptableObject.CreateInstance<RootAreaEffect>();
			effect.Name = "RootAreaEffect";
			effect.duration = time;
			effect.range = range;
			effect.animationObject = animationObject;

			effect.actTime = actTime;
			effect.actDuration = actDuration;
			effect.buff = buff;

			effect.cancelEffects = new [] {"DropEffect"};
			
			return effect;
		}

		protected override void OnAttach(Context context)
		{
			// Without a container there is no area: nothing is set up, and the update and detach
			// do nothing.
			if (_container == null)
			{
				return;
			}
			
			_targetsManager = context.Get<ITargetsManager>();
			_attachedEffects = new List<Effect>();

			// Example: actTime 0.5 and actDuration 2 root at 0.5 seconds and release at 2.5
			// seconds.
			_actEndTime = actTime + actDuration; 
		}

		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				case 0:
					if (_container != null && _totalTime >= actTime)
					{
						var targets = _targetsManager.GetEnemiesInZone(_container.X, range, _sourceInfo.groupId);

						var actionInfo = new ActionInfo
						{
							sourcePosition = _container.X,
							sourceId = _sourceInfo.sourceId,
							actionName = Name,
							groupId = _sourceInfo.groupId
						};
						
						foreach (var target in targets)
						{
                            // Each copy is made with Copy(-1), and this area ends it itself
                            // through Dispel in phase 1 or on detach.
                            var effect = buff.Copy(-1);
							target.AttachEffect(effect, actionInfo);
							_attachedEffects.Add(effect);
						}

						_phase = 1;
					}
					break;
				case 1:
					if (_totalTime >= _actEndTime)
					{
						foreach (var attachedEffect in _attachedEffects)
						{
							attachedEffect.Dispel();
						}
						// Clearing here keeps OnDetach from dispelling the same effects a second
						// time.
						_attachedEffects.Clear();
						animationObject.SetAnimation(AnimationObject.AnimationType.Down);
						_phase = 2;
					}
					break;
			}
		}

		protected override void OnDetach()
		{
			// Roots still held when the area ends early are released with it.
			if (_attachedEffects != null)
			{
				foreach (var attachedEffect in _attachedEffects)
				{
					attachedEffect.Dispel();
				}
			}
		}
	}
}
