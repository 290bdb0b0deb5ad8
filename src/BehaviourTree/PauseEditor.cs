/*
 * A debug node that pauses the Unity editor through Debug.Break and then returns Success.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Debug/",
        icon = "PauseButton"
    )]
    public class PauseEditor: ActionNode
    {
        public PauseEditor()
        {
        }

        public override string Name { get { return "Pause editor"; } }

        public override Status Update()
        {
            Debug.Break();
            return Status.Success;
        }
    }
}
