/*
 * Plays a cast animation and, once _totalTime reaches _duration, attaches a walking effect
 * carrying _speed for _effectDuration to the caster, then sets the phase to -1.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills {
    [CreateAssetMenu(fileName = "ChangeSpeedSkill", menuName = "Data/Skill/ChangeSpeedSkill")]
    public class ChangeSpeedSkill : Skill {
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("speed")]
        [SerializeField] private float _speed;
        [FormerlySerializedAs("effectDuration")]
        [SerializeField] private float _effectDuration;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        
        protected override void OnUpdate(float deltaTime) {
            switch (_phase) {
                case 1:
                    IsInterruptible = false;
                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _duration) {
                        // The effect is created only at the end of the wait, so the caster's speed
                        // is not changed if phase 2 never reaches _duration.
                        var speedEffect = Effects.WalkingEffect.Create(_effectDuration, _speed, string.Empty);
                        _source.AttachEffect(speedEffect, ActionInfo);
                        // IsInterruptible is restored together with finishing, having been false
                        // for the whole wait.
                        IsInterruptible = true;
                        _phase = -1;
                    }
                    break;
            }
        }
    }
}
