/*
 * Runs a teleport as a phase state machine. The caster becomes immortal, pays fury and may spawn a
 * temporary person, then optionally damages around itself at _beforeTeleportDamageTime. Between
 * _teleportStartTime and _teleportEndTime it is hidden and slides _teleportDistance along its
 * facing. It then reappears, optionally damages around its new position, and the cast ends at
 * _duration. A damage phase whose percentage is zero is skipped by setting _phase directly.
 * Immortality, invisibility and the move effect are all switched off in phase 4, and OnInterrupt
 * undoes whichever of them are still on for the phase reached.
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
    [CreateAssetMenu(fileName = "Player2Teleportation", menuName = "Data/Skill/Player2Teleportation")]
    public class Player2Skill3 : Skill
    {
        [FormerlySerializedAs("costFury")] [MinValue(0)] [SerializeField]
        private int _costFury;

        [FormerlySerializedAs("duration")] [SerializeField]
        private float _duration;

        [FormerlySerializedAs("interruptTime")] [SerializeField]
        private float _interruptTime;

        [FormerlySerializedAs("animationName")] [SerializeField]
        private string _animationName;

        [FormerlySerializedAs("spawnPerson")] [SerializeField]
        private PersonData _spawnPerson;

        [FormerlySerializedAs("spawnPersonDistance")] [SerializeField]
        private float _spawnPersonDistance;

        [FormerlySerializedAs("spawnPersonLifeTime")] [SerializeField]
        private float _spawnPersonLifeTime;

        [FormerlySerializedAs("beforeTeleportDamageTime")] [SerializeField] [MinValue(0)]
        private float _beforeTeleportDamageTime;

        [FormerlySerializedAs("beforeTeleportDamageRange")] [SerializeField] [MinValue(0)]
        private float _beforeTeleportDamageRange;

        [FormerlySerializedAs("beforeTeleportDamagePct")] [SerializeField] [MinValue(0)]
        private float _beforeTeleportDamagePct;

        [FormerlySerializedAs("teleportStartTime")] [SerializeField] [MinValue(0)]
        private float _teleportStartTime;

        [FormerlySerializedAs("teleportDistance")] [SerializeField]
        private float _teleportDistance;

        [FormerlySerializedAs("teleportEndTime")] [SerializeField] [MinValue(0)]
        private float _teleportEndTime;

        [FormerlySerializedAs("afterTeleportDamageTime")] [SerializeField] [MinValue(0)]
        private float _afterTeleportDamageTime;

        [FormerlySerializedAs("afterTeleportDamageRange")] [SerializeField] [MinValue(0)]
        private float _afterTeleportDamageRange;

        [FormerlySerializedAs("afterTeleportDamagePct")] [SerializeField] [MinValue(0)]
        private float _afterTeleportDamagePct;
        /// <summary>
        /// Kept so phase 4 or OnInterrupt can Dispel the movement started in phase 3.
        /// </summary>
        private Effect _moveEffect;
        /// <summary>
        /// Id of the person spawned by the previous cast, looked up so it is killed before a new
        /// one appears.
        /// </summary>
        private string _spawnPersonId;

        private ITargetsManager _targetsManager;
        private ICombatManager _combatManager;

        protected override void OnInit(Context context)
        {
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
                    // Immortality starts here and is cleared in phase 4 or by OnInterrupt.
                    _source.SetImmortal(true);
                    _source.ChangeFury(-_costFury);
                    _source.View.SetAnimation(_animationName);

                    // Spawning needs both a PersonData and a positive lifetime, so a lifetime of 0
                    // turns it off.
                    if (_spawnPerson != null && _spawnPersonLifeTime > 0f)
                    {
                        IPerson spawnPerson = _targetsManager.GetPerson(_spawnPersonId);
                        
                        if (spawnPerson != null)
                        {
                            spawnPerson.Dead();
                        }

                        // Placed _spawnPersonDistance along the caster's facing, turned back
                        // toward the caster, in the caster's group and with the caster's Damage.
                        IPerson person = _combatManager.Spawn(_spawnPerson, new PersonInitData(string.Empty)
                        {
                            x = _source.Position.x + _spawnPersonDistance * _source.Direction.GetInt(),
                            groupId = _source.GroupId,
                            direction = _source.Direction.Reverse(),
                            isSpawn = true,
                            damage = _source.Damage
                        });

                        // The suicide effect names the spawned person as its source, not the
                        // caster.
                        ActionInfo actionInfo = new ActionInfo
                        {
                            sourcePosition = person.Position.x,
                            sourceId = person.Id,
                            actionName = name,
                            groupId = person.GroupId
                        };
                        person.AttachEffect(SuicideEffect.Create(_spawnPersonLifeTime), actionInfo);
                        _spawnPersonId = person.Id;
                    }
                    
                    // With no pre-teleport damage, phase 2 is skipped and the next update waits
                    // for _teleportStartTime.
                    if (_beforeTeleportDamagePct == 0f)
                    {
                        _phase = 3;
                        break;
                    }
                    _phase++;
                    break;

                case 2:
                    if (_totalTime >= _beforeTeleportDamageTime)
                    {
                        // GetEnemiesInZone takes no facing, only the caster's position and
                        // _beforeTeleportDamageRange.
                        List<IPerson> targets = _targetsManager.GetEnemiesInZone(_source.Position.x, _beforeTeleportDamageRange, _source.GroupId);
                        int damage = _source.Damage.GetPercentInt(_beforeTeleportDamagePct);
                        foreach (IPerson target in targets)
                        {
                            target.ApplyDamage(damage, ActionInfo);
                        }
                        _phase++;
                    }
                    break;

                case 3:
                    if (_totalTime >= _teleportStartTime)
                    {
                        _source.Visible = false;
                        // Speed spreads _teleportDistance over the teleport window, signed by the
                        // caster's facing: 6 units between 0.2 and 0.5 gives 20. The effect is
                        // removed by Dispel in phase 4 or OnInterrupt.
                        _moveEffect = MoveEffect.Create(-1f, _teleportDistance / (_teleportEndTime - _teleportStartTime) * _source.Direction.GetInt());
                        _source.AttachEffect(_moveEffect, ActionInfo);
                        _phase++;
                    }
                    break;

                case 4:
                    if (_totalTime >= _teleportEndTime)
                    {
                        // Reappearing undoes what phases 1 and 3 switched on, before any
                        // post-teleport damage.
                        _source.Visible = true;
                        _source.SetImmortal(false);
                        _moveEffect.Dispel();
                        _eventManager.TriggerEvent(new PersonSkillHitEventData
                        {
                            sourceId = _source.Id,
                            sourceGroupId = _source.GroupId,
                            skillName = name
                        });

                        // Skips phase 5 when no post-teleport damage is configured.
                        if (_afterTeleportDamagePct == 0f)
                        {
                            _phase = 6;
                            break;
                        }
                        _phase++;
                    }
                    break;

                case 5:
                    if (_totalTime >= _afterTeleportDamageTime)
                    {
                        // Reads the caster's position after the move, so this hits around the
                        // arrival point.
                        List<IPerson> targets = _targetsManager.GetEnemiesInZone(_source.Position.x, _afterTeleportDamageRange, _source.GroupId);
                        int damage = _source.Damage.GetPercentInt(_afterTeleportDamagePct);
                        foreach (IPerson target in targets)
                        {
                            target.ApplyDamage(damage, ActionInfo);
                        }
                        _phase++;
                    }
                    break;

                case 6:
                    if (_totalTime >= _duration)
                    {
                        _phase = -1;
                    }
                    break;
            }
        }

        protected override void OnInterrupt()
        {
            // _phase holds the next phase to run; values 2 to 4 mean phase 1 made the caster
            // immortal and phase 4 has not yet cleared it.
            if (_phase > 1 && _phase < 5)
            {
                _source.SetImmortal(false);
            }
            
            // Only at phase 4 is the caster hidden with _moveEffect attached: at phase 3 the
            // effect is not yet created, and from phase 5 on it is already removed.
            if (_phase == 4)
            {
                _source.Visible = true;
                _moveEffect.Dispel();
            }
        }

        /// <summary>
        /// Null or empty names are ignored, keeping the current animation.
        /// </summary>
        public void SetAnimationName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            _animationName = value;
        }

        /// <summary>
        /// The Change methods add a signed delta to the matching configured value.
        /// </summary>
        public void ChangeCostFury(int value)
        {
            _costFury += value;
        }
        
        public void ChangeSpawnPersonLifeTime(float value)
        {
            _spawnPersonLifeTime += value;
        }
        
        public void ChangeTeleportDistance(float value)
        {
            _teleportDistance += value;
        }
        
        public void ChangeBeforeTeleportDamagePct(float value)
        {
            _beforeTeleportDamagePct += value;
        }
        
        public void ChangeAfterTeleportDamagePct(float value)
        {
            _afterTeleportDamagePct += value;
        }

        /// <summary>
        /// Besides enough fury, the caster must not be banned from moving, since the skill moves
        /// it.
        /// </summary>
        public override bool IsCastConditionTrue()
        {
            return _source.Fury >= _costFury && !_source.BanMove;
        }

        public override int GetCostFury()
        {
            return _costFury;
        }
    }
}
