/*
 * Behaviour-tree action that walks the AI's fighter a fixed distance along the way it faces when
 * the node starts. Start fixes the goal X once, so turning later does not move the goal. Update
 * then issues one move or turn command per tick until the fighter crosses that X, or ends early in
 * LookAt mode once it faces the goal.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Action/AI/")]
    public class Move : AIAction
    {
        [FormerlySerializedAs("moveType")] [SerializeField]
        private MoveType _moveType;

        [FormerlySerializedAs("distance")] [SerializeField]
        private float _distance;

        /// <summary>
        /// Goal X computed in Start and fixed for the whole run.
        /// </summary>
        private float _targetX;
        /// <summary>
        /// X at the previous tick; it catches the fighter stepping over the goal between ticks
        /// instead of landing exactly on it.
        /// </summary>
        private float _previousX;
        
        public override string Name => $"Move {_moveType} {_distance}";

        public override Status Start()
        {
            var person = AI.Person;
            _previousX = AI.Person.Position.x;
            // A negative _distance puts the goal behind the fighter, which then turns before
            // walking.
            _targetX = person.Position.x + person.Direction.GetInt() * _distance;
            return Status.Ready;
        }

        public override Status Update()
        {
            var person = AI.Person;
            if (!person.CanMove)
            {
                return Status.Failure;
            }
            
            // Crossing test: the fighter was above the goal and is now at or below it, or was at
            // or below it and is now at or above it. Example: previous 4.8, goal 5, now 5.1 gives
            // Success.
            if (_previousX > _targetX && person.Position.x <= _targetX ||
                _previousX <= _targetX && person.Position.x >= _targetX)
            {
                return Status.Success;
            }

            // Flipped for a left-facing fighter, so dir >= 0 means the goal lies ahead.
            float dir = _targetX - person.Position.x;
            if (person.Direction == Direction.Left)
            {
                dir *= -1;
            }

            if (dir >= 0)
            {
                // LookAt only needs to face the goal, so facing it already counts as Success.
                if (_moveType == MoveType.LookAt)
                {
                    return Status.Success;
                }
                
                person.ExecuteCommand(new MoveCommand { direction = person.Direction });
            }
            else
            {
                // The goal is behind, so the fighter turns this tick and walks on a later one.
                person.ExecuteCommand(new LookAtCommand { Turn = true });
            }

            _previousX = person.Position.x;

            return Status.Running;
        }
    }
}
