/*
 * Behaviour-tree condition that measures a horizontal distance between a target and a source and
 * compares it with _value. The target is a point or person; the source is a person, the camera, a
 * point or a block. Update first finds the target's X through GetTargetX and derives a signed
 * offset from the source. It then either takes the absolute value of that offset or, with _toward,
 * keeps only offsets on the side given by _value's sign. Finally it tests the result against
 * abs(_value) using _compareType. A missing target, or a named source that cannot be found, is an
 * Error; a source search that finds nothing yields float.MaxValue.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Condition/Triggers/")]
    public class IsDistanceCompare : ActionNode
	{
        [FormerlySerializedAs("fromType"), SerializeField]
        private SourceBehaviorTargetType _fromType;

        /// <summary>
        /// The HideIf and ShowIf attributes only change what the Odin inspector shows. Update
        /// itself chooses which of these fields to read based on _fromType.
        /// </summary>
        [FormerlySerializedAs("sourceGroupId"), SerializeField, HideIf(nameof(_fromType), SourceBehaviorTargetType.Camera), HideIf(nameof(_fromType), SourceBehaviorTargetType.Point)]
        private int _sourceGroupId;
        
        [FormerlySerializedAs("fromId"), SerializeField, HideIf(nameof(_fromType), SourceBehaviorTargetType.Camera)]
        private string _fromId = string.Empty;
        
        [FormerlySerializedAs("onlyVisible"), SerializeField, ShowIf(nameof(_fromType), SourceBehaviorTargetType.Person)]
        private bool _onlyVisible = true;
        
        [FormerlySerializedAs("targetType"), SerializeField]
        private BehaviorTargetType _targetType;
        
        [FormerlySerializedAs("targetId"), SerializeField]
        private string _targetId = string.Empty;
        
        [FormerlySerializedAs("compareType"), SerializeField]
        private CompareType _compareType;
        
        /// <summary>
        /// Serves as the comparison threshold, as abs(_value), and also as the search range for
        /// directional searches. The person near-search receives it unchanged.
        /// </summary>
        [FormerlySerializedAs("value"), SerializeField]
        private float _value;
        
        /// <summary>
        /// When set, the sign of _value picks a direction, right for zero or more and left for
        /// negative. That direction drives both the source search and the offset check.
        /// </summary>
        [FormerlySerializedAs("toward"), SerializeField]
        private bool _toward;
        
        private ICombatManager _combatManager;
        private ITargetsManager _targetsManager; 

        public override string Name => $"Is distance {_fromType}({(_fromId != string.Empty ? _fromId : _sourceGroupId.ToString())}) to {_targetType}({_targetId}) {_compareType.ToPrettyString()} {_value}{(_toward ? ", toward" : string.Empty)}";

        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            // Holds the source-to-target offset, which is later turned into the distance that gets
            // compared.
            float sourceX = 0;
            float targetX;
            
            var status = GetTargetX(out targetX);
            if (status == StatusType.Error) {
                return status;
            }
            
            switch (_fromType) {
                case SourceBehaviorTargetType.Person:
                    IPerson person;
                    status = GetSourcePerson(targetX, out person);
                    if (status == StatusType.Error) {
                        return status;
                    }

                    // With no person found by search, MaxValue makes Less-type checks fail and
                    // More-type checks pass.
                    if (person != null) {
                        // Unlike the other cases, this value comes from the person's own
                        // GetDistance rather than from subtracting positions.
                        sourceX = person.GetDistance(targetX, true, true);
                    }
                    else {
                        sourceX = float.MaxValue;
                    }
                    break;
                case SourceBehaviorTargetType.Camera:
                    CombatCamera combatCamera = _combatManager.CombatCamera;
                    // The offset is positive when the target lies to the right of the camera's X.
                    sourceX = targetX - combatCamera.X;
                    break;
                case SourceBehaviorTargetType.Point:
                    Point point = _targetsManager.GetPoint(_fromId);
                    if (point == null) {
                        return Status.Error(id, $"Point({_fromId}) not found");
                    }
                    sourceX = targetX - point.X;
                    break;
                case SourceBehaviorTargetType.Block:
                    Block block;
                    // A named block takes priority. Otherwise the search starts at the target: in
                    // _value's direction within abs(_value) when _toward is set, or the nearest
                    // block of _sourceGroupId when it is not.
                    if (_fromId != string.Empty) {
                        block = _targetsManager.GetBlock(_fromId);
                        if (block == null) {
                            return Status.Error(id, $"Block({_fromId}) not found");
                        }
                    }
                    else if (_toward) {
                        Direction direction = _value >= 0 ? Direction.Right : Direction.Left;
                        block = _targetsManager.GetBlockInDirection(targetX, direction, Mathf.Abs(_value), _sourceGroupId, string.Empty);
                    }
                    else {
                        block = _targetsManager.GetBlockNear(targetX, _sourceGroupId, 0f, string.Empty);
                    }

                    if (block == null) {
                        sourceX = float.MaxValue;
                    }
                    else {
                        sourceX = targetX - block.Position.x;
                    }
                    break;
                default:
                    throw new Exception();
            }

            // Example: a target at X 10 and a point at X 4 give offset 6. Without _toward it stays
            // 6, and Less with _value 8 succeeds.
            if (!_toward) {
                sourceX = Mathf.Abs(sourceX);
            }
            else {
                // Example: offset 6 with _value -8 becomes -6 and fails here at once; with _value
                // 8 it stays 6 and moves on to the comparison. A MaxValue from an empty search
                // likewise fails whenever _value is negative.
                if (_value < 0) {
                    sourceX *= -1;
                }

                if (sourceX < 0) {
                    return Status.Failure;
                }
            }
            
            float distance = sourceX;

            // Every branch compares against abs(_value), so the sign of _value never changes the
            // threshold. Equals needs an exact float match.
            switch (_compareType) {
                case CompareType.Equals:
                    return distance == Mathf.Abs(_value) ? Status.Success : Status.Failure;
                case CompareType.Less :
                    return distance < Mathf.Abs(_value) ? Status.Success : Status.Failure;
                case CompareType.LessAndEquals:
                    return distance <= Mathf.Abs(_value) ? Status.Success : Status.Failure;
                case CompareType.More:
                    return distance > Mathf.Abs(_value) ? Status.Success : Status.Failure;
                case CompareType.MoreAndEquals:
                    return distance >= Mathf.Abs(_value) ? Status.Success : Status.Failure;
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Finds the X of the point or person named by _targetId. targetX stays 0 when an Error is
        /// returned, so callers check the status before using it.
        /// </summary>
        private Status GetTargetX(out float targetX)
        {
            targetX = 0;
            switch (_targetType) {
                case BehaviorTargetType.Point:
                    Point point = _targetsManager.GetPoint(_targetId);
                    if (point == null) {
                        return Status.Error(id, $"Point({_targetId}) not found");
                    }

                    targetX = point.X;
                    break;
                case BehaviorTargetType.Person:
                    IPerson person = _targetsManager.GetPerson(_targetId);
                    if (person == null) {
                        return Status.Error(id, $"Person({_targetId}) not found");
                    }

                    targetX = person.Position.x;
                    break;
                default:
                    throw new Exception();
            }
            return Status.Success;
        }
        
        /// <summary>
        /// A search that finds nobody still returns Success with person set to null. Only an
        /// explicit _fromId that cannot be found is an Error.
        /// </summary>
        private Status GetSourcePerson(float targetX, out IPerson person)
        {
            if (_fromId != string.Empty) {
                person = _targetsManager.GetPerson(_fromId);
                if (person == null) {
                    return Status.Error(id, $"Person({_fromId}) not found");
                }
            }
            else if(_toward) {
                Direction direction = _value >= 0 ? Direction.Right : Direction.Left;
                person = _targetsManager.GetPersonInDirection(targetX, direction, Mathf.Abs(_value), _sourceGroupId, PersonSelectType.SameGroup, null, _onlyVisible);
            }
            else {
                // This near search receives the raw _value, while the direction search above gets
                // abs(_value). Both pass SameGroup with _sourceGroupId and honour _onlyVisible.
                person = _targetsManager.GetPersonNear(targetX, _sourceGroupId, PersonSelectType.SameGroup, null, _onlyVisible, _value);
            }
            
            return Status.Success;
        }
	}
}
