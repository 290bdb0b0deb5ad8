/*
 * Runs a melee combo attack as a three-phase state machine stepped by OnUpdate. Phase 1 plays the
 * step's sound and animation and may approach the enemy. Phase 2 strikes the enemy found ahead at
 * _damageTime, and phase 3 waits until _duration. _currentIndex carries the combo step between
 * casts: OnCastSkill marks a recast of this skill, and OnInterrupt then advances the step, or
 * otherwise resets it to 1. The last step is the combo attack, which adds a cry sound and an
 * optional extra animation, multiplies damage and fury gain, heals on a successful hit and can
 * attach a debuff.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
	[CreateAssetMenu(fileName = "PlayerBasicAttack", menuName = "Data/Skill/PlayerBasicAttack")]
	public class PlayerSkill1 : Skill
	{
		#region Config

		[FormerlySerializedAs("duration"), SerializeField]
		private float _duration;
        
		[FormerlySerializedAs("interruptTime"), SerializeField]
		private float _interruptTime;
        
		[FormerlySerializedAs("canTurnTime"), SerializeField, RangeValue]
		private Vector2 _canTurnTime;

		[FormerlySerializedAs("moveRange"), SerializeField]
		private float _moveRange;

		[FormerlySerializedAs("stopRange"), SerializeField]
		private float _stopRange;

		/// <summary>
		/// Indexed by _currentIndex - 1, like _animationMoveNames and _sounds, so each needs at
		/// least _comboSize entries.
		/// </summary>
		[FormerlySerializedAs("animationNames"), SerializeField]
		private string[] _animationNames;
        
		[FormerlySerializedAs("animationMoveNames"), SerializeField]
		private string[] _animationMoveNames;
		
		[FormerlySerializedAs("sounds"), SerializeField]
		private AudioClip[] _sounds;
		
		/// <summary>
		/// Stepped through by _cryIndex, one entry per combo attack, wrapping back to the first.
		/// </summary>
		[FormerlySerializedAs("crySounds"), SerializeField]
		private AudioClip[] _crySounds;
		
		[FormerlySerializedAs("damageTime"), SerializeField]
		private float _damageTime;

		[FormerlySerializedAs("range"), SerializeField]
		private float _range;

		[FormerlySerializedAs("damagePct"), SerializeField]
		private float _damagePct;

		[FormerlySerializedAs("addFury"), SerializeField]
		private int _addFury;
        
		[FormerlySerializedAs("comboSize"), SerializeField]
		private int _comboSize;

		[FormerlySerializedAs("comboDamagePctMultiplier"), SerializeField]
		private float _comboDamagePctMultiplier = 1;
		
		/// <summary>
		/// Multiplies _addFury on combo hits; the product is truncated to int, so 5 with 1.5 grants
		/// 7.
		/// </summary>
		[FormerlySerializedAs("comboAddFuryMultiplier"), SerializeField]
		private float _comboAddFuryMultiplier = 1;

		/// <summary>
		/// Played with the extra argument 5 on combo attacks and cleared with the same argument in
		/// OnInterrupt; an empty value means none is played.
		/// </summary>
		[FormerlySerializedAs("comboAdditionalAnimation"), SerializeField]
		private string _comboAdditionalAnimation;
        
		/// <summary>
		/// Percentage of the combo damage returned to the source as healing.
		/// </summary>
		[FormerlySerializedAs("comboVampirismPct"), SerializeField]
		private float _comboVampirismPct;
        
		[FormerlySerializedAs("comboDebuff"), SerializeField]
		private Effect _comboDebuff;
        
		[FormerlySerializedAs("comboDebuffDuration"), SerializeField]
		private float _comboDebuffDuration;
        
		[FormerlySerializedAs("comboDebuffPower"), SerializeField, RangeValue]
		private Vector2 _comboDebuffPower;
		
		#endregion ///Config

		#region Logic
		
		private bool _interruptedBySelf;
		
		private ITargetsManager _targetsManager;
		private bool _comboAttack;
		private int _currentIndex;
		/// <summary>
		/// One-based position in _crySounds, kept separately from the combo step.
		/// </summary>
		private int _cryIndex;

		#endregion ///Logic

		protected override void OnInit(Context context)
		{
			_targetsManager = context.Get<ITargetsManager>();

			_currentIndex = 1;
			_cryIndex = 1;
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

					IsInterruptible = false;
					AddProcess(new CanInterruptProcess(this, _interruptTime));
					AddProcess(new CanTurnProcess(this, _canTurnTime));

					_comboAttack = _currentIndex == _comboSize;
					
					// Each step's sound plays before the move decision, whether or not the source
					// moves.
					_source.PlaySound(_sounds[_currentIndex - 1]);

					if (!_source.BanMove && MoveToEnemyProcess.IsNeedToMove(_targetsManager, _source, _stopRange))
					{                        
						_source.View.SetAnimation(_animationMoveNames[_currentIndex - 1], false);
						// The move process receives _damageTime along with the ranges.
						AddProcess(new MoveToEnemyProcess(this, _stopRange, _moveRange, _damageTime, _targetsManager, false));
					}
					else
					{
						_source.View.SetAnimation(_animationNames[_currentIndex - 1], false);
					}
					
					if (_comboAttack)
					{
						_source.PlaySound(_crySounds[_cryIndex - 1], 0, true);
						// With three cry sounds the index runs 1, 2, 3, 1.
						_cryIndex = _cryIndex == _crySounds.Length ? 1 : _cryIndex + 1;
						
						if (!string.IsNullOrEmpty(_comboAdditionalAnimation))
						{
							_source.View.SetAnimation(_comboAdditionalAnimation, false, 5);
						}
					}

					_phase++;
					break;

				case 2:

					if (_totalTime >= _damageTime)
					{
						// Only one target is taken, from GetEnemyInDirection within _range ahead;
						// null means the swing misses, grants no fury and raises no event, but
						// phase 2 still advances.
						var enemy = _targetsManager.GetEnemyInDirection(_source.Position.x, _source.Direction, _range, _source.GroupId);
						if (enemy != null)
						{
							if (_comboAttack)
							{
								// On the combo path fury is added before damage, so it is granted
								// whether or not ApplyDamage returns true.
								_source.ChangeFury((int)(_addFury * _comboAddFuryMultiplier));
								
								int damage = _source.Damage.GetPercentInt(_damagePct * _comboDamagePctMultiplier);
								
								// Healing requires ApplyDamage to return true; e.g. damage 200
								// with _comboVampirismPct 10 heals 200.GetPercentInt(10).
								if (enemy.ApplyDamage(damage, ActionInfo))
								{
									// healAnimation is turned off for the heal, after the damage
									// call has already used ActionInfo.
									var actionInfo = ActionInfo;
									actionInfo.healAnimation = false;
									_source.ApplyHeal(damage.GetPercentInt(_comboVampirismPct), actionInfo);
								}
                            
								if (_comboDebuff != null)
								{
									// Debuff power is drawn anew from _comboDebuffPower.x to
									// _comboDebuffPower.y on each combo hit.
									var debuff = _comboDebuff.Copy(_comboDebuffDuration, UnityEngine.Random.Range(_comboDebuffPower.x, _comboDebuffPower.y));

									enemy.AttachEffect(debuff, ActionInfo);
								}
							}
							else
							{
								int damage = _source.Damage.GetPercentInt(_damagePct);
								
								// The normal path grants fury after the damage call and ignores
								// its result.
								enemy.ApplyDamage(damage, ActionInfo);
								_source.ChangeFury(_addFury);
							}

							// Raised once per cast that finds an enemy, on both the combo and
							// normal paths.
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

		public void ChangeAddFury(int value)
		{
			_addFury += value;
		}
        
		public void ChangeComboDamagePctMultiplier(float value)
		{
			_comboDamagePctMultiplier += value;
		}
		
		public void ChangeComboAddFuryMultiplier(float value)
		{
			_comboAddFuryMultiplier += value;
		}
        
		public void ChangeComboVampirismPct(float value)
		{
			_comboVampirismPct += value;
		}
        
		public void SetComboAdditionalAnimation(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
            
			_comboAdditionalAnimation = value;
		}
        
		/// <summary>
		/// Takes effect from the next cast, since _interruptTime is read only in phase 1.
		/// </summary>
		public void ChangeInterruptTime(float value)
		{
			_interruptTime += value;
		}
        
		/// <summary>
		/// A null value keeps the current debuff.
		/// </summary>
		public void ChangeComboDebuff(Effect value)
		{
			if (value == null)
			{
				return;
			}
            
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
        
		protected override void OnInterrupt()
		{
			if (_interruptedBySelf)
			{
				_currentIndex = _currentIndex == _comboSize ? 1 : _currentIndex + 1;
				
				_interruptedBySelf = false;
			}
			else
			{
				_currentIndex = 1;
			}
			
			// _comboAttack still reflects the cast being interrupted, so the extra animation is
			// cleared only if phase 1 could have started it.
			if (_comboAttack && !string.IsNullOrEmpty(_comboAdditionalAnimation))
			{
				_source.View.SetAnimation(null, false, 5);
			}
		}
	}
}
