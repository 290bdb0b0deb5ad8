/*
 * Summons a person in front of the caster as a phase state machine. Phase 1 pays _costFury and
 * starts the animation, phase 2 spawns at _spawnTime, and phase 3 ends the cast at _duration.
 * _spawnPersonIds keeps the ids of this skill's summons in spawn order. Before each spawn, ids of
 * dead or missing persons are dropped. If the list is then full at _spawnPersonMaxCount, the
 * oldest summon is killed to make room for the new one.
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
    [CreateAssetMenu(fileName = "Player2Summon", menuName = "Data/Skill/Player2Summon")]
    public class Player2Skill4 : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField]
        private float _duration;

        [FormerlySerializedAs("interruptTime")] [SerializeField]
        private float _interruptTime;

        [FormerlySerializedAs("canTurnTime")] [SerializeField] [RangeValue]
        private Vector2 _canTurnTime;

        [FormerlySerializedAs("range")] [SerializeField]
        private float _range;

        [FormerlySerializedAs("spawnTime")] [SerializeField]
        private float _spawnTime;

        [FormerlySerializedAs("animationName")] [SerializeField]
        private string _animationName;

        [FormerlySerializedAs("costFury")] [SerializeField] [MinValue(0)]
        private int _costFury;

        [FormerlySerializedAs("spawnPerson")] [Required] [SerializeField]
        private PersonData _spawnPerson;

        /// <summary>
        /// Passed into each summon's init data along with the caster's Damage.
        /// </summary>
        [FormerlySerializedAs("spawnPersonDamageMultiplier")] [SerializeField]
        private float _spawnPersonDamageMultiplier = 1f;

        /// <summary>
        /// With 2, a third summon replaces the oldest of the first two.
        /// </summary>
        [FormerlySerializedAs("spawnPersonMaxCount")] [SerializeField]
        private int _spawnPersonMaxCount = 2;

        [FormerlySerializedAs("spawnPersonLifeTime")] [MinValue(0)] [SerializeField]
        private float _spawnPersonLifeTime;

        /// <summary>
        /// Oldest first; entries are pruned only when the next summon is about to spawn.
        /// </summary>
        private List<string> _spawnPersonIds;
        private int _iconIndex;
        private int _spawnPersonIndex;

        private ITargetsManager _targetsManager;
        private ICombatManager _combatManager;

        protected override void OnInit(Context context)
        {
            _spawnPersonIds = new List<string>();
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
                    AddProcess(new CanTurnProcess(this, _canTurnTime));
                    _source.ChangeFury(-_costFury);
                    _source.View.SetAnimation(_animationName);
                    _phase++;
                    break;

                case 2:
                    if (_totalTime >= _spawnTime)
                    {
                        // RemoveAt(i--) steps the index back so the element shifted into slot i is
                        // also checked: with ids [a, b] and a dead, b moves to slot 0 and is still
                        // checked.
                        for (int i = 0; i < _spawnPersonIds.Count; i++)
                        {
                            IPerson spawnPerson = _targetsManager.GetPerson(_spawnPersonIds[i]);
                            if (spawnPerson == null || spawnPerson.IsDead())
                            {
                                _spawnPersonIds.RemoveAt(i--);
                            }
                        }

                        // After pruning, a full list evicts slot 0, the oldest, which is still
                        // alive because dead entries were just removed.
                        if (_spawnPersonIds.Count == _spawnPersonMaxCount)
                        {
                            IPerson spawnPerson = _targetsManager.GetPerson(_spawnPersonIds[0]);
                            _spawnPersonIds.RemoveAt(0);
                            spawnPerson.Dead(false);
                        }

                        // Placed _range along the caster's facing, facing the same way, in the
                        // caster's group.
                        IPerson person = _combatManager.Spawn(_spawnPerson, new PersonInitData(string.Empty)
                        {
                            x = _source.Position.x + _range * _source.Direction.GetInt(),
                            groupId = _source.GroupId,
                            direction = _source.Direction,
                            isSpawn = true,
                            damage = _source.Damage,
                            damageMultiplier = _spawnPersonDamageMultiplier
                        });

                        // A lifetime of 0 attaches no suicide effect, so the summon remains until
                        // killed or evicted.
                        if (_spawnPersonLifeTime != 0f)
                        {
                            // The effect's ActionInfo names the summon as its source.
                            ActionInfo actionInfo = new ActionInfo
                            {
                                sourcePosition = person.Position.x,
                                sourceId = person.Id,
                                actionName = name,
                                groupId = person.GroupId
                            };
                            person.AttachEffect(SuicideEffect.Create(_spawnPersonLifeTime), actionInfo);
                        }

                        // Recorded so later casts can prune or evict this summon.
                        _spawnPersonIds.Add(person.Id);

                        // Raised after every spawn, whether or not an older summon was evicted.
                        _eventManager.TriggerEvent(new PersonSkillHitEventData
                        {
                            sourceId = _source.Id,
                            sourceGroupId = _source.GroupId,
                            skillName = name
                        });

                        _phase++;
                    }
                    break;

                case 3:
                    if (_totalTime >= _duration)
                    {
                        _phase = -1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only later summons use the new data; summons already tracked stay in _spawnPersonIds and
        /// still count toward the limit.
        /// </summary>
        public void ChangeSpawnPerson(PersonData personData)
        {
            _spawnPerson = personData;
        }
        
        /// <summary>
        /// The Change methods add a signed delta to the matching configured value.
        /// </summary>
        public void ChangeSpawnPersonLifeTime(float value)
        {
            _spawnPersonLifeTime += value;
        }
        
        public void ChangeSpawnPersonDamageMultiplier(float value)
        {
            _spawnPersonDamageMultiplier += value;
        }
        
        public void ChangeCostFury(int value)
        {
            _costFury += value;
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
    }
}
