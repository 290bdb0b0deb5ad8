/*
 * Runs an area slam as a phase state machine. Phase 1 attaches a copy of the immortality effect,
 * spends fury and starts the animation. Phase 2 at _damageTime slows time, vibrates, shakes the
 * camera and may heal; it then damages, pushes and optionally debuffs every enemy in range on
 * either side. Phase 3 at _interruptTime restores time and removes an unlimited shield, and phase
 * 4 waits for _duration. _attachedImmortalEffect and the time scale are shared between OnUpdate
 * and OnInterrupt, which undoes whichever is still active for the current phase.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "PlayerEarthquake", menuName = "Data/Skill/PlayerEarthquake")]
    public class PlayerSkill5 : Skill
    {
        #region Fields

        [FormerlySerializedAs("costFury")]
        [SerializeField] private int _costFury;
        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("interruptTime")]
        [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        [FormerlySerializedAs("timeScale")]
        [SerializeField] private float _timeScale;
        [FormerlySerializedAs("immortalEffect")]
        [SerializeField, Required] private Effect _immortalEffect;
        [FormerlySerializedAs("immortalEffectDuration")]
        [SerializeField] private float _immortalEffectDuration;
        [FormerlySerializedAs("damageTime")]
        [SerializeField] private float _damageTime;
        [FormerlySerializedAs("range")]
        [SerializeField] private float _range;
        [FormerlySerializedAs("damagePct")]
        [SerializeField] private float _damagePct;
        [FormerlySerializedAs("pushDistance")]
        [SerializeField, RangeValue] private Vector2 _pushDistance;
        [FormerlySerializedAs("pushDuration")]
        [SerializeField] private float _pushDuration;
        [FormerlySerializedAs("healHpPct")]
        [SerializeField] private float _healHpPct;
        [FormerlySerializedAs("debuff")]
        [SerializeField] private Effect _debuff;
        [FormerlySerializedAs("debuffDuration")]
        [SerializeField] private float _debuffDuration;

        private ITargetsManager _targetsManager;
        private IAudioManager _audioManager;
        private ICombatManager _combatManager;

        #endregion

        #region Fields

        /// <summary>
        /// The copy attached in phase 1, kept so the same instance can be dispelled later; that
        /// only happens when _immortalEffectDuration is 0.
        /// </summary>
        private Effect _attachedImmortalEffect;

        #endregion

        #region Methods

        protected override void OnInit(Context context)
        {
            _audioManager = context.Get<IAudioManager>();
            _targetsManager = context.Get<ITargetsManager>();
            _combatManager = context.Get<ICombatManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    IsInterruptible = false;
                    AddProcess(new CanInterruptProcess(this, _interruptTime));

                    _attachedImmortalEffect = _immortalEffect.Copy(_immortalEffectDuration == 0 ? -1 : _immortalEffectDuration);
                    _source.AttachEffect(_attachedImmortalEffect, ActionInfo);
                    _source.ChangeFury(-_costFury);
                    _source.View.SetAnimation(_animationName, false, 0);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _damageTime)
                    {
                        // These feedback calls happen at _damageTime even when no enemy is in
                        // range.
                        _combatManager.SetTimeScale(_timeScale);
                        _audioManager.Vibrate();
                        _eventManager.TriggerEvent<CameraShakingEvent>();

                        if (_healHpPct != 0)
                        {
                            ActionInfo actionInfo = ActionInfo;
                            actionInfo.healAnimation = false;
                            _source.ApplyHeal(MathUtils.GetPercentInt(_source.HpMax, _healHpPct), actionInfo);
                        }

                        // No direction is passed, so enemies behind the caster are hit too.
                        List<IPerson> persons = _targetsManager.GetEnemiesInZone(_source.Position.x, _range, _source.GroupId);
                        if (persons.Count != 0)
                        {
                            // Computed once and shared by all targets.
                            int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
                            foreach (IPerson person in persons)
                            {
                                person.ApplyDamage(damage, ActionInfo);

                                // Pushes away from the caster. With the caster at x 3 and an enemy
                                // at x 5, 3 - 5 < 0 gives direction 1. An enemy at exactly the
                                // caster's x gets -1.
                                int direction = _source.Position.x - person.Position.x < 0 ? 1 : -1;
                                // A float Random.Range picks a distance between the two bounds and
                                // turns it into a speed over _pushDuration. A roll of 3 with
                                // _pushDuration 0.5 gives 6, or -6 for direction -1. _pushDuration
                                // must not be zero.
                                float pushSpeed = Random.Range(_pushDistance.x, _pushDistance.y) / _pushDuration * direction;
                                // Each target gets a new DropEffect lasting _pushDuration at that
                                // speed.
                                person.AttachEffect(DropEffect.Create(_pushDuration, pushSpeed), ActionInfo);

                                if (_debuff != null)
                                {
                                    // Each target gets its own copy of the debuff, lasting
                                    // _debuffDuration.
                                    person.AttachEffect(_debuff.Copy(_debuffDuration), ActionInfo);
                                }
                            }

                            // The hit event fires only when at least one enemy was in range.
                            _eventManager.TriggerEvent(new PersonSkillHitEventData()
                            {
                                sourceId = _source.Id,
                                sourceGroupId = _source.GroupId,
                                skillName = name
                            });
                        }

                        _phase++;
                    }
                    break;
                case 3:
                    // If _interruptTime does not exceed _damageTime, time is restored on the first
                    // update after the slam.
                    if (_totalTime >= _interruptTime)
                    {
                        _combatManager.SetTimeScale(1f);
                        // A shield with a set duration is left alone here.
                        if (_immortalEffectDuration == 0)
                        {
                            _attachedImmortalEffect.Dispel();
                        }
                        _phase++;
                    }
                    break;
                case 4:
                    if (_totalTime >= _duration)
                    {
                        _phase = -1;
                    }
                    break;
            }
        }

        public void ChangeDamagePct(float value) => _damagePct += value;

        public void ChangeRange(float value) => _range += value;

        public void ChangePushDistance(Vector2 value) => _pushDistance += value;

        public void SetAnimationName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            _animationName = value;
        }

        public void ChangeCostFury(int value) => _costFury += value;

        public void ChangeHealHpPct(float value) => _healHpPct += value;

        /// <summary>
        /// SetDebuff replaces the debuff, and passing null turns it off because phase 2 checks for
        /// null; the Change methods add deltas.
        /// </summary>
        public void SetDebuff(Effect value) => _debuff = value;

        public void ChangeDebuffDuration(float value) => _debuffDuration += value;

        public void ChangeImmortalEffectDuration(float value) => _immortalEffectDuration += value;

        public override bool IsCastConditionTrue()
        {
            // Only fury is checked; this skill does not move the caster.
            return _source.Fury >= _costFury;
        }

        public override int GetCostFury()
        {
            return _costFury;
        }

        protected override void OnInterrupt()
        {
            // Phase 3 covers the window with slowed time and, with an unlimited shield, a live
            // shield, so both are undone on interrupt; before the blow (phase 2) only the shield is.
            if (_phase == 3)
            {
                _combatManager.SetTimeScale(1f);
                if (_immortalEffectDuration == 0)
                {
                    _attachedImmortalEffect.Dispel();
                }
            }
            else if (_phase == 2 && _immortalEffectDuration == 0)
            {
                _attachedImmortalEffect.Dispel();
            }
        }

        #endregion
    }
}
