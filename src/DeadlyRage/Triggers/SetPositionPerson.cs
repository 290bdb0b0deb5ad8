/*
 * Teleports a person horizontally to a named point plus an offset while keeping its current y. The
 * person and the point are both looked up through the targets manager, and if either is missing
 * the node returns an error status before anything moves.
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
    public class SetPositionPerson : ActionNode
    {
        [FormerlySerializedAs("personId")] [SerializeField] private string _personId = string.Empty;
        [FormerlySerializedAs("pointId")] [SerializeField] private string _pointId = string.Empty;
        [FormerlySerializedAs("offset")] [SerializeField] private float _offset;

        private ITargetsManager _targetsManager;

        public override string Name => $"Set Person({_personId}) position to Point({_pointId}){(_offset != 0f ? $", offset {_offset}" : string.Empty)}";

        public override void Init(Context context) => _targetsManager = context.Get<ITargetsManager>();

        public override Status Update()
        {
            var person = _targetsManager.GetPerson(_personId);
            if (person == null)
                return Status.Error(id, $"Person({_personId}) not found");

            var point = _targetsManager.GetPoint(_pointId);
            if (point == null)
                return Status.Error(id, $"Point({_pointId}) not found");

            // Example: a point at 12 with offset -1.5 sets x to 10.5, and y stays at the person's
            // present y.
            person.SetPosition(point.X + _offset, person.Position.y);
            return Status.Success;
        }
    }
}
