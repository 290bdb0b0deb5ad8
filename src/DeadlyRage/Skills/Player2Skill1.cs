/*
 * Runs a combo basic attack as a phase state machine. The first update of a cast plays the current
 * step's sound and animation and may dash toward an enemy. A later update deals damage and grants
 * fury once _damageTime has passed, and the cast ends after _duration. The 1-based step counter
 * _currentIndex moves forward only when OnCastSkill reports this same skill and the following
 * OnInterrupt sees that flag. Any other interruption, or a cast that runs to _duration, returns
 * the combo to step 1. When the counter equals _comboSize the step is a finisher: it gets
 * multiplied damage and fury, a cry sound and an extra animation.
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
    [CreateAssetMenu(fileName = "Player2BasicAttack", menuName = "Data/Skill/Player2BasicAttack")]
    public class Player2Skill1 : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] [MinValue(0)]
        private float _duration;

        [FormerlySerializedAs("interruptTime")] [SerializeField] [MinValue(0)]
        private float _interruptTime;

        [FormerlySerializedAs("canTurnTime")] [SerializeField] [RangeValue]
        private Vector2 _canTurnTime;

        [FormerlySerializedAs("moveRange")] [SerializeField] [MinValue(0)]
        private float _moveRange;

        [FormerlySerializedAs("stopRange")] [SerializeField] [MinValue(0)]
        private float _stopRange;

        /// <summary>
        /// _animationNames, _animationMoveNames and _sounds are indexed by _currentIndex - 1, so
        /// each needs at least _comboSize entries.
        /// </summary>
        [FormerlySerializedAs("animationNames")] [SerializeField]
        private string[] _animationNames;

        [FormerlySerializedAs("animationMoveNames")] [SerializeField]
        private string[] _animationMoveNames;

        [FormerlySerializedAs("sounds")] [SerializeField]
        private AudioClip[] _sounds;

        /// <summary>
        /// Cry clips cycle on their own counter _cryIndex, which keeps its position across casts
        /// and combo resets.
        /// </summary>
        [FormerlySerializedAs("crySounds")] [SerializeField]
        private AudioClip[] _crySounds;

        [FormerlySerializedAs("damageTime")] [SerializeField] [MinValue(0)]
        private float _damageTime;

        [FormerlySerializedAs("range")] [SerializeField]
        private float _range;

        [FormerlySerializedAs("damagePct")] [SerializeField] [MinValue(0)]
        private float _damagePct;

        [FormerlySerializedAs("addFury")] [SerializeField] [MinValue(0)]
        private int _addFury;

        /// <summary>
        /// The step number that counts as the finisher; with 3 the steps run 1, 2, 3 and then wrap
        /// to 1.
        /// </summary>
        [FormerlySerializedAs("comboSize")] [SerializeField] [MinValue(0)]
        private int _comboSize;

        [FormerlySerializedAs("comboAdditionalAnimation")] [SerializeField]
        private string _comboAdditionalAnimation;

        /// <summary>
        /// Set by OnCastSkill and consumed by OnInterrupt, telling a re-cast of this skill apart
        /// from any other interruption.
        /// </summary>
        private bool _interruptedBySelf;
        private int _currentIndex;
        private int _cryIndex;
        private ITargetsManager _targetsManager;
        /// <summary>
        /// Decided once in phase 1 so the damage phase uses the same finisher choice as the sounds
        /// and animations.
        /// </summary>
        private bool _comboAttack;

        [FormerlySerializedAs("comboAddFuryMultiplier")] [SerializeField] [MinValue(0)]
        private float _comboAddFuryMultiplier = 1f;

        [FormerlySerializedAs("comboDamagePctMultiplier")] [SerializeField] [MinValue(0)]
        private float _comboDamagePctMultiplier = 1f;
        
        /// <summary>
        /// Both counters start at 1 because they serve as 1-based indexes into the configured
        /// arrays.
        /// </summary>
        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _currentIndex = 1;
            _cryIndex = 1;
        }

        /// <summary>
        /// Only a reference match with this asset sets the flag; casts of other skills leave it
        /// false, so their interruption resets the combo.
        /// </summary>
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
                // Phase 1 does all start-of-cast work in a single update: it blocks interruption,
                // starts the interrupt and turn timing processes, and picks this step's sound and
                // animation before advancing.
                case 1:
                    IsInterruptible = false;
                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    AddProcess(new CanTurnProcess(this, _canTurnTime));
                    _source.PlaySound(_sounds[_currentIndex - 1]);
                    
                    // Example: with _comboSize 3, only step 3 is a finisher.
                    _comboAttack = _currentIndex == _comboSize;
                    
                    // The dash variant is used only when _moveRange is non-zero, movement is not
                    // banned and MoveToEnemyProcess says a move is needed for _stopRange;
                    // otherwise the plain step animation plays.
                    if (_moveRange != 0f && !_source.BanMove && MoveToEnemyProcess.IsNeedToMove(_targetsManager, _source, _stopRange))
                    {
                        _source.View.SetAnimation(_animationMoveNames[_currentIndex - 1]);
                        AddProcess(new MoveToEnemyProcess(this, _stopRange, _moveRange, _damageTime, _targetsManager));
                    }
                    else
                    {
                        _source.View.SetAnimation(_animationNames[_currentIndex - 1]);
                    }
                    
                    if (_comboAttack)
                    {
                        if (!_crySounds.IsNullOrEmpty())
                        {
                            _source.PlaySound(_crySounds[_cryIndex - 1], priority: true);
                            // Wraps after the last clip: with 2 cry clips, successive finishers
                            // play clip 1, 2, 1, 2.
                            _cryIndex = _cryIndex == _crySounds.Length ? 1 : _cryIndex + 1;
                        }

                        if (!string.IsNullOrEmpty(_comboAdditionalAnimation))
                        {
                            // Played on animation track 5, alongside the step animation set above.
                            _source.View.SetAnimation(_comboAdditionalAnimation, track: 5);
                        }
                    }
                    
                    _phase++;
                    break;

                case 2:
                    // Waits until elapsed cast time reaches _damageTime, then hits once and
                    // advances, so later updates never repeat the hit.
                    if (_totalTime >= _damageTime)
                    {
                        List<IPerson> targets = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId);

                        if (targets.Count != 0)
                        {
                            if (_comboAttack)
                            {
                                // Finisher damage scales the percentage: _damagePct 100 with
                                // multiplier 1.5 requests 150 percent of the source's Damage.
                                int damage = _source.Damage.GetPercentInt(_damagePct * _comboDamagePctMultiplier);
                                foreach (IPerson target in targets)
                                {
                                    target.ApplyDamage(damage, ActionInfo);
                                    // Fury is granted per target hit, and the int cast truncates:
                                    // _addFury 5 times 1.5 is 7.5, giving 7 fury for each target.
                                    _source.ChangeFury((int) (_addFury * _comboAddFuryMultiplier));
                                }
                            }
                            else
                            {
                                int damage = _source.Damage.GetPercentInt(_damagePct);
                                foreach (IPerson target in targets)
                                {
                                    target.ApplyDamage(damage, ActionInfo);
                                    // Three targets hit means three times _addFury.
                                    _source.ChangeFury(_addFury);
                                }
                            }
                            
                            // The hit event is raised only when at least one target was found.
                            _eventManager.TriggerEvent(new PersonSkillHitEventData
                            {
                                sourceId = _source.Id,
                                sourceGroupId = _source.GroupId,
                                skillName = name
                            });
                        }
                        
                        // The phase advances even on a miss, so the cast still plays out to
                        // _duration.
                        _phase++;
                    }
                    break;

                case 3:
                    if (_totalTime >= _duration)
                    {
                        // Finishing at _duration puts the combo back to step 1; moving on needs an
                        // interruption after OnCastSkill reported this skill.
                        _phase = -1;
                        _currentIndex = 1;
                    }
                    break;
            }
        }

        /// <summary>
        /// The Change methods add a signed delta to the configured value; a negative argument
        /// lowers it.
        /// </summary>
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

        public void ChangeMoveRange(float value)
        {
            _moveRange += value;
        }
        
        /// <summary>
        /// Null or empty input is ignored, so this cannot clear an extra animation once set.
        /// </summary>
        public void SetComboAdditionalAnimation(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            _comboAdditionalAnimation = value;
        }

        /// <summary>
        /// With _comboSize 3, self-interruptions move the step 1, 2, 3, 1; any other interruption
        /// returns to step 1.
        /// </summary>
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
        }
    }
}
