/*
 * Behaviour-tree action that steers the AI's fighter relative to a target by issuing one move or
 * turn command per tick. The target is the current target, a named person, a point or a block.
 * Each Update recomputes a signed X offset from the fighter to that target. The move type then
 * decides whether the goal is met: standing on the spot, being within a distance, being at least a
 * distance away, or only facing the target. Init wires the managers and the distance variable, and
 * Start resolves the distance once per run.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Action/AI/")]
    public class MoveTo : AIAction
    {
        private ICombatManager _combatManager;
        private ITargetsManager _targetsManager;
        /// <summary>
        /// Resolved in Start so that Update does not re-evaluate the variable every tick.
        /// </summary>
        private float _distanceValue;
        
        [FormerlySerializedAs("targetType")] [SerializeField]
        private BehaviorAITargetType _targetType;

        /// <summary>
        /// Hidden for target types that need no id; Update rejects those types with an error,
        /// except Target.
        /// </summary>
        [FormerlySerializedAs("targetId")] [SerializeField, HideIf(nameof(_targetType), BehaviorAITargetType.AllNotTarget), HideIf(nameof(_targetType), BehaviorAITargetType.Enemy), HideIf(nameof(_targetType), BehaviorAITargetType.EnemyNotTarget), HideIf(nameof(_targetType), BehaviorAITargetType.Target)]
        private string _targetId = string.Empty;

        [FormerlySerializedAs("moveType")] [SerializeField]
        private MoveToType _moveType = MoveToType.AllowLess;

        /// <summary>
        /// Ignored by AtPosition and LookAt, but Start still checks it for every move type, so it
        /// must be resolvable even then.
        /// </summary>
        [FormerlySerializedAs("distance")] [SerializeField, HideIf(nameof(_moveType), MoveToType.AtPosition), HideIf(nameof(_moveType), MoveToType.LookAt), VariableInfo(canBeFunction = true)]
        private FloatVar _distance;

        public override string Name => $"Move to {_targetType}({(_targetType == BehaviorAITargetType.Person || _targetType == BehaviorAITargetType.Block || _targetType == BehaviorAITargetType.Point ? _targetId.ToString() : string.Empty)}), {_moveType}({(_moveType == MoveToType.AllowLess || _moveType == MoveToType.AllowMore ? _distance.ToPrettyString() : string.Empty)})";
        
        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
            _targetsManager = context.Get<ITargetsManager>();
            _distance.Init(Owner, context);
        }

        public override Status Start()
        {
            // A variable that cannot be resolved ends the node with an error before GetValue is
            // called.
            if (!_distance.CanGetValue(Owner, false))
            {
                return Status.Error(id, "Field(distance) is invalid");
            }
            
            _distanceValue = _distance.GetValue(Owner);
            return Status.Ready;
        }

        public override Status Update()
        {
            var person = AI.Person;
            if (!person.CanMove)
            {
                return Status.Failure;
            }
            
            // For points and blocks this is target X minus fighter X, so a positive value means
            // the target lies at a larger X.
            float targetPosX = 0;
            switch (_targetType)
            {
                case BehaviorAITargetType.Target:
                    var target = _targetsManager.GetPerson(AI.TargetId);
                    if (target == null)
                    {
                        return Status.Error(id, "Target in null");
                    }
                    // Measured to the target's body edge, or to its centre when inside the body.
                    targetPosX = target.GetDistance(person.Position.x, true, true);
                    break;
                case BehaviorAITargetType.Person:
                    var targetPerson = _targetsManager.GetPerson(_targetId);
                    if (targetPerson == null)
                    {
                        return Status.Error(id, $"Person({_targetId}) not found");
                    }
                    targetPosX = targetPerson.GetDistance(person.Position.x, true, true);
                    break;
                case BehaviorAITargetType.Point:
                    var point = _targetsManager.GetPoint(_targetId);
                    if (point == null)
                    {
                        return Status.Error(id, $"Point({_targetId}) not found");
                    }
                    targetPosX = point.X - person.Position.x;
                    break;
                case BehaviorAITargetType.Block:
                    var block = _targetsManager.GetBlock(_targetId);
                    if (block == null)
                    {
                        return Status.Error(id, $"Block({_targetId}) not found");
                    }
                    targetPosX = block.Position.x - person.Position.x;
                    break;
                case BehaviorAITargetType.EnemyNotTarget:
                case BehaviorAITargetType.AllNotTarget:
                case BehaviorAITargetType.Enemy:
                    // These target types are not supported by this node and end it with an error.
                    return Status.Error(id, "Field(targetType) is invalid");
            }

            float move;
            switch (_moveType)
            {
                case MoveToType.AtPosition:
                    // The fighter counts as arrived within half a tick's travel, which is speed
                    // times the fixed step divided by two.
                    if (Mathf.Abs(targetPosX) <= person.MoveSpeed * _combatManager.FixedDeltaTime / 2)
                    {
                        return Status.Success;
                    }
                    // Multiplying by the facing sign makes move positive when the target is ahead,
                    // which drives the forward-or-turn branch below.
                    move = targetPosX * person.Direction.GetInt();
                    break;
                case MoveToType.AllowLess:
                    if (Mathf.Abs(targetPosX) <= _distanceValue)
                    {
                        // Already close enough: succeed if facing the target or standing exactly
                        // on it, otherwise turn to face it.
                        if (targetPosX * person.Direction.GetInt() >= 0)
                        {
                            return Status.Success;
                        }
                        move = -1;
                    }
                    else
                    {
                        // Aims at the point _distanceValue short of the target. Example: offset 10
                        // and distance 3 leave 7 to cover, and offset -10 gives -7; both become
                        // positive once multiplied by a facing sign that matches.
                        move = (targetPosX - _distanceValue * Mathf.Sign(targetPosX)) * person.Direction.GetInt();
                    }
                    break;
                case MoveToType.AllowMore:
                    // Already far enough, whichever way the fighter faces.
                    if (Mathf.Abs(targetPosX) >= _distanceValue)
                    {
                        return Status.Success;
                    }
                    // For AllowMore, being too close while facing the target gives a negative move:
                    // the fighter turns away and walks off on later ticks.
                    move = (targetPosX - _distanceValue * Mathf.Sign(targetPosX)) * person.Direction.GetInt();
                    break;
                case MoveToType.LookAt:
                    // Any negative value would do here; it only selects the turn branch when the
                    // fighter is not yet facing the target.
                    move = -1;
                    if (targetPosX * person.Direction.GetInt() >= 0)
                    {
                        return Status.Success;
                    }
                    break;
                // Reached only for a move type outside the four handled cases.
                default: throw new System.Exception();
            }

            // Zero counts as ahead, so a fighter exactly aligned still steps forward.
            if (move >= 0)
            {
                person.ExecuteCommand(new MoveCommand { direction = person.Direction });
            }
            else
            {
                person.ExecuteCommand(new LookAtCommand { Turn = true });
            }

            return Status.Running;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            MoveTo copy = (MoveTo)base.Copy(owner);
            // The copied node gets its FloatVar from _distance.Copy() rather than this node's
            // reference.
            copy._distance = _distance.Copy();
            return copy;
        }
        
        public override void OnValidate()
        {
            if (_distance == null)
            {
                // A null distance becomes a constant 0, so Init and Start have an object to call.
                _distance = FloatVar.CreateConstant(0);
            }
        }
    }
}
