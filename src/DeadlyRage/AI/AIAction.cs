/*
 * Base for behaviour tree actions that reach their owner as a PersonAI.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
namespace TorvaRio.DeadlyRage.AI
{
    public abstract class AIAction : ActionNode
    {
        protected PersonAI AI => Owner as PersonAI;
    }
}
