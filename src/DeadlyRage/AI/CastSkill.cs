/*
 * Behaviour tree action that asks the owning person to cast a configured skill and can wait until
 * the cast ends. Start looks the skill up on the person by the asset's name. If the cast is
 * allowed, Start issues a CastCommand and subscribes to the skill's end and interrupt events.
 * Those callbacks move _state, and Update maps _state to a status. End removes the handlers and,
 * if the node is still waiting on a running cast that can be interrupted, interrupts it.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
namespace TorvaRio.DeadlyRage.AI
{
    [Serializable]
    [NodeInfo(category = "Action/AI/")]
    public class CastSkill : AIAction
    {
        [FormerlySerializedAs("skillName")]
        [SerializeField]
        [Required]
        private Skill _skillName;
        /// <summary>
        /// Set by Start and by the skill callbacks, and read by Update and End.
        /// </summary>
        private CastSkillState _state;

        [FormerlySerializedAs("waitForEnd")]
        [SerializeField]
        private bool _waitForEnd = true;

        /// <summary>
        /// When true, a cast that could not start or was interrupted still reports Success instead
        /// of Failure.
        /// </summary>
        [FormerlySerializedAs("alwaysSuccess")]
        [SerializeField]
        private bool _alwaysSuccess = true;

        public override string Name
        {
            get { return $"Cast Skill({(_skillName != null ? _skillName.name : "None")}) "; }
        }
        public override Status Start()
        {
            IPerson person = AI.Person;
            Skill skill = null;
            if (_skillName != null)
            {
                // The serialized asset supplies only a name; the events below are hooked on the
                // person's own instance of the skill.
                skill = person.GetSkill(_skillName.name);
            }

            if (skill == null)
            {
                return Status.Error(id, "Skill not found");
            }

            // Only Result is read here; a skill the person lacks has already returned an error
            // above.
            if (person.CheckCanCast(skill.name).Result)
            {
                person.ExecuteCommand(new CastCommand
                {
                    SkillName = skill.name,
                    Direction = person.Direction,
                    onInterrupt = OnSkillInterrupt
                });

                // The same interrupt handler is given both to the command and to the skill's
                // event.
                skill.OnInterruptEvent += OnSkillInterrupt;
                skill.OnEndEvent += OnSkillEnd;

                _state = CastSkillState.Cast;
            }
            else
            {
                _state = CastSkillState.CantCast;
            }

            // Ready is returned even when casting was refused; Update reports the outcome.
            return Status.Ready;
        }

        private void OnSkillInterrupt()
        {
            _state = CastSkillState.Interrupt;
        }

        private void OnSkillEnd()
        {
            _state = CastSkillState.End;
        }

        public override Status Update()
        {
            // Without waiting, every Update succeeds at once whatever _state holds, including
            // CantCast.
            if (!_waitForEnd)
            {
                return Status.Success;
            }


            switch (_state)
            {
                case CastSkillState.CantCast:
                    return _alwaysSuccess ? Status.Success : Status.Failure;
                case CastSkillState.Cast:
                    return Status.Running;
                case CastSkillState.End:
                    return Status.Success;
                case CastSkillState.Interrupt:
                    return _alwaysSuccess ? Status.Success : Status.Failure;
            }

            // Thrown for any state not handled above.
            throw new Exception();
        }

        public override void End()
        {
            IPerson person = AI.Person;
            // CantCast never subscribed, so only these states unsubscribe; the skill is looked up
            // again by name.
            if (_state == CastSkillState.End ||
                _state == CastSkillState.Interrupt ||
                _state == CastSkillState.Cast)
            {
                var skill = person.GetSkill(_skillName.name);
                skill.OnInterruptEvent -= OnSkillInterrupt;
                skill.OnEndEvent -= OnSkillEnd;
                // Leaving the node early (e.g. a higher-priority branch aborts it) also stops a
                // still-running interruptible skill; a fire-and-forget cast runs on, and an ended or
                // interrupted one is left alone.
                if (_waitForEnd && _state == CastSkillState.Cast && skill.IsInterruptible)
                {
                    skill.Interrupt();
                }
            }
        }

        private enum CastSkillState
        {
            CantCast,
            Cast,
            End,
            Interrupt
        }
    }
}
