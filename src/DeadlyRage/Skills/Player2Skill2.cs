/*
 * Runs a pull attack as a phase state machine. Phase 1 pays _costFury and starts the animation.
 * Phase 2 damages enemies in front at _damageTime and heals the caster by _vampirismPct of the
 * damage they took. Phase 3 drags the enemies then in front back toward the caster at
 * _dragStartTime, and phase 4 ends the cast at _duration. The heal uses _appliedDamage, which
 * OnHit (registered in OnInit) adds to. Because the sum is reset just before the damage loop and
 * read right after it, only hit events delivered during that loop count.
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
    [CreateAssetMenu(fileName = "Player2Pull", menuName = "Data/Skill/Player2Pull")]
    public class Player2Skill2 : Skill
    {
        [FormerlySerializedAs("costFury")] [SerializeField] [MinValue(0)]
        private int _costFury;

        [FormerlySerializedAs("duration")] [SerializeField] [MinValue(0)]
        private float _duration;

        [FormerlySerializedAs("interruptTime")] [SerializeField]
        private float _interruptTime;

        [FormerlySerializedAs("canTurnTime")] [SerializeField] [RangeValue]
        private Vector2 _canTurnTime;

        [FormerlySerializedAs("animationName")] [SerializeField]
        private string _animationName;

        [FormerlySerializedAs("damageTime")] [SerializeField] [MinValue(0)]
        private float _damageTime;

        [FormerlySerializedAs("range")] [SerializeField] [MinValue(0)]
        private float _range;

        [FormerlySerializedAs("damagePct")] [SerializeField] [MinValue(0)]
        private float _damagePct;

        [FormerlySerializedAs("vampirismPct")] [SerializeField] [MinValue(0)]
        private float _vampirismPct;

        [FormerlySerializedAs("dragStartTime")] [SerializeField] [MinValue(0)]
        private float _dragStartTime;

        [FormerlySerializedAs("dragToDistance")] [RangeValue] [MinValue(0)] [SerializeField]
        private Vector2 _dragToDistance;

        [FormerlySerializedAs("dragDuration")] [MinValue(0)] [SerializeField]
        private float _dragDuration;

        private ITargetsManager _targetsManager;
        /// <summary>
        /// Holds the summed raw damage from targets that allow vampirism in the current damage
        /// wave.
        /// </summary>
        private float _appliedDamage;

        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _eventManager.AddListener<PersonHitEventData>(OnHit, true);
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    IsInterruptible = false;
                    AddProcess(new CanInterruptProcess(this, _interruptTime));
                    AddProcess(new CanTurnProcess(this, _canTurnTime));
                    // Fury is paid once at the start; IsCastConditionTrue has checked beforehand
                    // that the caster holds at least _costFury.
                    _source.ChangeFury(-_costFury);
                    _source.View.SetAnimation(_animationName);
                    _phase++;
                    break;

                case 2:
                    if (_totalTime >= _damageTime)
                    {
                        int damage = _source.Damage.GetPercentInt(_damagePct);
                        // A zero damage value skips both the hits and the heal, but the phase
                        // still advances.
                        if (damage != 0)
                        {
                            _appliedDamage = 0f;

                            List<IPerson> targets = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId);

                            foreach (IPerson target in targets)
                            {
                                target.ApplyDamage(damage, ActionInfo);
                            }

                            if (_appliedDamage != 0f)
                            {
                                // The heal is a percentage of the summed damage: 200 applied at
                                // _vampirismPct 10 requests 10 percent of 200.
                                int vampirism = _appliedDamage.GetPercentInt(_vampirismPct);
                                _source.ApplyHeal(vampirism, ActionInfo);
                            }
                        }

                        _phase++;
                    }
                    break;

                case 3:
                    if (_totalTime >= _dragStartTime)
                    {
                        // Targets are queried again, so the enemies pulled can differ from the
                        // ones damaged in phase 2.
                        List<IPerson> targets = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId);

                        foreach (IPerson target in targets)
                        {
                            float distance = target.GetDistance(_source.Position.x);
                            // Each pull leaves the target a random gap from the range in
                            // _dragToDistance and never moves it past the caster: distance 5 with
                            // a rolled gap of 2 leaves 3 to cover, and a gap larger than the
                            // distance gives 0.
                            distance = Mathf.Max(distance - Random.Range(_dragToDistance.x, _dragToDistance.y), 0f);
                            // Speed covers that distance in _dragDuration, signed by the reversed
                            // facing so targets in front move back toward the caster; 3 over 0.5
                            // gives a magnitude of 6.
                            float velocity = distance / _dragDuration * _source.Direction.Reverse().GetInt();
                            target.AttachEffect(DropEffect.Create(_dragDuration, velocity), ActionInfo);
                        }

                        // The hit event fires only when the pull found someone.
                        if (targets.Count != 0)
                        {
                            _eventManager.TriggerEvent(new PersonSkillHitEventData
                            {
                                sourceId = _source.Id,
                                sourceGroupId = _source.GroupId
                            });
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

        /// <summary>
        /// Castable only while the caster's Fury is at least _costFury, the amount phase 1 deducts.
        /// </summary>
        public override bool IsCastConditionTrue()
        {
            return _source.Fury >= _costFury;
        }

        public override int GetCostFury()
        {
            return _costFury;
        }

        /// <summary>
        /// The Change methods add a signed delta to the matching value; ChangeFury adjusts the cast
        /// cost _costFury.
        /// </summary>
        public void ChangeDamagePct(float value)
        {
            _damagePct += value;
        }
        
        public void ChangeFury(int value)
        {
            _costFury += value;
        }
        
        public void ChangeVampirismPct(float value)
        {
            _vampirismPct += value;
        }

        private void OnHit(PersonHitEventData eventData)
        {
            // With no lifesteal configured, hits are not summed at all and phase 2 heals nothing.
            if (_vampirismPct == 0f)
            {
                return;
            }
            
            // Only hits attributed to this caster's id under this skill asset's name count, and
            // only against targets whose data has canVampireFrom.
            if (eventData.actionSourceName == _source.Id && eventData.actionName == name)
            {
                IPerson person = _targetsManager.GetPerson(eventData.personId);
                if (person.Data.canVampireFrom)
                {
                    _appliedDamage += eventData.damage;
                }
            }
        }
    }
}
