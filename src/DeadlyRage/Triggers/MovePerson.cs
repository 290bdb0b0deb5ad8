/*
 * A behaviour-tree action that looks up a person by id, works out a target x from another person
 * or a named point, adjusts it by the distance and toward settings, and hands the result to the
 * person's AI as a move in a single Update. Init must run first, because every lookup goes through
 * the targets manager taken from the context. A missing person or point ends the node with an
 * error status before any move is issued.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/", icon = "MovePerson")]
    public class MovePerson : ActionNode
    {
        [FormerlySerializedAs("personId")] [SerializeField] private string _personId = string.Empty;
        [FormerlySerializedAs("targetType")] [SerializeField] private BehaviorTargetType _targetType;
        [FormerlySerializedAs("targetId")] [SerializeField] private string _targetId = string.Empty;
        [FormerlySerializedAs("distance")] [SerializeField] private float _distance;
        [FormerlySerializedAs("toward")] [SerializeField] private bool _toward;

        private ITargetsManager _targetsManager;

        /// <summary>
        /// The distance and toward parts of the editor label appear only when distance is non-zero
        /// or toward is set.
        /// </summary>
        public override string Name =>
            $"Move {_personId} to {_targetType}({_targetId}){(_distance != 0 ? $", distance {_distance}" : string.Empty)}{(_toward ? ", toward" : string.Empty)}";

        public override void Init(Context context) => _targetsManager = context.Get<ITargetsManager>();

        public override Status Update()
        {
            var person = _targetsManager.GetPerson(_personId);
            if (person == null)
                return Status.Error(id, $"Person({_personId}) not found");

            // Stays 0 when the target type matches neither case, so the move is then measured from
            // world x 0.
            var pointX = 0f;
            switch (_targetType)
            {
                case BehaviorTargetType.Person:
                    var targetPerson = _targetsManager.GetPerson(_targetId);
                    if (targetPerson == null)
                        return Status.Error(id, $"Person({_targetId}) not found");

                    pointX = targetPerson.Position.x;
                    break;
                case BehaviorTargetType.Point:
                    var point = _targetsManager.GetPoint(_targetId);
                    if (point == null)
                        return Status.Error(id, $"Point({_targetId}) not found");

                    pointX = point.X;
                    break;
            }

            var immediately = false;
            // With toward set, the target only picks a side: the person moves from its own x
            // toward that side, and a target at the same x counts as the left side (-1).
            if (_toward)
            {
                if (_distance == 0)
                {
                    // A zero distance becomes a one-unit step toward the target, sent with the
                    // immediately flag.
                    immediately = true;
                    pointX = (pointX > person.Position.x ? 1 : -1) + person.Position.x;
                }
                else
                {
                    // Example: person at 5, target at 2, distance 3 gives 3 * -1 + 5 = 2.
                    pointX = _distance * (pointX > person.Position.x ? 1 : -1) + person.Position.x;
                }
            }
            else
            {
                // Without toward, distance is a plain offset on the target x; for example, a point
                // at 10 with distance -2 gives 8.
                pointX += _distance;
            }

            person.AI.TriggerMove(pointX, immediately);
            return Status.Success;
        }
    }
}
