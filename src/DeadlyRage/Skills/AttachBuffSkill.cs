/*
 * Attaches a copy of one buff to the source itself, either instantly or partway through a timed
 * cast. When _duration is above zero, the skill plays its animation, can make the source immortal,
 * applies the buff at _actTime and ends at _duration. Otherwise the first update applies the buff
 * and finishes. OnInterrupt removes the immortality in the phases where it can be set.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "AttachBuffSkill", menuName = "Data/Skill/AttachBuffSkill")]
    public class AttachBuffSkill : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("actTime")] [SerializeField] private float _actTime;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("buff")] [SerializeField, Required] private Effect _buff;
        [FormerlySerializedAs("buffDuration")] [SerializeField] private float _buffDuration;
        [FormerlySerializedAs("immoralWhileCast")] [SerializeField] private bool _immoralWhileCast;

        /// <summary>
        /// Only a timed cast reports a state change; the instant path never starts an animation.
        /// </summary>
        public override bool IsChangeState => _duration>0;

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                    case 1:
                        if (_duration > 0)
                        {
                            IsInterruptible = false;
                            if (_immoralWhileCast)
                                _source.SetImmortal(true);
                            AddProcess(new CanInterruptProcess(this, _interruptTime));
                            _source.View.SetAnimation(_animationName);
                            _phase++;
                        }
                        else
                        {
                            // Instant path: no animation, no interrupt process and no immortality,
                            // and the skill ends within this first update.
                            var copyEffect = _buff.Copy(_buffDuration,0);
                            _source.AttachEffect(copyEffect,ActionInfo);
                            _phase = -1;
                        }
                        break;
                    case 2:
                        // If _actTime is larger than _duration, the buff still lands first,
                        // because phase 3 is reached only after this step.
                        if (_totalTime >= _actTime)
                        {
                            var copyEffect = _buff.Copy(_buffDuration,0);
                            _source.AttachEffect(copyEffect,ActionInfo);
                            _phase++;
                        }
                        break;
                    case 3:
                        if (_totalTime >= _duration)
                        {
                            if (_immoralWhileCast)
                                _source.SetImmortal(false);
                            _phase = -1;
                        }
                        break;
            }
        }

        protected override void OnInterrupt()
        {
            // Immortality is turned on in the same update that moves to phase 2 and is turned off
            // when phase 3 ends. Phases 2 and 3 are therefore exactly the span in which it can be
            // active.
            if (_phase == 2 || _phase == 3)
            {
                if (_immoralWhileCast)
                    _source.SetImmortal(false);
            }
        }
    }
}
