/*
 * Does all of a fury-costing enchant skill's work in a single update. It pays fury, attaches a
 * copy of _buff to the caster and heals a percent of max HP. If a debuff or a damage percent is
 * set, it then hits every enemy within _impactRange of the caster's x with damage based on the
 * caster's Damage, plus a debuff of random power. Last, it raises a skill-hit event. The buff copy
 * is kept in _attachedEffect, and IsCastConditionTrue refuses a recast until that copy reports
 * IsEnd. The Change methods let other code adjust the tuning values at runtime.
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
    [CreateAssetMenu(fileName = "Player2Enchant", menuName = "Data/Skill/Player2Enchant")]
    public class Player2Skill6 : Skill
    {
		[FormerlySerializedAs("costFury")] [SerializeField] private int _costFury;
		[FormerlySerializedAs("buff")] [SerializeField] private Effect _buff;
		[FormerlySerializedAs("buffDuration")] [MinValue(0), SerializeField] private float _buffDuration;
		[FormerlySerializedAs("healHpPct")] [MinValue(0), SerializeField] private float _healHpPct;
		[FormerlySerializedAs("impactRange")] [SerializeField] private float _impactRange;
		[FormerlySerializedAs("damagePct")] [SerializeField] private float _damagePct;
		[FormerlySerializedAs("debuff")] [SerializeField] private Effect _debuff;
		[FormerlySerializedAs("debuffDuration")] [SerializeField] private float _debuffDuration;
		[FormerlySerializedAs("debuffPower")] [RangeValue, SerializeField, MinValue(0)] private Vector2 _debuffPower;
		
		/// <summary>
		/// Holds the buff copy attached by the last cast; it is null before the first cast, and
		/// until then the recast check passes on fury alone.
		/// </summary>
		private Effect _attachedEffect;
		private ITargetsManager _targetsManager;
        public override bool IsChangeState => false;

        protected override void OnInit(Context context)
        {
            // Fetched once from the context; OnUpdate needs it for the enemy search.
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    _source.ChangeFury(-_costFury);

                    // A copy is made for each cast with the current _buffDuration, so that cast's
                    // end can be tracked through _attachedEffect.
                    _attachedEffect = _buff.Copy(_buffDuration);
                    _source.AttachEffect(_attachedEffect, ActionInfo);         
				
				    // A zero percentage skips the heal call entirely.
				    if (_healHpPct != 0)
                    {
                        _source.ApplyHeal(MathUtils.GetPercentInt(_source.HpMax, _healHpPct), ActionInfo);
                    }
				
				    // The enemy search runs only when there is something to deliver; with no
				    // debuff and a zero damage percent, no enemy is touched.
				    if((_debuff != null) || (_damagePct != 0))
                    {
                        List<IPerson> enemies = _targetsManager.GetEnemiesInZone(_source.Position.x, _impactRange, _source.GroupId);
                        foreach(IPerson enemy in enemies)
                        {
                            // The damage depends only on the caster, so every enemy in range gets
                            // the same value. ApplyDamage is still called for each enemy when
                            // _damagePct is zero, as long as a debuff is set.
                            int damage = MathUtils.GetPercentInt(_source.Damage, _damagePct);
                            enemy.ApplyDamage(damage, ActionInfo);
                            if (_debuff != null)
                            {
                                // Each enemy gets its own copy, with a power drawn by Random.Range
                                // between _debuffPower.x and _debuffPower.y; for floats both ends
                                // are inclusive, so equal ends give a fixed power.
                                enemy.AttachEffect(_debuff.Copy(_debuffDuration, UnityEngine.Random.Range(_debuffPower.x, _debuffPower.y)), ActionInfo);
                            }
                        }
                    }

                    _eventManager.TriggerEvent(new PersonSkillHitEventData()
                    {
                        sourceId = _source.Id,
                        sourceGroupId = _source.GroupId,
                        skillName = name
                    });

                    // Finishing in the same update means the skill has no timed phases.
                    _phase = -1;
                    break;
            }
        }

        #region Mutation
        /// <summary>
        /// These mutators add deltas to the numeric settings and replace the effect references
        /// outright; none of them clamps the result.
        /// </summary>
        public void ChangeBuffDuration(float value)
        {
            _buffDuration += value;
        }

        public void ChangeBuff(Effect value)
        {
            _buff = value;
        }

        public void ChangeDebuffDuration(float value)
        {
            _debuffDuration += value;
        }

        public void ChangeDamagePct(float value)
        {
            _damagePct += value;
        }

        /// <summary>
        /// With a null debuff the enemy pass delivers damage only, and it is skipped entirely if
        /// _damagePct is also zero.
        /// </summary>
        public void ChangeDebuff(Effect value)
        {
            _debuff = value;
        }

        public void ChangeDebuffPower(Vector2 value)
        {
            // Adds componentwise, shifting both ends of the random power range.
            _debuffPower += value;
        }

        public void ChangeCostFury(int value)
        {
            _costFury += value;
        }

        public void ChangeHealHpPct(float value)
        {
            _healHpPct += value;
        }

        #endregion
        public override bool IsCastConditionTrue()
        {
            // A cast needs enough fury and no live buff from an earlier cast: either none has been
            // attached yet or the last copy has ended.
            return (_source.Fury >= _costFury) && ((_attachedEffect == null) || _attachedEffect.IsEnd);
        }

        public override int GetCostFury()
        {
            return _costFury;
        }
    }
}
