/*
 * Runs a dash attack as a phase state machine in OnUpdate. Phase 1 spends fury, makes the caster
 * immortal and attaches an open-ended MoveEffect. Phase 2 hits enemies in the forward zone while
 * moving, then ends the move and heals by the number of distinct enemies hit. Phase 3 waits out
 * the rest of the cast. _personIds is the record of who has already been hit; ApplyImpact fills it
 * and OnInterrupt empties it.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "PlayerRush", menuName = "Data/Skill/PlayerRush")]
    public class PlayerSkill3 : Skill
    {
        #region Fields

        [FormerlySerializedAs("duration")]
        [SerializeField] private float _duration;
        [FormerlySerializedAs("moveRange")]
        [SerializeField] private float _moveRange;
        [FormerlySerializedAs("range")]
        [SerializeField] private float _range;
        [FormerlySerializedAs("damagePct")]
        [SerializeField] private float _damagePct;
        [FormerlySerializedAs("vampirismHpPct")]
        [SerializeField] private float _vampirismHpPct;
        [FormerlySerializedAs("effect")]
        [SerializeField] private Effect _effect;
        [FormerlySerializedAs("effectDuration")]
        [SerializeField] private float _effectDuration;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName;
        [FormerlySerializedAs("costFury")]
        [SerializeField] private int _costFury;

        [FormerlySerializedAs("interruptTime")]
        [SerializeField] private float _interruptTime;

        [FormerlySerializedAs("moveTime")]
        [SerializeField] private float _moveTime;

        /// <summary>
        /// Kept so phase 2 or OnInterrupt can dispel the same effect that phase 1 attached; it is
        /// only set once phase 1 has run.
        /// </summary>
        private Effect _moveEffect;
        private ITargetsManager _targetsManager;
        /// <summary>
        /// Ids of enemies already damaged by this dash. ApplyImpact uses it to skip them on later
        /// updates, and its count sets the size of the heal.
        /// </summary>
        private List<string> _personIds = new List<string>();

        #endregion

        #region Methods

        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    IsInterruptible = false;
                    AddProcess(new CanInterruptProcess(this, _interruptTime));

                    _source.SetImmortal(true);
                    _source.ChangeFury(-_costFury);
                    _source.View.SetAnimation(_animationName, false, 0);

                    // Speed is distance over time, signed by facing: _moveRange 6 and _moveTime
                    // 0.5 give 12 per unit of time, negative when Direction.GetInt() is negative.
                    // Duration -1 leaves the effect open, so phase 2 has to dispel it.
                    _moveEffect = MoveEffect.Create(-1, _moveRange / _moveTime * _source.Direction.GetInt());
                    _source.AttachEffect(_moveEffect, ActionInfo);
                    _phase++;
                    break;
                case 2:
                    // Runs on every phase 2 update, so enemies that enter the zone mid-dash are
                    // still caught.
                    ApplyImpact();

                    if (_totalTime >= _moveTime)
                    {
                        _source.SetImmortal(false);
                        _moveEffect.Dispel();

                        // The heal grows with distinct targets: 3 enemies hit with _vampirismHpPct
                        // 5 passes 15 to GetPercentInt with HpMax, and no hits passes 0.
                        int amount = MathUtils.GetPercentInt(_source.HpMax, _personIds.Count * _vampirismHpPct);
                        _source.ApplyHeal(amount, ActionInfo);
                        // Raised when the dash ends, whether or not anyone was hit.
                        _eventManager.TriggerEvent(new PersonSkillHitEventData()
                        {
                            sourceId = _source.Id,
                            sourceGroupId = _source.GroupId,
                            skillName = name
                        });

                        _phase++;
                    }
                    break;
                case 3:
                    // Measured on the same _totalTime as _moveTime, so a _duration no larger than
                    // _moveTime ends phase 3 on its first update.
                    if (_totalTime >= _duration)
                    {
                        _phase = -1;
                    }
                    break;
            }
        }

        private void ApplyImpact()
        {
            // Worked out once per call and shared by every new target of that call.
            int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
            List<IPerson> persons = _targetsManager.GetEnemiesInDirectionZone(_source.Position.x, _source.Direction, _range, _source.GroupId);
            ActionInfo actionInfo = ActionInfo;
            foreach (IPerson person in persons)
            {
                // Only persons not yet recorded take damage and the optional effect; each gets its
                // own copy lasting _effectDuration.
                if (!_personIds.Contains(person.Id))
                {
                    _personIds.Add(person.Id);
                    person.ApplyDamage(damage, actionInfo);

                    if (_effect != null)
                    {
                        person.AttachEffect(_effect.Copy(_effectDuration), actionInfo);
                    }
                }
            }
        }

        public override bool IsCastConditionTrue()
        {
            // Casting also needs movement allowed, because the skill moves the caster.
            return _source.Fury >= _costFury && !_source.BanMove;
        }

        public override int GetCostFury()
        {
            return _costFury;
        }

        protected override void OnInterrupt()
        {
            // Immortality and the move effect are only still in place during phase 2; by phase 3
            // they have already been removed.
            if (_phase == 2)
            {
                _source.SetImmortal(false);
                _moveEffect.Dispel();
            }
            // Emptied here so that a later dash starts with no recorded hits.
            _personIds.Clear();
        }

        /// <summary>
        /// This and the other Change methods add the given delta to the stored value, so a negative
        /// value lowers it; ChangeEffect replaces the effect instead.
        /// </summary>
        public void ChangeDamagePct(float value) => _damagePct += value;

        public void ChangeRange(float value) => _range += value;

        public void ChangeEffect(Effect value) => _effect = value;

        public void ChangeEffectDuration(float value) => _effectDuration += value;

        public void SetAnimationName(string value)
        {
            // A null or empty name is ignored, so the current animation is kept.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            _animationName = value;
        }

        public void ChangeCostFury(int value) => _costFury += value;

        public void ChangeVampirismHpPct(float value) => _vampirismHpPct += value;

        #endregion
    }
}
