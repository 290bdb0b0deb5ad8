/*
 * Runs a strike with an optional approach and push. Phase 1 starts the animation and registers an
 * interrupt process, plus a CantShieldProcess and a MoveToEnemyProcess only when their settings
 * call for them. At _damageTime, phase 2 adjusts fury and damages, and optionally debuffs, enemies
 * in the direction-reflected range. It then pushes persons of _pushTargetType in the same range
 * with DropEffect. Phase 3 waits until _duration. IsCastConditionTrue checks _costFury, but the
 * fury is taken only at the damage step.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills {
	[CreateAssetMenu(fileName = "ElvenWizardressPush", menuName = "Data/Skill/ElvenWizardressPush")]
    public class ElvenWizardress2Skill2 : Skill {
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("damageTime")]
        [SerializeField] private float _damageTime;
        [FormerlySerializedAs("interruptTime")]
        [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("range")]
        [SerializeField, RangeValue] private Vector2 _range;
        [FormerlySerializedAs("damagePct")]
        [SerializeField] private float _damagePct;
        [SerializeField] private Effect _debuff;
        [SerializeField] private float _debuffDuration;
        [FormerlySerializedAs("pushTargeType")]
        [SerializeField] private PersonSelectType _pushTargetType;
        [FormerlySerializedAs("pushDistance")]
        [SerializeField, RangeValue] private Vector2 _pushDistance;
        [FormerlySerializedAs("pushDuration")]
        [SerializeField] private float _pushDuration;
        [FormerlySerializedAs("addFury")]
        [SerializeField] private int _addFury;
        [FormerlySerializedAs("costFury")]
        [SerializeField] private int _costFury;
        [FormerlySerializedAs("moveDistance")]
        [SerializeField] private float _moveDistance;
        [FormerlySerializedAs("moveDuration")]
        [SerializeField] private float _moveDuration;
        [FormerlySerializedAs("stopRange")]
        [SerializeField] private float _stopRange;
        [FormerlySerializedAs("cantShieldStartTime")]
        [SerializeField] private float _cantShieldStartTime;
        [FormerlySerializedAs("cantShieldEndTime")]
        [SerializeField] private float _cantShieldEndTime;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;

        private ITargetsManager _targetsManager;

        protected override void OnInit(Context context) {
            _targetsManager = context.Get<ITargetsManager>();
        }
        
        protected override void OnUpdate(float deltaTime) {
            switch (_phase) {
                case 1:
                    IsInterruptible = false;
                    _source.View.SetAnimation(_animationName, false);
                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    // Equal start and end times skip the CantShieldProcess.
                    if (_cantShieldStartTime != _cantShieldEndTime) {
                        AddProcess(new CantShieldProcess(this, _cantShieldStartTime, _cantShieldEndTime));
                    }
                    // A zero or negative _moveDuration skips the approach entirely.
                    if(_moveDuration > 0) {
                        AddProcess(new MoveToEnemyProcess(this, _stopRange, _moveDistance, _moveDuration,  _targetsManager, true));
                    }
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _damageTime) {
                        // Gain and cost are separate calls, so a skill with both set nets _addFury
                        // minus _costFury.
                        if (_addFury != 0) {
                            _source.ChangeFury(_addFury);
                        }
                        // Fury is spent here rather than at cast start, so a cast that never
                        // reaches _damageTime takes no fury in this class.
                        if (_costFury != 0) {
                            _source.ChangeFury(-_costFury);
                        }
                        // Damage is computed once and applied to each enemy, and the debuff is
                        // copied per enemy so each gets its own instance.
                        var persons = _targetsManager.GetEnemiesInZone(_source.Position.x, _source.Direction.ReflectRange(_range), _source.GroupId);
                        var damage = _source.Damage.GetPercentInt(_damagePct);
                        foreach (var person in persons) {
                            person.ApplyDamage(damage, ActionInfo);
                            if(_debuff != null) {
                                person.AttachEffect(_debuff.Copy(_debuffDuration, 0), ActionInfo);
                            }
                        }
                        
                        // Guarding on _pushDuration also keeps the speed calculation below from
                        // dividing by zero.
                        if(_pushDuration > 0) {
                            // This second query uses _pushTargetType, so the pushed persons can
                            // differ from the damaged enemies.
                            persons = _targetsManager.GetPersonsInZone(_source.Position.x, _source.Direction.ReflectRange(_range), _source.GroupId, _pushTargetType, _source.Id, true);
                            foreach (var person in persons) {
                                // The random distance divided by the duration gives the speed; for
                                // example, distance 3 over 0.5 gives 6, then signed by the
                                // direction factor.
                                var speed = Random.Range(_pushDistance.x, _pushDistance.y) / _pushDuration * _source.Direction.GetInt();
                                person.AttachEffect(DropEffect.Create(_pushDuration, speed), ActionInfo);
                            }
                        }
                        
                        _phase++;
                    }
                    break;
                case 3:
                    if (_totalTime >= _duration) {
                        _phase = -1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Compares against the same _costFury that phase 2 subtracts.
        /// </summary>
        public override bool IsCastConditionTrue() {
            return _source.Fury >= _costFury;
        }
    }
}
