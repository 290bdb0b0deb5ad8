/*
 * Turns the caster into a self-destructing blast. Phase 1 makes it immortal and invisible and
 * starts the animation. At _damageTime, phase 2 damages the persons ITargetsManager selects in
 * _range, calls Suicide, restores mortality and visibility, and optionally raises a camera shake
 * event. Phase 3 waits until _duration.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills {
	[CreateAssetMenu(fileName = "CloudySkullExplosion", menuName = "Data/Skill/CloudySkullExplosion")]
    public class CloudySkullSkill3 : Skill {
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("damageTime")]
        [SerializeField] private float _damageTime;
        [FormerlySerializedAs("range")]
        [SerializeField] private float _range;
        [FormerlySerializedAs("damagePct")]
        [SerializeField] private float _damagePct;
        [FormerlySerializedAs("targetType")]
        [SerializeField] private PersonSelectType _targetType = PersonSelectType.All;
        [FormerlySerializedAs("cameraShake")]
        [SerializeField] private bool _cameraShake;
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
                    // Immortality and invisibility last from cast start to the damage step; phase
                    // 2 undoes both right after Suicide.
                    _source.SetImmortal(true);
                    _source.Visible = false;
                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _damageTime) {
                        var damage = _source.Damage.GetPercentInt(_damagePct);
                        // A zero damage value skips the target query, but Suicide and the rest of
                        // the step still happen.
                        if(damage != 0) {
                            var persons = _targetsManager.GetPersonsInZone(_source.Position.x, _range, _source.GroupId, _targetType, _source.Id, true);
                            foreach (var person in persons) {
                                person.ApplyDamage(damage, ActionInfo);
                            }
                        }
                        _source.Suicide();
                        _source.SetImmortal(false);
                        _source.Visible = true;
                        if(_cameraShake) {
                            _eventManager.TriggerEvent(new CameraShakingEvent());
                        }
                        _phase++;
                    }
                    break;
                case 3:
                    // Phase 3 only holds the skill until _duration and restores IsInterruptible.
                    if (_totalTime >= _duration) {
                        IsInterruptible = true;
                        _phase = -1;
                    }
                    break;
            }
        }
    }
}
