/*
 * Behaviour-tree action that picks a person and stores that person's id as the AI's target through
 * AI.SetTarget. For ById it looks the person up directly. For Enemy, Ally or ByGroup it queries
 * the targets manager either along a facing direction or around the fighter, taking the first
 * match or a random one. Every such query passes the fighter's own id and requires visibility. The
 * node succeeds when a person is found; otherwise it fails and leaves the previous target in
 * place.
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
    public class SelectTarget : AIAction
    {
        private ITargetsManager _targetsManager;
        
        [FormerlySerializedAs("targetType")] [SerializeField]
        private SelectTargetType _targetType;

        [FormerlySerializedAs("targetId")] [SerializeField, ShowIf(nameof(_targetType), SelectTargetType.ById)]
        private string _targetId = string.Empty;

        /// <summary>
        /// Used only for ByGroup; Enemy and Ally use the fighter's own GroupId instead.
        /// </summary>
        [FormerlySerializedAs("groupId")] [SerializeField, ShowIf(nameof(_targetType), SelectTargetType.ByGroup)]
        private int _groupId;

        /// <summary>
        /// _random, _distance and _toward shape the search for every type except ById, which
        /// ignores them.
        /// </summary>
        [FormerlySerializedAs("random")] [SerializeField, HideIf(nameof(_targetType), SelectTargetType.ById)]
        private bool _random;

        /// <summary>
        /// With _toward set, the sign chooses the direction and the magnitude is the range; without
        /// it, the value is passed on unchanged.
        /// </summary>
        [FormerlySerializedAs("distance")] [SerializeField, HideIf(nameof(_targetType), SelectTargetType.ById)]
        private float _distance;

        [FormerlySerializedAs("toward")] [SerializeField, HideIf(nameof(_targetType), SelectTargetType.ById)]
        private bool _toward;

        public override string Name => $"Select target {_targetType}({(_targetType == SelectTargetType.ById ? _targetId : _targetType == SelectTargetType.ByGroup ? _groupId.ToString() : string.Empty)}) in {(_toward ? "toward " : string.Empty)}{_distance}";
        
        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            IPerson target;
            switch (_targetType)
            {
                case SelectTargetType.Enemy:
                case SelectTargetType.Ally:
                case SelectTargetType.ByGroup:
                    // Maps the selection type to the relation the manager checks against groupId.
                    PersonSelectType selectType = GetSelectType();
                    int groupId = AI.Person.GroupId;
                    if (_targetType == SelectTargetType.ByGroup)
                    {
                        groupId = _groupId;
                    }
                    
                    if (_toward)
                    {
                        // Example: _distance -5 searches in AI.Person.Direction.Reverse() with
                        // range 5, while +5 searches the facing direction with range 5.
                        Direction dir = _distance >= 0 ? AI.Person.Direction : AI.Person.Direction.Reverse();
                        float value = Mathf.Abs(_distance);
                        if (_random)
                        {
                            // This fighter's own id is passed so the search skips it, and only
                            // visible persons count.
                            target = _targetsManager.GetRandomPersonInDirection(AI.Person.Position.x, dir, value, groupId, selectType, AI.Person.Id, true);
                        }
                        else
                        {
                            target = _targetsManager.GetPersonInDirection(AI.Person.Position.x, dir, value, groupId, selectType, AI.Person.Id, true);
                        }
                    }
                    else
                    {
                        if (_random)
                        {
                            // Without _toward, _distance is passed as-is with its sign, because no
                            // Abs is applied on this path.
                            target = _targetsManager.GetRandomPersonNear(AI.Person.Position.x, groupId, selectType, AI.Person.Id, true, _distance);
                        }
                        else
                        {
                            target = _targetsManager.GetPersonNear(AI.Person.Position.x, groupId, selectType, AI.Person.Id, true, _distance);
                        }
                    }
                    break;
                case SelectTargetType.ById:
                    target = _targetsManager.GetPerson(_targetId);
                    break;
                // Enum values outside the four handled cases end the node with an error.
                default: return Status.Error(id, "Field(targetType) is invalid");
            }
            
            if (target == null)
            {
                // No match is Failure, not an error, and the AI's current target stays unchanged.
                return Status.Failure;
            }
            
            AI.SetTarget(target.Id);
            return Status.Success;
        }

        /// <summary>
        /// Called only from the Enemy, Ally and ByGroup branch, so the throw covers ById and
        /// unknown values.
        /// </summary>
        private PersonSelectType GetSelectType()
        {
            switch (_targetType)
            {
                case SelectTargetType.Enemy: return PersonSelectType.Enemy;
                case SelectTargetType.Ally: return PersonSelectType.Ally;
                // SameGroup is checked against groupId, which for ByGroup was set from _groupId
                // above.
                case SelectTargetType.ByGroup: return PersonSelectType.SameGroup;
                default: throw new System.Exception();
            }
        }
    }
}
