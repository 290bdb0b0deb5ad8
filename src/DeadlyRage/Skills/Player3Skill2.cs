/*
 * Runs a fury-costing area skill in which the caster first moves toward a named ally and then
 * strikes at a set time. Phase 1 pays fury and sets immortality if _immortal is on. If the caster
 * may move and GetDistanceToward the ally is positive, it also attaches a move effect with a walk
 * animation. Phase 2 waits until the ally is within _stopRange, then dispels the move, turns
 * interruption off, starts the cast animation and records _startHealTime. Phase 3, after
 * _impactTime, heals or revives allies and then damages, pushes and debuffs enemies in
 * _impactRange. Phase 4 ends after _duration and lifts immortality. OnInterrupt undoes the move
 * and the immortality for a cast cut short.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "Player3Restoration", menuName = "Data/Skill/Player3Restoration")]
    public class Player3Skill2 : Skill
    {
        [FormerlySerializedAs("costFury"), FormerlySerializedAs("fury")] [SerializeField] private int _costFury;
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
		[FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
		[FormerlySerializedAs("impactTime")] [SerializeField] private float _impactTime;
		[FormerlySerializedAs("impactRange")] [SerializeField] private float _impactRange;
		/// <summary>
		/// Selects between a flat _heal and a percent of each ally's own max HP; the inspector
		/// shows only the field in use.
		/// </summary>
		[FormerlySerializedAs("useHealPct")] [SerializeField] private bool _useHealPct;
		[FormerlySerializedAs("heal")] [SerializeField] [HideIf("_useHealPct", true)] private int _heal;
		[FormerlySerializedAs("healPct")] [SerializeField] [ShowIf("_useHealPct", true)] private float _healPct;
		[FormerlySerializedAs("damagePct")] [SerializeField] private float _damagePct;
		/// <summary>
		/// x and y bound the random push distance, and an x above zero also turns pushing on.
		/// </summary>
		[FormerlySerializedAs("pushDistance")] [SerializeField] [RangeValue] private Vector2 _pushDistance;
		[FormerlySerializedAs("pushDuration")] [SerializeField] private float _pushDuration;
		[FormerlySerializedAs("debuff")] [SerializeField] private Effect _debuff;
		[FormerlySerializedAs("debuffDuration")] [SerializeField] private float _debuffDuration;
		[FormerlySerializedAs("immortal")] [SerializeField] private bool _immortal;

		[FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;
		[FormerlySerializedAs("moveAnimationNames")] [SerializeField] private string[] _moveAnimationNames;
		[FormerlySerializedAs("moveSpeed")] [SerializeField] private float _moveSpeed;
		[FormerlySerializedAs("stopRange")] [SerializeField] private float _stopRange;

		[FormerlySerializedAs("personName")] [SerializeField] private string _personName;
        
        private ITargetsManager _targetsManager;
        /// <summary>
        /// Set only while the approach move runs; phase 2 and OnInterrupt dispel it and clear it
        /// back to null.
        /// </summary>
        private Effect _moveEffect;
        /// <summary>
        /// Stores the _totalTime at which the cast animation started. Impact and end times count
        /// from here, so time spent moving does not shorten them.
        /// </summary>
        private float _startHealTime;

        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    // Unlike the later phases, the approach can be interrupted; interruption is
                    // turned off only when the cast animation starts.
                    IsInterruptible = true;
					
					var owner = _targetsManager.GetPerson(_personName);
					// A caster that can't move skips the approach, so no move effect is created
					// and phase 2 starts the cast on its first update.
					if (_source.BanMove == false)
					{
						float distance = _source.GetDistanceToward(owner.Position.x, true);
						if (distance > 0)
						{
							// The speed is signed by the caster's facing: with _moveSpeed 4 and
							// GetInt giving -1, the speed is -4. The effect is ended by Dispel in
							// phase 2 or in OnInterrupt.
							_moveEffect = MoveEffect.Create(-1f, _moveSpeed * _source.Direction.GetInt());
							_source.AttachEffect(_moveEffect, ActionInfo);
							// Two names play a one-shot start animation with a looping one queued
							// after it; any other length loops the first name. The array therefore
							// needs at least one entry.
							if (_moveAnimationNames.Length == 2)
							{
								_source.View.SetAnimation(_moveAnimationNames[0], false, 0);
								_source.View.AddAnimation(_moveAnimationNames[1], true, 0);
							}
							else
							{
								_source.View.SetAnimation(_moveAnimationNames[0], true, 0);
							}
						}
					}

					if (_immortal)
					{
						_source.SetImmortal(true);
					}
					
                    _source.ChangeFury(-_costFury);
                    _phase++;
                    break;

                case 2:
					if (_moveEffect != null)
					{
						// The ally is looked up again on each update, and the move ends once its
						// distance from the caster's x is within _stopRange.
						if (_targetsManager.GetPerson(_personName).GetDistance(_source.Position.x) <= _stopRange)
						{
							_moveEffect.Dispel();
							_moveEffect = null;
						}
					}


					// Reached on the same update the move ends, or on the first phase 2 update if
					// no move was started.
					if (_moveEffect == null)
					{
						IsInterruptible = false;
						AddProcess(new CanInterruptProcess(this, _interruptTime));
						_startHealTime = _totalTime;
						_source.View.SetAnimation(_animationName, false, 0);

						_phase++;
					}
                    break;

                case 3:
                    // Counted from _startHealTime, so with _impactTime 0.3 the impact comes 0.3
                    // after the cast animation began, however long the approach took.
                    if (_totalTime - _startHealTime >= _impactTime)
                    {
                        // Allies are chosen around the caster's own position, and an ally waiting
                        // to be revived is included so it can get the revive event.
                        var persons = _targetsManager.GetPersonsInZone(_source.Position.x, _impactRange, _source.GroupId, PersonSelectType.Ally, null, false);
                        foreach (IPerson person in persons)
                        {
                            // An ally waiting to be revived is not healed; instead a revive event
                            // is sent for that ally.
                            if (person.State == PersonState.Effect && person.StateEffect.State == EffectPersonState.CanRebornDead)
                            {
                                _eventManager.TriggerEvent(new PersonRebornEventData()
                                {
                                    personId = person.Id
                                });
                            }
                            else
                            {
                                // With _useHealPct false and _heal 50, every ally gets 50
                                // regardless of its max HP.
                                int healAmount = _useHealPct ? MathUtils.GetPercentInt(person.HpMax, _healPct) : _heal;
                                person.ApplyHeal(healAmount, ActionInfo);
                            }
                        }

						// Enemies are searched only when there is positive damage, a push or a
						// debuff to apply; a damage value of zero or less is not applied.
						int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
						if (damage > 0 || _pushDistance.x > 0 || _debuff != null)
						{
							persons = _targetsManager.GetPersonsInZone(_source.Position.x, _impactRange, _source.GroupId, PersonSelectType.Enemy, null, false);
                            foreach (IPerson person in persons)
                            {
								if (damage > 0)
								{
									person.ApplyDamage(damage, ActionInfo);
								}
								if (_pushDistance.x > 0)
								{
									// An enemy to the right of the caster gets +1 and is pushed
									// right; one to the left, or at exactly the same x, gets -1.
									int direction = _source.Position.x - person.Position.x < 0 ? 1 : -1;
									// Speed equals distance over time; for example a 3 unit roll
									// over 0.5 s gives a speed of 6 in the push direction.
									float pushSpeed = Random.Range(_pushDistance.x, _pushDistance.y) / _pushDuration * direction;
									var dropEffect = DropEffect.Create(_pushDuration, pushSpeed);
									person.AttachEffect(dropEffect, ActionInfo);
								}
								if (_debuff != null)
								{
									// The debuff copy is given only a duration, with no power
									// argument.
									person.AttachEffect(_debuff.Copy(_debuffDuration), ActionInfo);
								}
							}
						}


                        _eventManager.TriggerEvent(new PersonSkillHitEventData()
                        {
                            sourceId = _source.Id,
                            sourceGroupId = _source.GroupId,
                            skillName = name
                        });

                        ++_phase;
                    }
                    break;

                case 4:
                    // Also counted from _startHealTime, so an _impactTime of 0.3 and a _duration
                    // of 1.0 end the skill 0.7 after the impact.
                    if (_totalTime - _startHealTime >= _duration)
                    {
						if (_immortal)
						{
							_source.SetImmortal(false);
						}
                        _phase = -1;
                    }

                    break;
            }
        }

        #region Mutation

        /// <summary>
        /// The Change methods add deltas; the Set methods for animations ignore null or empty
        /// input, so the names already held are kept.
        /// </summary>
        public void ChangeHealPct(float value)
        {
            _healPct += value;
        }

        public void ChangeDamagePct(float value)
        {
            _damagePct += value;
        }
		
        /// <summary>
        /// Adds componentwise, shifting both ends of the random push range; an x pushed to zero or
        /// below turns pushing off.
        /// </summary>
        public void ChangePushDistance(Vector2 value)
        {
            _pushDistance += value;
        }

        public void ChangeDebuff(Effect value)
        {
            _debuff = value;
        }

        public void ChangeDebuffDuration(float value)
        {
            _debuffDuration += value;
        }

        public void SetAnimationName(string value)
        {
            if(string.IsNullOrEmpty(value))
            {
                return;
            }

            _animationName = value;
        }

        public void SetMoveAnimationNames(string[] animationNames)
        {
            if(ArrayUtils.IsNullOrEmpty(animationNames))
            {
                return;
            }

            _moveAnimationNames = animationNames;
        }

        public void ChangeMoveSpeed(float value)
        {
            _moveSpeed +=  value;
        }

        /// <summary>
        /// The end step and OnInterrupt both read the current flag when deciding whether to lift
        /// immortality.
        /// </summary>
        public void SetImmortal(bool immortal)
        {
	        _immortal = immortal;
        }

        #endregion

        public override bool IsCastConditionTrue()
        {
            // Beyond fury, _phase must be 0, so the skill can't be cast again while _phase holds
            // any other value.
            return (_source.Fury >= _costFury) && (_phase == 0);
        }

        public override int GetCostFury()
        {
            return _costFury;
        }

		protected override void OnInterrupt()
		{
			// Only phase 2 can have a running move effect; it is dispelled so it does not continue
			// past the interrupted cast.
			if (_phase == 2 && _moveEffect != null)
			{
				_moveEffect.Dispel();
				_moveEffect = null;
			}

			if (_immortal)
			{
				// Phases 2 to 4 are the ones reached after phase 1 may have set immortality, so
				// only those phases undo it.
				if (_phase == 2 || _phase == 3 || _phase == 4)
				{
					_source.SetImmortal(false);
				}
			}
		}
    }
}
