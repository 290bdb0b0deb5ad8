/*
 * Empty abstract base that marks action nodes as conditions and adds no behaviour.
 */
namespace TorvaRio.BehaviourTree
{
    public abstract class ConditionNode : ActionNode
    {
        protected ConditionNode()
        {
        }
    }
}
