/*
 * A debug node that does no work: its displayed name is its comment text, and each tick returns
 * the status chosen in returnedStatus. Reset sets that status to Success and empties the text.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Debug/",
        icon = "console.infoicon.sml"
    )]
    public class Comment : ActionNode
    {
        [SerializeField]
        private StatusType returnedStatus;
        [SerializeField, TextArea(1, 6)]
        private string comment = "Comment...";

        public Comment()
        {
        }

        public override string Name { get { return comment; } }

        public override void Reset()
        {
            returnedStatus = StatusType.Success;
            comment = string.Empty;
        }

        public override Status Update()
        {
            return (Status)returnedStatus;
        }
    }
}
