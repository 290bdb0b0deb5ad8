/*
 * Behaviour tree action nodes for scripted combat: they spawn or reposition a person, wait for a
 * tutorial action, wait for an integer to change, or win the fight. Each node pulls its services
 * from the Context in Init. Nodes that hold FloatVar or IntegerVar fields initialise them against
 * Owner and replace them in Copy with each variable's own Copy result. OnValidate creates
 * constants for any of these fields that are null.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class Spawn : ActionNode
    {
        /// <summary>
        /// Distance from the camera X at which a person appears when no point is given; it is added
        /// on the right and subtracted on the left.
        /// </summary>
        private const float SpawnDistance = 17.86f;

        /// <summary>
        /// FormerlySerializedAs lets data saved under the names given in the attribute load into
        /// these fields.
        /// </summary>
        [FormerlySerializedAs("person")] [SerializeField] [AssetsOnly]
        private PersonData _person;

        [FormerlySerializedAs("direction")] [SerializeField]
        private Direction _direction;

        [FormerlySerializedAs("offset")] [SerializeField] [VariableInfo(canBeFunction = true)]
        private FloatVar _offset;

        [FormerlySerializedAs("personDirection")] [SerializeField]
        private Direction _personDirection;

        [FormerlySerializedAs("pointId")] [SerializeField]
        private string _pointId = string.Empty;

        [FormerlySerializedAs("spawnY")] [SerializeField]
        private float _spawnY = -1f;

        [FormerlySerializedAs("groupId")] [SerializeField]
        private int _groupId;

        [FormerlySerializedAs("personId")] [SerializeField]
        private string _personId = string.Empty;

        [FormerlySerializedAs("personTag")] [SerializeField]
        private string _personTag = string.Empty;

        [FormerlySerializedAs("spawnAnimation")] [SerializeField]
        private bool _spawnAnimation = false;

        private ICombatManager _combatManager;
        private ITargetsManager _targetsManager;

        /// <summary>
        /// Editor label built from the fields; with no person, id or point it reads like "Spawn
        /// None, group 0, in Left of the screen, offset …, person direction Left".
        /// </summary>
        public override string Name => $"Spawn {(_person == null ? "None" : _person.name)}" +
                                       $"{(_personId != string.Empty ? ", id " + _personId : string.Empty)}" +
                                       $"{", group " + _groupId}" +
                                       $"{(_pointId != string.Empty ? ", in point " + _pointId : ", in " + _direction + " of the screen")}" +
                                       $"{", offset " + _offset.ToPrettyString()}" +
                                       $"{", person direction " + _personDirection}";

        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
            _targetsManager = context.Get<ITargetsManager>();
            _offset.Init(Owner, context);
        }

        public override Status Update()
        {
            // A missing PersonData is accepted only for the player's id; any other spawn without
            // data fails with an error status.
            if (_person == null && _personId != _combatManager.PlayerName)
            {
                return Status.Error(id, $"Field(person) is null and Field(personId) is not PlayerName");
            }

            float xPosition;
            // An empty _pointId means placement relative to the camera.
            if (_pointId == string.Empty)
            {
                float cameraX = _combatManager.CombatCamera.X;
                // Camera X 5 with Right gives 22.86 before the offset.
                xPosition = cameraX + (_direction == Direction.Right ? SpawnDistance : -SpawnDistance);
            }
            else
            {
                Point point = _targetsManager.GetPoint(_pointId);
                if (point == null)
                {
                    return Status.Error(id, $"Point({_pointId}) not found");
                }

                xPosition = point.X;
            }

            // The offset is checked before use, so an invalid variable returns an error instead of
            // moving the spawn.
            if (!_offset.CanGetValue(Owner))
            {
                return Status.Error(id, $"Field(offset) is invalid");
            }

            xPosition += _offset.GetValue(Owner);

            // An existing person with this id is set up in place, so running the node again moves
            // that person instead of spawning a second one.
            IPerson existPerson = _targetsManager.GetPerson(_personId);
            if (existPerson is null)
            {
                _combatManager.Spawn(_person, new PersonInitData(_personId)
                {
                    tag = _personTag,
                    x = xPosition,
                    y = _spawnY,
                    groupId = _groupId,
                    direction = _personDirection,
                    isSpawn = _spawnAnimation
                });
            }
            else
            {
                existPerson.ToSetup(xPosition, _groupId, _personDirection);
            }

            // The node completes within one Update.
            return Status.Success;
        }

        /// <summary>
        /// Gives the copy its own offset variable from _offset.Copy().
        /// </summary>
        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (Spawn) base.Copy(owner);
            copy._offset = _offset.Copy();
            return copy;
        }

        /// <summary>
        /// Ensures a constant offset exists, so Name, Init and Update can use it.
        /// </summary>
        public override void OnValidate()
        {
            if (_offset == null)
            {
                _offset = FloatVar.CreateConstant();
            }
        }
    }

    [Serializable]
    [NodeInfo(category = "Action/Triggers/", icon = "TutorialWaitSkill")]
    public class TutorialWaitSkill : ActionNode
    {
        [FormerlySerializedAs("actionType")] [SerializeField]
        private PlayerActionType _actionType;

        [FormerlySerializedAs("skill")] [SerializeField]
        private Skill _skill;

        [FormerlySerializedAs("fixedDirection")] [SerializeField]
        private bool _fixedDirection;

        [FormerlySerializedAs("direction")] [SerializeField]
        private Direction _direction;

        /// <summary>
        /// Set by Start and cleared by the tutorial manager through OnSuccess; Update reports
        /// Running until then.
        /// </summary>
        private bool _wait;
        private ITutorialManager _tutorialManager;

        public override string Name => $"Tutorial wait for use {_actionType}{(_actionType == PlayerActionType.Skill ? $"({_skill})" : string.Empty)}";

        public override void Init(Context context)
        {
            _tutorialManager = context.Get<ITutorialManager>();
        }

        /// <summary>
        /// Registers OnSuccess with the tutorial manager for the chosen action and returns Ready;
        /// completion comes later through the callback.
        /// </summary>
        public override Status Start()
        {
            switch (_actionType)
            {
                case PlayerActionType.Skill:
                    // With _fixedDirection, _direction is passed along to the manager's wait.
                    if (_fixedDirection)
                    {
                        _tutorialManager.WaitForCast(_skill, _direction, OnSuccess);
                    }
                    else
                    {
                        _tutorialManager.WaitForCast(_skill, OnSuccess);
                    }

                    break;
                case PlayerActionType.Move:
                    _tutorialManager.WaitForMove(OnSuccess);
                    break;
                case PlayerActionType.Item:
                    _tutorialManager.WaitForItem(OnSuccess);
                    break;
            }

            _wait = true;
            return Status.Ready;
        }

        public override Status Update()
        {
            return _wait ? Status.Running : Status.Success;
        }

        private void OnSuccess()
        {
            _wait = false;
        }
    }

    /// <summary>
    /// Waits until an integer variable has moved by a set amount from its value at Start.
    /// </summary>
    [Serializable]
    [NodeInfo(category = "Action/Common/")]
    public class WaitForIntegerChange : ActionNode
    {
        [FormerlySerializedAs("value")] [SerializeField] [VariableInfo(canBeFunction = true)]
        private IntegerVar _value;

        [FormerlySerializedAs("changeBy")] [SerializeField]
        private IntegerVar _changeBy;

        private int _startValue;
        private int _startChangeBy;

        public override string Name => $"On {_value.ToPrettyString()} change by {_changeBy.ToPrettyString()}";

        public override void Init(Context context)
        {
            _value.Init(Owner, context);
            _changeBy.Init(Owner, context);
        }

        public override Status Start()
        {
            _startValue = _value.GetValue(Owner);
            // Both values are captured once, so later changes to _changeBy do not move the goal.
            _startChangeBy = _changeBy.GetValue(Owner);
            return Status.Ready;
        }

        public override Status Update()
        {
            int value = _value.GetValue(Owner);
            // A negative change waits for a drop: start 10 with changeBy -3 succeeds at 7 or
            // below, and changeBy 0 succeeds at once unless the value has fallen.
            if (_startChangeBy < 0)
            {
                return value <= _startValue + _startChangeBy ? Status.Success : Status.Running;
            }

            return value >= _startValue + _startChangeBy ? Status.Success : Status.Running;
        }

        public override void End()
        {
            // Zeroed on end; Start captures fresh values on the next run.
            _startValue = 0;
            _startChangeBy = 0;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (WaitForIntegerChange) base.Copy(owner);
            copy._value = _value.Copy();
            copy._changeBy = _changeBy.Copy();
            return copy;
        }

        public override void OnValidate()
        {
            if (_value == null)
            {
                _value = IntegerVar.CreateConstant();
            }
            if (_changeBy == null)
            {
                _changeBy = IntegerVar.CreateConstant();
            }
        }
    }
    
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class Win : ActionNode
    {
        private ICombatManager _combatManager;
        public override string Name => "Win";

        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
        }

        /// <summary>
        /// Calls Win on every Update and reports success each time.
        /// </summary>
        public override Status Update()
        {
            _combatManager.Win();
            return Status.Success;
        }
    }
}
