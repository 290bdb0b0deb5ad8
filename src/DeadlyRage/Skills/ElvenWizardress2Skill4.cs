/*
 * Casts a meteor at a spot ahead of the caster, using a phase switch that each OnUpdate call
 * checks against the elapsed _totalTime. Phase 1 blocks interruption and starts the cast
 * animation. Phase 2 waits for _meteorStartTime, then builds a MeteorEffect and attaches it to a
 * new EffectContainer placed _range units along the facing. Phase 3 waits for
 * _meteorIndependentTime, and OnInterrupt dispels the meteor only during this phase. Phase 4 waits
 * for _duration, then allows interruption again.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "ElvenWizardressMeteorSpot", menuName = "Data/Skill/ElvenWizardressMeteorSpot")]
    public class ElvenWizardress2Skill4 : Skill
    {
        //  поля //
        // параметры //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("range")][SerializeField] private float _range;
        [FormerlySerializedAs("meteorStartTime")][SerializeField] private float _meteorStartTime;
        /// <summary>
        /// Total-time threshold that ends phase 3; an interrupt after this point leaves the meteor
        /// running.
        /// </summary>
        [FormerlySerializedAs("meteorIndependentTime")][SerializeField] private float _meteorIndependentTime;

        [FormerlySerializedAs("meteorDamageRange")][SerializeField] private float _meteorDamageRange;
        [FormerlySerializedAs("meteorDamageTime")][SerializeField] private float _meteorDamageTime;
        [FormerlySerializedAs("meteorDuration")][SerializeField] private float _meteorDuration;
        [FormerlySerializedAs("meteorDamagePct")][SerializeField] private float _meteorDamagePct;
        [FormerlySerializedAs("meteorAnimationObject")][SerializeField] private AnimationObject _meteorAnimationObject;
        [FormerlySerializedAs("meteorSound")][SerializeField] private AudioClip _meteorSound;
        [FormerlySerializedAs("meteorSoundDelay")][SerializeField] private float _meteorSoundDelay;

        // анимация //
        [FormerlySerializedAs("animationName")][SerializeField] private string _animationName;

        /// <summary>
        /// Held so OnInterrupt can reach the meteor; it is assigned when phase 2 fires, just before
        /// phase 3 begins.
        /// </summary>
        private Effects.Effect _meteorEffect;

        //  методы  //
        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    IsInterruptible = false;
                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _meteorStartTime)
                    {
                        // Damage is fixed here, at spawn, as _meteorDamagePct percent of the
                        // caster's Damage, and passed to the effect as an int.
                        int meteorDamage = MathUtils.GetPercentInt(_source.Damage, _meteorDamagePct);

                        _meteorEffect = Effects.MeteorEffect.Create(_meteorDuration, _meteorAnimationObject,
                            _meteorDamageTime, meteorDamage, _meteorDamageRange, _meteorSound, _meteorSoundDelay);

                        // X is offset by _range signed by the facing, and Y is kept: with x 10,
                        // _range 3 and GetInt returning -1, the container sits at x 7.
                        var container = EffectContainer.Create(_meteorEffect.Name, new Vector2(_source.Position.x + _range * _source.Direction.GetInt(), _source.Position.y));
                        container.AttachEffect(_meteorEffect, ActionInfo);

                        _phase++;
                    }
                    break;
                case 3:
                    if (_totalTime >= _meteorIndependentTime)
                    {
                        _phase++;
                    }
                    break;
                case 4:
                    if (_totalTime >= _duration)
                    {
                        IsInterruptible = true;
                        _phase = -1;    // end
                    }
                    break;
            }
        }

        protected override void OnInterrupt()
        {
            // Phase 3 is the only phase in which this cast has already assigned _meteorEffect and
            // is still before _meteorIndependentTime.
            if (_phase == 3)
            {
                _meteorEffect.Dispel();
            }
        }
    }
}
