/*
 * Moves or attaches the combat camera for one Update: to a named point, to a person (either
 * following it or taking its x once), or to its own current x. It then applies the max speed
 * setting on every run. A missing point or person returns an error before the camera or its speed
 * is touched.
 */
using System;
using Sirenix.OdinInspector;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/", icon = "SetPositionCamera")]
    public class SetPositionCamera : ActionNode
    {
        [FormerlySerializedAs("targetType")] [SerializeField] private CameraTargetType _targetType;
        /// <summary>
        /// Hidden for CurrentPosition, which reads no id.
        /// </summary>
        [FormerlySerializedAs("targetId")] [SerializeField] [HideIf(nameof(_targetType), CameraTargetType.CurrentPosition)] private string _targetId = string.Empty;
        [FormerlySerializedAs("attach")] [SerializeField] [ShowIf(nameof(_targetType), CameraTargetType.Person)] private bool _attach;
        [FormerlySerializedAs("immediately")] [SerializeField] private bool _immediately = true;
        /// <summary>
        /// The label treats -1 as unset, but the value is still passed to SetMaxSpeed on every
        /// successful run.
        /// </summary>
        [FormerlySerializedAs("maxSpeed")] [SerializeField] private float _maxSpeed = -1;

        private ICombatManager _combatManager;
        private ITargetsManager _targetsManager;

        public override string Name => $"Camera set position {_targetType}({_targetId}){(_attach ? ", attach" : string.Empty)}{(_immediately ? ", immediately" : string.Empty)}{(_maxSpeed != -1 ? ", max speed " + _maxSpeed : string.Empty)}";

        public override void Init(Context context)
        {
            _combatManager = context.Get<ICombatManager>();
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            var combatCamera = _combatManager.CombatCamera;
            switch (_targetType)
            {
                case CameraTargetType.Point:
                    var point = _targetsManager.GetPoint(_targetId);
                    if (point == null)
                        return Status.Error(id, $"Point({_targetId}) not found");
                    combatCamera.SetTargetPosition(point.X, _immediately);
                    break;
                
                case CameraTargetType.Person:
                    var person = _targetsManager.GetPerson(_targetId);
                    if (person == null)
                        return Status.Error(id, $"Person({_targetId}) not found");
                    // Attach makes the camera follow the person; with immediately set, it also
                    // snaps the camera x to the person right away.
                    if (_attach)
                    {
                        combatCamera.Follow(person);
                        if (_immediately)
                            combatCamera.X = person.Position.x;
                    }
                    else combatCamera.SetTargetPosition(person.Position.x, _immediately);

                    break;
                
                case CameraTargetType.CurrentPosition:
                    // Retargets the camera to its own x, always with immediately true whatever the
                    // field says.
                    combatCamera.SetTargetPosition(combatCamera.X, true);
                    break;
            }
            // Applied after the position change for every target type, including one that matched
            // no case.
            combatCamera.SetMaxSpeed(_maxSpeed);
            return Status.Success;
        }
    }
}
