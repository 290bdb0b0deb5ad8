/*
 * Behaviour-tree action that moves the AI's fighter to AI.TriggerX, which is read fresh each tick.
 * When AI.LookAt is set, the node only turns the fighter toward that X. It waits while the fighter
 * cannot move and detects arrival by the fighter crossing the X between ticks. Otherwise it issues
 * one move or turn command per tick, as Move does.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Action/AI/")]
    public class TriggerMove : AIAction
    {
        private float _previousX;
        
        public override string Name => "Trigger move";

        public override Status Start()
        {
            _previousX = AI.Person.Position.x;
            return Status.Ready;
        }

        public override Status Update()
        {
            var person = AI.Person;
            float targetX = AI.TriggerX;
            if (!person.CanMove)
            {
                // Keeps _previousX current while the fighter is blocked, so the later crossing
                // test compares against where the fighter actually stood.
                _previousX = person.Position.x;
                return Status.Running;
            }

            if (AI.LookAt)
            {
                // The first tick issues one LookAt command and reports Running; once the node's
                // status is Running, the next tick reports Success.
                if (Status != StatusType.Running)
                {
                    person.ExecuteCommand(new LookAtCommand
                    {
                        PositionX = targetX,
                    });
                    return Status.Running;
                }
                return Status.Success;
            }
            
            // Unlike in Move, the goal can shift between ticks because it is reread from
            // AI.TriggerX.
            if (_previousX > targetX && person.Position.x <= targetX ||
                _previousX <= targetX && person.Position.x >= targetX)
            {
                return Status.Success;
            }
            
            float distance = targetX - person.Position.x;
            // The sign is flipped for a left-facing fighter, so distance >= 0 means the goal is
            // ahead.
            if (person.Direction == Direction.Left)
            {
                distance *= -1;
            }

            if (distance >= 0)
            {
                person.ExecuteCommand(new MoveCommand { direction = person.Direction });
            }
            else
            {
                person.ExecuteCommand(new LookAtCommand { Turn = true });
            }

            _previousX = person.Position.x;

            return Status.Running;
        }
    }
}
