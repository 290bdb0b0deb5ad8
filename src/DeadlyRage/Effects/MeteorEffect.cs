/*
 * Meteor strike over an area, built in code by Create. On the first update it plays the sound with
 * its delay. Once the inherited _totalTime reaches damageTime, it damages, a single time, every
 * enemy that GetEnemiesInZone returns for the source's group within range of the container's X.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
	/// <summary>
	/// Эффект падения метеорита с уроном по области
	/// </summary>
	public class MeteorEffect : Effect
	{
		private float _range;
		private float _damageTime;
		private int _damage;
		/// <summary>
		/// 0 means the sound is not yet played, 1 means waiting for the damage time, and 2 means
		/// done; no case handles 2.
		/// </summary>
		private int _phase;
		private ITargetsManager _targetsManager;
        private AudioClip _sound;
        private float _soundDelay;

        public static MeteorEffect Create(
			float time
			,AnimationObject animationObject
			,float damageTime,int damage,float range
			,AudioClip sound,float soundDelay)
		{
			MeteorEffect effect = ScriptableObject.CreateInstance<MeteorEffect>();
			effect.Name = "MeteorEffect";
			effect.duration = time;
			effect.animationObject = animationObject;
			
			effect._damageTime = damageTime;
			effect._damage = damage;
			effect._range = range;
			
			effect._sound = sound;
			effect._soundDelay = soundDelay;

			effect.cancelEffects = new [] {"DropEffect"};
			
			return effect;
		}

		protected override void OnAttach(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();
			
			// The skeleton is flipped when the source position is greater than or equal to the
			// container's X; for example, a source at 5 and a meteor at 3 flips it.
			animationObject.SkeletonAnimation.Skeleton.FlipX = _sourceInfo.sourcePosition >= _container.X;
		}

		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				// Проигрываем звук
				case 0:
					_container.PlaySound(_sound,_soundDelay);
					_phase = 1;
					break;
				
				// Урон по области
				case 1:
					if (_totalTime >= _damageTime)
					{
						var targets = _targetsManager.GetEnemiesInZone(_container.X, _range, _sourceInfo.groupId);
                        var actionInfo = new ActionInfo
						{
							sourcePosition = _container.X,
							sourceId = _sourceInfo.sourceId,
							actionName = Name,
							groupId = _sourceInfo.groupId
						};
						
						foreach (var target in targets)
						{
							// Every hit shares the same actionInfo, which places the source at the
							// impact point rather than at the caster.
							target.ApplyDamage(_damage, actionInfo);
						}

						_phase = 2;
					}
					break;
			}
		}

		protected override void OnDetach()
		{

		}
	}
}
