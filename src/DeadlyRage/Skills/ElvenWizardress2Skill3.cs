/*
 * Calls down a meteor ahead of the caster. At _meteorStartTime it asks ITargetsManager for an
 * enemy in _source.Direction within _range. It places a MeteorEffect container at that enemy's x,
 * or at _range ahead when none is found, always on the caster's y. The meteor carries its own
 * damage timing, range, sound and animation. Until _totalTime reaches _meteorIndependentTime, an
 * interrupt dispels the meteor; after that the meteor is left to run, and the skill just waits out
 * _duration.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills {
	[CreateAssetMenu(fileName = "ElvenWizardressMeteor", menuName = "Data/Skill/ElvenWizardressMeteor")]
    public class ElvenWizardress2Skill3 : Skill {
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("range")]
        [SerializeField] private float _range;
        [FormerlySerializedAs("meteorStartTime")]
        [SerializeField] private float _meteorStartTime;
        [FormerlySerializedAs("meteorIndependentTime")]
        [SerializeField] private float _meteorIndependentTime;
        [FormerlySerializedAs("meteorDamageRange")]
        [SerializeField] private float _meteorDamageRange;
        [FormerlySerializedAs("meteorDamageTime")]
        [SerializeField] private float _meteorDamageTime;
        [FormerlySerializedAs("meteorDuration")]
        [SerializeField] private float _meteorDuration;
        [FormerlySerializedAs("meteorDamagePct")]
        [SerializeField] private float _meteorDamagePct;
        [FormerlySerializedAs("meteorAnimationObject")]
        [SerializeField] private AnimationObject _meteorAnimationObject;
        [FormerlySerializedAs("meteorSound")]
        [SerializeField] private AudioClip _meteorSound;
        [FormerlySerializedAs("meteorSoundDelay")]
        [SerializeField] private float _meteorSoundDelay;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        
        private ITargetsManager _targetsManager;
        /// <summary>
        /// Kept so OnInterrupt can dispel the meteor created in phase 2.
        /// </summary>
        private Effect _meteorEffect;
        
        protected override void OnInit(Context context) {
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime) {
            switch (_phase) {
                case 1:
                    IsInterruptible = false;
                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _meteorStartTime) {
                        var enemy = _targetsManager.GetEnemyInDirection(_source.Position.x, _source.Direction, _range, _source.GroupId, true);
                        Vector2 pos;
                        if(enemy != null) {
                            pos = new Vector2(enemy.Position.x, _source.Position.y);
                        }
                        else {
                            // No enemy found: with the caster at x = 10, _range 5 and GetInt()
                            // returning 1, the meteor lands at x = 15.
                            pos = new Vector2(_source.Position.x + _range * _source.Direction.GetInt(), _source.Position.y);
                        }
                        var effectContainer = EffectContainer.Create("MeteorEffect", pos);
                        // Damage is fixed when the meteor is created and passed into it as a
                        // number.
                        var damage = _source.Damage.GetPercentInt(_meteorDamagePct);
                        _meteorEffect = MeteorEffect.Create(_meteorDuration, _meteorAnimationObject, _meteorDamageTime, 
                            damage, _meteorDamageRange, _meteorSound, _meteorSoundDelay);
                        effectContainer.AttachEffect(_meteorEffect, ActionInfo);
                        _phase++;
                    }
                    break;
                case 3:
                    // Phase 3 is the window in which an interrupt still cancels the meteor; if
                    // _meteorIndependentTime is at or below _meteorStartTime, the phase ends on
                    // the next update.
                    if (_totalTime >= _meteorIndependentTime) {
                        _phase++;
                    }

                    break;
                case 4:
                    if (_totalTime >= _duration) {
                        IsInterruptible = true;
                        _phase = -1;
                    }
                    break;
            }
        }

        protected override void OnInterrupt() {
            // Only phase 3 dispels: before it, no meteor exists for this cast, and from phase 4 on
            // the meteor no longer depends on the cast.
            if(_phase == 3) {
                _meteorEffect.Dispel();
            }
        }
    }
}
