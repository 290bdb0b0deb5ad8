/*
 * Condition that compares the horizontal distance from the owning person to a target against
 * _distance. Update picks the target by _targetType: the AI's current target, a named person, a
 * searched enemy or any person (optionally excluding the current target), a named point, or a
 * block. Each helper returns a signed x distance along the person's facing, positive ahead, or
 * float.MaxValue when a search finds nothing. With _toward off only the magnitude is compared.
 * With _toward on, a sign check first rejects targets on the wrong side, and a negative _distance
 * means looking behind. Init must run first to supply the targets manager.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
namespace TorvaRio.DeadlyRage.AI
{
    [Serializable]
    [NodeInfo(category = "Condition/AI/")]
    public class IsDistance : AIConditionNode
    {
        [FormerlySerializedAs("targetType")]
        [SerializeField]
        private BehaviorAITargetType _targetType;

        /// <summary>
        /// Threshold, compared by its absolute value; with _toward its sign picks ahead (zero or
        /// positive) or behind (negative).
        /// </summary>
        [FormerlySerializedAs("distance")]
        [SerializeField]
        private float _distance;

        private ITargetsManager _targetsManager;
        
        /// <summary>
        /// Hidden for the types that search for a person or use the current target; read for
        /// Person, Point and Block.
        /// </summary>
        [FormerlySerializedAs("targetId")]
        [SerializeField]
        [HideIf("_targetType", BehaviorAITargetType.AllNotTarget)]
        [HideIf("_targetType", BehaviorAITargetType.Enemy)]
        [HideIf("_targetType", BehaviorAITargetType.EnemyNotTarget)]
        [HideIf("_targetType", BehaviorAITargetType.Target)]
        private string _targetId = string.Empty;


        [FormerlySerializedAs("compareType")]
        [SerializeField]
        private CompareType _compareType = CompareType.LessAndEquals;

        [FormerlySerializedAs("toward")]
        [SerializeField]
        private bool _toward = true;
        public override string Name
        {
            get { return $"Is distance to {_targetType}({_targetId}) {_compareType.ToPrettyString()} {_distance}{(_toward ? ", toward" : String.Empty)}"; }
        }

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            IPerson person = AI.Person;
            // Stays 0 if _targetType matches no case below, so such a type compares as zero
            // distance.
            float distance = 0;

            switch (_targetType)
            {
                case BehaviorAITargetType.Target:
                    var targetDistanceStatus = GetTargetDistance(person, out distance);
                    // Only an error aborts; otherwise the helper has written the distance to the
                    // out value.
                    if (targetDistanceStatus == StatusType.Error)
                    {
                        return targetDistanceStatus;
                    }
                    break;
                case BehaviorAITargetType.Person:
                case BehaviorAITargetType.EnemyNotTarget:
                case BehaviorAITargetType.AllNotTarget:
                case BehaviorAITargetType.Enemy:
                    var personDistanceStatus = GetPersonDistance(person, out distance);
                    if (personDistanceStatus == StatusType.Error)
                    {
                        return personDistanceStatus;
                    }
                    break;
                case BehaviorAITargetType.Point:
                    Point point = _targetsManager.GetPoint(_targetId);
                    if (point == null)
                    {
                        return Status.Error(id, $"Point({_targetId}) not found");
                    }
                    // Only x counts. Flipping when facing left makes a point ahead positive; for
                    // example, a point at 3 with the person at 5 facing left gives -2, flipped to
                    // 2.
                    distance = point.X - person.Position.x;
                    if (person.Direction == Direction.Left)
                    {
                        distance *= -1f;
                    }
                    break;
                case BehaviorAITargetType.Block:
                    var blockDistanceStatus = GetBlockDistance(person, out distance);
                    if (blockDistanceStatus == StatusType.Error)
                    {
                        return blockDistanceStatus;
                    }
                    break;
            }

            if (_toward == false)
            {
                // Without toward, a target 4 behind counts the same as one 4 ahead.
                distance = Mathf.Abs(distance);
            }
            else
            {
                // A negative _distance means "behind": distance -4 flips to 4 and passes
                // LessAndEquals against -5, while a target ahead becomes negative and fails. Nothing
                // found stays infinitely far.
                if (_distance < 0 && distance != float.MaxValue)
                {
                    distance *= -1;
                }
                
                // After the flip, a negative value lies on the wrong side and fails whatever the
                // compare type.
                if (distance < 0)
                {
                    return Status.Failure;
                }
            }
        
            // Compared against |_distance|, so a threshold of -5 becomes 5. A search that found
            // nothing, at float.MaxValue, passes only More and MoreAndEquals.
            switch (_compareType)
            {
                case CompareType.Equals:
                    return distance == Mathf.Abs(_distance) ? Status.Success : Status.Failure;
                case CompareType.Less:
                    return distance < Mathf.Abs(_distance) ? Status.Success : Status.Failure;
                case CompareType.LessAndEquals:
                    return distance <= Mathf.Abs(_distance) ? Status.Success : Status.Failure;
                case CompareType.More:
                    return distance > Mathf.Abs(_distance) ? Status.Success : Status.Failure;
                case CompareType.MoreAndEquals:
                    return distance >= Mathf.Abs(_distance) ? Status.Success : Status.Failure;
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Signed distance to the AI's current target, measured by the target's GetDistance from
        /// the person's x and negated when facing left. A missing target here is an error, unlike
        /// in the search modes.
        /// </summary>
        private Status GetTargetDistance(IPerson person, out float result)
        {
            IPerson target = _targetsManager.GetPerson(AI.TargetId);

            if (target == null)
            {
                result = 0;
                return Status.Error(id, "Target is null");   
            }
                                    
            result = target.GetDistance(person.Position.x, true, true);            
            if (person.Direction == Direction.Left)
            {
                result *= -1;
            }

            return Status.Success;
        }

        /// <summary>
        /// For Person, looks the person up by id, and a missing one is an error. The other types
        /// search through GetPersonTarget, where no hit is a valid result of float.MaxValue.
        /// </summary>
        private Status GetPersonDistance(IPerson person, out float result)
        {
            IPerson targetPerson = null;
            if (_targetType == BehaviorAITargetType.Person)
            {
                targetPerson = _targetsManager.GetPerson(_targetId);
                if (targetPerson == null)
                {
                    result = 0;
                    return Status.Error(id, $"Person({_targetId}) not found");   
                }
            }
            else
            {
                targetPerson = GetPersonTarget();
            }

            // The NotTarget types ignore the AI's current target. If the search returns it, it
            // counts as nothing found; no further person is searched for.
            var isCheckTarget = _targetType == BehaviorAITargetType.EnemyNotTarget || _targetType == BehaviorAITargetType.AllNotTarget;
            if (isCheckTarget && targetPerson != null)
            {
                IPerson target = _targetsManager.GetPerson(AI.TargetId);

                if (targetPerson == target)
                {
                    targetPerson = null;
                }
            }

            if (targetPerson != null)
            {
                result = targetPerson.GetDistance(person.Position.x, true, true);            
                if (person.Direction == Direction.Left)
                {
                    result *= -1;
                }
            }
            else
            {
                // float.MaxValue marks nothing found; Update's behind flip skips it, so it stays a
                // large positive distance.
                result = float.MaxValue;
            }

            return Status.Success;   
        }

        /// <summary>
        /// Searches with All for AllNotTarget and Enemy for the other types. With _toward it
        /// searches along the facing, or behind for a negative _distance, up to |_distance|;
        /// otherwise it asks for the nearest person, passing _distance unchanged.
        /// </summary>
        private IPerson GetPersonTarget()
        {
            IPerson person = AI.Person;
            
            PersonSelectType selectType = _targetType == BehaviorAITargetType.AllNotTarget
                ? PersonSelectType.All
                : PersonSelectType.Enemy;

            if (_toward)
            {
                // For example, _distance -3 with the person facing right searches in the reversed
                // direction up to 3.
                var direction = _distance >= 0 ? person.Direction : person.Direction.Reverse();
                return _targetsManager.GetPersonInDirection(person.Position.x,
                    direction,
                    Mathf.Abs(_distance),
                    person.GroupId,
                    selectType,
                    person.Id,
                    true);
            }
            
            return _targetsManager.GetPersonNear(person.Position.x,
                person.GroupId,
                selectType,
                person.Id,
                true,
                _distance);
        }

        /// <summary>
        /// A non-empty _targetId selects that block, and a missing one is an error. With no id, a
        /// block is searched for ahead or behind, or as the nearest, as in the person search. The
        /// result is block x minus person x, negated when facing left, or float.MaxValue if no
        /// block is found.
        /// </summary>
        private Status GetBlockDistance(IPerson person, out float result)
        {
            Block block = null;
            if (string.IsNullOrEmpty(_targetId) == false)
            {
                block = _targetsManager.GetBlock(_targetId);
                
                if (block == null)
                {
                    result = 0;
                    return Status.Error(id, $"Block({_targetId}) not found");   
                }
            }
            else if (_toward)
            {
                 var direction = _distance >= 0 ? person.Direction : person.Direction.Reverse();
                 block = _targetsManager.GetBlockInDirection(person.Position.x,
                    direction,
                    Mathf.Abs(_distance),
                    person.GroupId,
                    person.Id);               
            }
            else
            {
                block = _targetsManager.GetBlockNear(person.Position.x,
                    person.GroupId,
                    _distance,
                    person.Id);
            }

            if (block != null)
            {
                result = block.Position.x - person.Position.x;            
                if (person.Direction == Direction.Left)
                {
                    result *= -1;
                }
            }
            else
            {
                result = float.MaxValue;
            }

            return Status.Success;   
        }
    }
}
