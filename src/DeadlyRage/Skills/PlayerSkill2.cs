/*
 * Performs a fury-costing push as a three-phase state machine stepped by OnUpdate. Phase 1 deducts
 * _costFury, starts the animation and rolls a crit. Phase 2 damages and pushes every enemy in the
 * zone ahead at _damageTime, and phase 3 waits until _duration. The crit roll from phase 1 decides
 * both the extra animation and the damage multiplier used in phase 2. IsCastConditionTrue allows a
 * cast only when fury covers _costFury.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[CreateAssetMenu(fileName = "PlayerPush", menuName = "Data/Skill/PlayerPush")]
	public class PlayerSkill2 : Skill
	{
		#region Config

		[FormerlySerializedAs("duration"), SerializeField]
		private float _duration;
        
		[FormerlySerializedAs("interruptTime"), SerializeField]
		private float _interruptTime;
        
		[FormerlySerializedAs("canTurnTime"), SerializeField, RangeValue]
		private Vector2 _canTurnTime;

		[FormerlySerializedAs("damageTime"), SerializeField]
		private float _damageTime;

		[FormerlySerializedAs("range"), SerializeField]
		private float _range;
        
		[FormerlySerializedAs("damagePct"), SerializeField]
		private float _damagePct;
        
		/// <summary>
		/// Min and max push distance; each enemy gets its own draw from this range.
		/// </summary>
		[FormerlySerializedAs("pushDistance"), SerializeField, RangeValue]
		private Vector2 _pushDistance;
        
		[FormerlySerializedAs("pushDuration"), SerializeField]
		private float _pushDuration;
        
		/// <summary>
		/// Chance passed to MathUtils.CalcChance, once per cast.
		/// </summary>
		[FormerlySerializedAs("critChancePct"), SerializeField]
		private float _critChancePct;

		[FormerlySerializedAs("critDamagePctMultiplier"), SerializeField]
		private float _critDamagePctMultiplier = 1;
        
		[FormerlySerializedAs("additionalAnimation"), SerializeField]
		private string _additionalAnimation;
		
		[FormerlySerializedAs("animationName"), SerializeField]
		private string _animationName;
        
		[FormerlySerializedAs("costFury"), SerializeField]
		private int _costFury;
		
		#endregion ///Config

		#region Logic

		/// <summary>
		/// Crit result from phase 1, read in phase 2 so the damage matches the animation shown.
		/// </summary>
		private bool _critAttack;
		private ITargetsManager _targetsManager;

		#endregion ///Logic

		protected override void OnInit(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();
		}

		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				case 1:

					IsInterruptible = false;
					AddProcess(new CanInterruptProcess(this, _interruptTime));
					AddProcess(new CanTurnProcess(this, _canTurnTime));
					
					_source.ChangeFury(-_costFury);
					
					_source.View.SetAnimation(_animationName, false);
					
					// One roll per cast covers every enemy hit by that cast.
					_critAttack = MathUtils.CalcChance(_critChancePct);
					
					if (_critAttack && !string.IsNullOrEmpty(_additionalAnimation))
					{
						_source.View.SetAnimation(_additionalAnimation, false, 5);
					}

					_phase++;
					break;

				case 2:

					if (_totalTime >= _damageTime)
					{
						List<IPerson> enemies = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId);
						// Damage is computed once for all targets; e.g. _damagePct 50 with a crit
						// multiplier of 2 passes 100 to GetPercentInt.
						int damage = _source.Damage.GetPercentInt(_critAttack ? _damagePct * _critDamagePctMultiplier : _damagePct);

						foreach (IPerson enemy in enemies)
						{
							enemy.ApplyDamage(damage, ActionInfo);

							float pushDistance = UnityEngine.Random.Range(_pushDistance.x, _pushDistance.y);
							// The drawn distance is spread over _pushDuration with the facing
							// sign: a distance of 3 over 0.5 gives 6, so each enemy can be pushed
							// at a different speed.
							float pushSpeed = pushDistance / _pushDuration * _source.Direction.GetInt();
							enemy.AttachEffect(DropEffect.Create(_pushDuration, pushSpeed), ActionInfo);
						}

						// The hit event fires once per cast, and only if the zone held at least
						// one enemy; an empty list still advances the phase.
						if (enemies.Count != 0)
						{
							_eventManager.TriggerEvent(new PersonSkillHitEventData {sourceId = _source.Id, sourceGroupId = _source.GroupId, skillName = name});
						}

						_phase++;
					}
                    
					break;
                
				case 3:
                    
					if (_totalTime >= _duration)
					{
						_phase = -1;
					}
                    
					break;
			}
		}

		public void ChangeDamagePct(float value)
		{
			_damagePct += value;
		}
        
		public void ChangeRange(float value)
		{
			_range += value;
		}
        
		/// <summary>
		/// Shifts both ends so the width of the range stays the same: (2, 4) plus 1 becomes (3, 5).
		/// </summary>
		public void ChangePushDistance(float value)
		{
			_pushDistance.x += value;
			_pushDistance.y += value;
		}
        
		public void SetAnimationName(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			
			_animationName = value;
		}
        
		/// <summary>
		/// Changes both the cast check and the amount deducted, since both read _costFury.
		/// </summary>
		public void ChangeCostFury(int value)
		{
			_costFury += value;
		}
        
		public void ChangeCritChancePct(float value)
		{
			_critChancePct += value;
		}
        
		public void SetAdditionalAnimation(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			
			_additionalAnimation = value;
		}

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
