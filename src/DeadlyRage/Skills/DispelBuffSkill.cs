/*
 * Removes an effect from the caster by looking it up by _buff.Name. With a positive _duration, the
 * removal is a timed cast. Phase 1 locks interruption, optionally makes the caster immortal and
 * starts the animation; phase 2 dispels at _actTime; phase 3 waits out _duration and lifts
 * immortality. With _duration zero or less, it dispels in the first update and finishes.
 * IsChangeState reports which of the two paths applies, and OnInterrupt lifts immortality in the
 * phases where it can be on.
 */
using TorvaRio.DeadlyRage.Effects;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills {
	[CreateAssetMenu(fileName = "DispelBuffSkill", menuName = "Data/Skill/DispelBuffSkill")]
    public class DispelBuffSkill : Skill {
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("actTime")]
        [SerializeField] private float _actTime;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        [FormerlySerializedAs("interruptTime")]
        [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("buff")]
        [Required, SerializeField] private Effect _buff;
        [FormerlySerializedAs("immoralWhileCast")]
        [SerializeField] private bool _immoralWhileCast;

        public override bool IsChangeState => _duration > 0;

        protected override void OnUpdate(float deltaTime) {
            switch (_phase) {
                case 1:
                    if (_duration > 0) {
                        IsInterruptible = false;
                        if (_immoralWhileCast) {
                            _source.SetImmortal(true);
                        }
                        AddProcess(new CanInterruptProcess(this, _interruptTime));
                        _source.View.SetAnimation(_animationName, false);
                        _phase++;
                    }
                    else {
                        // Instant path with no animation, immortality or interrupt process; a
                        // missing effect is simply skipped.
                        var effect = _source.GetEffect(_buff.Name);
                        if (effect != null) {
                            effect.Dispel();
                        }
                        _phase = -1;
                    }
                    break;
                case 2:
                    if (_totalTime >= _actTime) {
                        var effect = _source.GetEffect(_buff.Name);
                        if (effect != null) {
                            effect.Dispel();
                        }
                        _phase++;
                    }
                    break;
                case 3:
                    if (_totalTime >= _duration) {
                        if (_immoralWhileCast) {
                            _source.SetImmortal(false);
                        }
                        _phase = -1;
                    }
                    break;
            }
        }

        protected override void OnInterrupt() {
            // Immortality is set in phase 1, and that same update moves to phase 2, so phases 2
            // and 3 are the only ones where it can still be on.
            if (_phase == 2 || _phase == 3) {
                if (_immoralWhileCast) {
                    _source.SetImmortal(false);
                }
            }
        }
    }
}
