/*
 * Channels a periodic area buff. Phase 1 locks interruption, starts the animation and primes a
 * countdown. Phase 2 keeps counting down with deltaTime, and each time the countdown expires it
 * gives a fresh copy of _buff to every person ITargetsManager returns in _range; this continues
 * until _totalTime reaches _duration. The targets manager is fetched from the Context in OnInit,
 * so OnInit has to run before the first pulse.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills {
    [CreateAssetMenu(fileName = "ChannelingMassBuffSkill", menuName = "Data/Skill/ChannelingMassBuffSkill")]
    public class ChannelingMassBuffSkill : Skill {
        [FormerlySerializedAs("targetType")]
        [SerializeField] private PersonSelectType _targetType;
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("range")]
        [SerializeField, RangeValue] private Vector2 _range;
        [FormerlySerializedAs("firstActTime")]
        [SerializeField] private float _firstActTime;
        [FormerlySerializedAs("actPeriod")]
        [SerializeField] private float _actPeriod;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        [FormerlySerializedAs("interruptTime")]
        [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("buff")]
        [Required, SerializeField] private Effect _buff;
        [FormerlySerializedAs("buffDuration")]
        [SerializeField] private float _buffDuration;
        
        private ITargetsManager _targetsManager;
        
        /// <summary>
        /// Countdown to the next buff pulse, set to _firstActTime at cast start and to _actPeriod
        /// after each pulse.
        /// </summary>
        private float _waitTime;
        
        protected override void OnInit(Context context) {
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime) {
            switch (_phase) {
                case 1:
                    IsInterruptible = false;
                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    _source.View.SetAnimation(_animationName, true);
                    _waitTime = _firstActTime;
                    _phase++;
                    break;
                case 2:
                    _waitTime -= deltaTime;
                    if (_waitTime <= 0) {
                        // Resetting to the period instead of adding it drops any overshoot. With
                        // _firstActTime 0.5, _actPeriod 1 and 0.1-second frames, pulses land near
                        // 0.5, 1.5 and 2.5, and they drift later when frames are long.
                        _waitTime = _actPeriod;
                        var persons = _targetsManager.GetPersonsInZone(_source.Position.x, _range, _source.GroupId, _targetType, _source.Id, true);
                        foreach (var person in persons) {
                            // Copied per person so each target gets its own instance lasting
                            // _buffDuration.
                            var buff = _buff.Copy(_buffDuration, 0);
                            person.AttachEffect(buff, ActionInfo);
                        }
                    }
					// Tested after the pulse, so a pulse due on the final update still fires
					// before the phase is set to -1.
					if (_totalTime >= _duration) {
                        _phase = -1;
					}
					break;
            }
        }
    }
}
