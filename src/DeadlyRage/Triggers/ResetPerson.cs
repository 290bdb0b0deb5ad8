/*
 * Places a person back into a fresh setup at an x taken either from a named point or from a fixed
 * distance left or right of the combat camera, plus an offset. The person keeps its current group
 * id and gets the configured facing direction. A missing person or point gives an error status
 * before anything changes.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class ResetPerson : ActionNode
    {
        /// <summary>
        /// Distance in world units from the camera x used when no point id is set.
        /// </summary>
        private const float SpawnDistance = 17.86f;

        [FormerlySerializedAs("personId")] [SerializeField] private string _personId = string.Empty;
        [FormerlySerializedAs("pointId")] [SerializeField] private string _pointId = string.Empty;

        [FormerlySerializedAs("direction")] [SerializeField] private Direction _direction;
        [FormerlySerializedAs("offset")] [SerializeField] private float _offset;
        [FormerlySerializedAs("personDirection")] [SerializeField] private Direction _personDirection;

        private ICombatManager _combatManager;
        private ITargetsManager _targetsManager;

        /// <summary>
        /// The label names the point when one is set, otherwise the side of the screen.
        /// </summary>
        public override string Name => $"Reset Person({_personId}){(_pointId != string.Empty ? $", in point {_pointId}" : $", in {_direction} of the screen")}{(_offset != 0 ? $", offset {_offset}" : string.Empty)}, person direction {_personDirection}";

        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            var person = _targetsManager.GetPerson(_personId);
            if (person == null)
                return Status.Error(id, $"Person({_personId}) not found");

            var pointX = 0f;
            // An empty point id selects camera-relative placement: camera at 4 with direction
            // Right gives 4 + 17.86 = 21.86, and any other direction gives 4 - 17.86 = -13.86.
            if (_pointId == string.Empty)
            {
                var cameraX = _combatManager.CombatCamera.X;
                pointX = cameraX + (_direction == Direction.Right ? SpawnDistance : -SpawnDistance);
            }
            else
            {
                var point = _targetsManager.GetPoint(_pointId);
                if (point == null)
                    return Status.Error(id, $"Point({_pointId}) not found");
                pointX = point.X;
            }
            // The offset applies in both cases, after the base x is chosen.
            pointX += _offset;

            // Passing the person's own GroupId keeps its group unchanged through the reset.
            person.ToSetup(pointX, person.GroupId, _personDirection);
            return Status.Success;
        }
    }
}
