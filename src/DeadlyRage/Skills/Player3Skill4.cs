/*
 * Drives a ranged combo attack as a three-phase state machine stepped by OnUpdate. Phase 1 starts
 * the animation and the timing processes and may walk toward an enemy. Phase 2 launches an
 * exploding projectile once its spawn time is reached, and phase 3 waits out the full duration.
 * _currentIndex carries over between casts: OnCastSkill flags a recast of this same skill, and
 * OnInterrupt uses that flag to either advance the combo step or reset it to 1. When the step
 * equals _comboSize, the projectile uses the combo visuals, multiplied damage and the combo
 * debuff.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[CreateAssetMenu(fileName = "Player3BasicAttack", menuName = "Data/Skill/Player3BasicAttack")]
	public class Player3Skill4 : Skill
	{
		#region Config

		[FormerlySerializedAs("duration"), SerializeField]
		private float _duration;
        
		[FormerlySerializedAs("interruptTime"), SerializeField]
		private float _interruptTime;
        
		/// <summary>
		/// Min and max of the turning window, handed whole to CanTurnProcess in phase 1.
		/// </summary>
		[FormerlySerializedAs("canTurnTime"), SerializeField, RangeValue]
		private Vector2 _canTurnTime;

		[FormerlySerializedAs("moveRange"), SerializeField]
		private float _moveRange;

		[FormerlySerializedAs("stopRange"), SerializeField]
		private float _stopRange;
        
		/// <summary>
		/// Indexed by _currentIndex - 1, so this array and _animationMoveNames both need at least
		/// _comboSize entries; the move variant plays when the source first has to close distance.
		/// </summary>
		[FormerlySerializedAs("animationNames"), SerializeField]
		private string[] _animationNames;
        
		[FormerlySerializedAs("animationMoveNames"), SerializeField]
		private string[] _animationMoveNames;
        
		[FormerlySerializedAs("projectileSpawnTime"), SerializeField]
		private float _projectileSpawnTime;
        
		/// <summary>
		/// Horizontal offset from the source where the projectile appears, mirrored by the facing
		/// sign.
		/// </summary>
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
		/// Also the divisor of the projectile speed, so the projectile covers
		/// _projectileMoveDistance in this time.
		/// </summary>
		[FormerlySerializedAs("projectileExplosionTime"), SerializeField]
		private float _projectileExplosionTime;
        
		[FormerlySerializedAs("damagePct"), SerializeField]
		private float _damagePct;

		[FormerlySerializedAs("comboSize"), SerializeField]
		private int _comboSize;

		[FormerlySerializedAs("comboDamagePctMultiplier"), SerializeField]
		private float _comboDamagePctMultiplier = 1;

		[FormerlySerializedAs("comboProjectileAnimationObject"), SerializeField]
		private AnimationObject _comboProjectileAnimationObject;
        
		[FormerlySerializedAs("comboDebuff"), SerializeField]
		private Effect _comboDebuff;
        
		[FormerlySerializedAs("comboDebuffDuration"), SerializeField]
		private float _comboDebuffDuration;
        
		/// <summary>
		/// Min and max of the combo debuff power, passed unchanged into the projectile's init data.
		/// </summary>
		[FormerlySerializedAs("comboDebuffPower"), SerializeField, RangeValue, MinValue(0)]
		private Vector2 _comboDebuffPower;
        
		#endregion ///Config

		#region Logic
		
		/// <summary>
		/// Set by OnCastSkill when this skill is cast again, and consumed by OnInterrupt to tell a
		/// combo continuation apart from any other interrupt.
		/// </summary>
		private bool _interruptedBySelf;
		/// <summary>
		/// One-based combo step, cycling from 1 to _comboSize.
		/// </summary>
		private int _currentIndex;
		
		private ITargetsManager _targetsManager;
		/// <summary>
		/// Decided in phase 1 and read in phase 2, so both phases of one cast agree on combo or
		/// normal.
		/// </summary>
		private bool _comboAttack;
        
		#endregion ///Logic

		protected override void OnInit(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();

			_currentIndex = 1;
		}
		
		public override void OnCastSkill(Skill skill)
		{
			if (skill == this)
			{
				_interruptedBySelf = true;
			}
		}
        
		protected override void OnUpdate(float deltaTime)
		{
			switch (_phase)
			{
				case 1:
					
					// Phase 1 runs once per cast: it turns interruption off and hands interrupt
					// and turn timing to their processes.
					IsInterruptible = false;
					AddProcess(new CanInterruptProcess(this, _interruptTime));
					AddProcess(new CanTurnProcess(this, _canTurnTime));
					
					// With _comboSize 3 the steps go 1, 2, 3, and only step 3 is the combo attack.
					_comboAttack = _currentIndex == _comboSize;
					
					// Moves only if movement is not banned and the target is beyond _stopRange;
					// the move process also receives _projectileSpawnTime.
					if (!_source.BanMove && MoveToEnemyProcess.IsNeedToMove(_targetsManager, _source, _stopRange))
					{                        
						_source.View.SetAnimation(_animationMoveNames[_currentIndex - 1], false);
						AddProcess(new MoveToEnemyProcess(this, _stopRange, _moveRange, _projectileSpawnTime, _targetsManager, false));
					}
					else
					{
						_source.View.SetAnimation(_animationNames[_currentIndex - 1], false);
					}
					
					_phase++;
					break;

				case 2:

					if (_totalTime >= _projectileSpawnTime)
					{
						// Speed is distance over explosion time with the facing sign, e.g. a move
						// distance of 6 and an explosion time of 2 give a speed of 3; the
						// explosion radius reuses the width.
						var initData = new ArrowEffectInitData
						{
							width = _projectileWidth,
							speed = _projectileMoveDistance / _projectileExplosionTime * _source.Direction.GetInt(),
							explosionOnHit = true,
							explosionTime = _projectileExplosionTime,
							explosionRange = _projectileWidth,
							explosionTargetType = ArrowTargetType.Enemy
						};
						
						// Combo example: _damagePct 80 with a multiplier of 1.5 passes 120 to
						// GetPercentInt; the normal branch leaves the debuff fields unset.
						if (_comboAttack)
						{
							initData.animationObject = _comboProjectileAnimationObject;
							initData.explosionDamage = _source.Damage.GetPercentInt(_damagePct * _comboDamagePctMultiplier);
							initData.explosionAttachEffect = _comboDebuff;
							initData.explosionAttachEffectDuration = _comboDebuffDuration;
							initData.explosionAttachEffectPower = _comboDebuffPower;
						}
						else
						{
							initData.animationObject = _projectileAnimationObject;
							initData.explosionDamage = _source.Damage.GetPercentInt(_damagePct);
						}
						
						// The container sits _projectileSpawnPosition ahead of the source along
						// its facing, at the source's height.
						var effectContainer = EffectContainer.Create("ArrowEffect", new Vector2(_source.Position.x + _projectileSpawnPosition * _source.Direction.GetInt(), _source.Position.y));
						var arrowEffect = ArrowEffect.Create(_projectileDuration, initData);
						effectContainer.AttachEffect(arrowEffect, ActionInfo);
						
						// Advancing here limits each cast to a single projectile launch.
						_phase++;
					}
					
					break;
                
				case 3:
                    
					if (_totalTime >= _duration)
					{
						// -1 matches no case, so OnUpdate does nothing further for this cast.
						_phase = -1;
					}
                    
					break;
			}
		}
		
		protected override void OnInterrupt()
		{
			if (_interruptedBySelf)
			{
				// A recast moves to the next step, wrapping from _comboSize back to 1; any other
				// interrupt restarts the combo at step 1.
				_currentIndex = _currentIndex == _comboSize ? 1 : _currentIndex + 1;
				
				_interruptedBySelf = false;
			}
			else
			{
				_currentIndex = 1;
			}
		}
		
		/// <summary>
		/// Each Change method adds its argument to the current value, so repeated calls stack.
		/// </summary>
		public void ChangeProjectileSpawnTime(float value)
		{
			_projectileSpawnTime += value;
		}
        
		public void ChangeProjectileMoveDistance(float value)
		{
			_projectileMoveDistance += value;
		}
        
		public void ChangeStopRange(float value)
		{
			_stopRange += value;
		}

		public void ChangeDamagePct(float value)
		{
			_damagePct += value;
		}

		public void SetComboProjectileAnimationObject(AnimationObject value)
		{
			if (value == null)
			{
				return;
			}
            
			_comboProjectileAnimationObject = value;
		}
        
		public void ChangeComboDamagePctMultiplier(float value)
		{
			_comboDamagePctMultiplier += value;
		}

		/// <summary>
		/// Replaces the debuff outright rather than adding to it.
		/// </summary>
		public void ChangeComboDebuff(Effect value)
		{
			_comboDebuff = value;
		}
        
		public void ChangeComboDebuffDuration(float value)
		{
			_comboDebuffDuration += value;
		}
        
		public void ChangeComboDebuffPower(Vector2 value)
		{
			_comboDebuffPower += value;
		}
	}
}
