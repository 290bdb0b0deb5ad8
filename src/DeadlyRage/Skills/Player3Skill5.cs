/*
 * Casts a fury-costing blast as a three-phase state machine stepped by OnUpdate. Phase 1 starts
 * the animation, hands interrupt and turn timing to their processes and deducts _costFury. Phase 2
 * launches one projectile when its spawn time is reached, and phase 3 waits until _duration.
 * IsCastConditionTrue gates casting on having at least _costFury fury, the same amount taken in
 * phase 1. The projectile carries direct damage, a push and _debuff, and targets an enemy group.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[CreateAssetMenu(fileName = "Player3Blast", menuName = "Data/Skill/Player3Blast")]
	public class Player3Skill5 : Skill
	{
		#region Config

		/// <summary>
		/// Read by IsCastConditionTrue, GetCostFury and the phase 1 deduction alike.
		/// </summary>
		[FormerlySerializedAs("costFury"), SerializeField]
		private int _costFury;
		
		[FormerlySerializedAs("duration"), SerializeField]
		private float _duration;
        
		[FormerlySerializedAs("interruptTime"), SerializeField]
		private float _interruptTime;
        
		[FormerlySerializedAs("canTurnTime"), SerializeField, RangeValue]
		private Vector2 _canTurnTime;

		[FormerlySerializedAs("animationName"), SerializeField]
		private string _animationName;
        
		[FormerlySerializedAs("projectileSpawnTime"), SerializeField]
		private float _projectileSpawnTime;
        
		[FormerlySerializedAs("projectileSpawnPosition"), SerializeField]
		private float _projectileSpawnPosition;
        
		[FormerlySerializedAs("projectileWidth"), SerializeField]
		private float _projectileWidth;
        
		[FormerlySerializedAs("projectileAnimationObject"), SerializeField]
		private AnimationObject _projectileAnimationObject;
        
		[FormerlySerializedAs("projectileMoveDistance"), SerializeField]
		private float _projectileMoveDistance;
        
		[FormerlySerializedAs("projectileDuration"), SerializeField]
		private float _projectileDuration;
        
		/// <summary>
		/// Divisor of the projectile speed: a move distance of 8 over a time of 2 gives 4, signed
		/// by facing.
		/// </summary>
		[FormerlySerializedAs("projectileExplosionTime"), SerializeField]
		private float _projectileExplosionTime;
        
		[FormerlySerializedAs("damagePct"), SerializeField]
		private float _damagePct;
        
		[FormerlySerializedAs("debuff"), SerializeField]
		private Effect _debuff;
        
		[FormerlySerializedAs("debuffDuration"), SerializeField]
		private float _debuffDuration;
        
		[FormerlySerializedAs("pushDistance"), SerializeField]
		private float _pushDistance;
        
		[FormerlySerializedAs("pushDuration"), SerializeField]
		private float _pushDuration;

		#endregion ///Config
        
		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				case 1:

					IsInterruptible = false;
					AddProcess(new CanInterruptProcess(this, _interruptTime));
					AddProcess(new CanTurnProcess(this, _canTurnTime));
					
					_source.View.SetAnimation(_animationName, false);
					// Fury is taken once, in the step that starts the animation, not when the
					// projectile spawns.
					_source.ChangeFury(-_costFury);
					
					_phase++;
					break;
                
				case 2:

					if (_totalTime >= _projectileSpawnTime)
					{
						// Placed _projectileSpawnPosition ahead of the source along its facing, at
						// the source's height.
						var effectContainer = EffectContainer.Create("ArrowEffect", new Vector2(_source.Position.x + _projectileSpawnPosition * _source.Direction.GetInt(), _source.Position.y));

						// Damage is fixed when the projectile spawns, so later ChangeDamagePct
						// calls affect only later casts.
						int damage = _source.Damage.GetPercentInt(_damagePct);
						
						// Damage, push and debuff are set as hit values here, and explosionOnHit
						// is not set.
						var arrowEffect = ArrowEffect.Create(_projectileDuration, new ArrowEffectInitData
						{
							width =	_projectileWidth,
							speed = _projectileMoveDistance / _projectileExplosionTime * _source.Direction.GetInt(),
							damage = damage,
							pushDuration = _pushDuration,
							pushDistance = _pushDistance,
							explosionTime = _projectileExplosionTime,
							animationObject = _projectileAnimationObject,
							attachEffect = _debuff,
							attachEffectDuration = _debuffDuration,
							explosionTargetType = ArrowTargetType.EnemyGroup
						});
						effectContainer.AttachEffect(arrowEffect, ActionInfo);
						
						_phase++;
					}
                    
					break;
                
				case 3:
                    
					if (_totalTime >= _duration)
					{
						// -1 matches no case, ending this cast's updates.
						_phase = -1;
					}
                    
					break;
			}
		}

		public void ChangeDamagePct(float value)
		{
			_damagePct += value;
		}
        
		public void ChangeProjectileMoveDistance(float value)
		{
			_projectileMoveDistance += value;
		}
        
		public void ChangePushDistance(float value)
		{
			_pushDistance += value;
		}

		/// <summary>
		/// True when current fury covers _costFury; e.g. 30 fury against a cost of 30 passes.
		/// </summary>
		public override bool IsCastConditionTrue()
		{
			return _source.Fury >= _costFury;
		}
        
		public override int GetCostFury()
		{
			return _costFury;
		}
	}
}
