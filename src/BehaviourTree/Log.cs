/*
 * A debug node that writes the value of message, read against Owner, to the Unity console at the
 * level chosen by logType, passing the tree as the context object, then returns Success. Its name
 * shows the message, and Copy gives the clone a message taken from message.Copy().
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Debug/",
        icon = "console.infoicon.sml"
    )]
    public class Log : ActionNode
    {
        [SerializeField]
        private StringVar message;
        [SerializeField]
        private LogType logType;

        public Log()
        {
        }

        /// <summary>
        /// Selects which of Debug.Log, Debug.LogWarning or Debug.LogError Update calls.
        /// </summary>
        [SerializeField]
        private enum LogType
        {
            Log,
            LogWarning,
            LogError,
        }

        public override string Name { get { return "Log " + message.ToPrettyString(); } }

        public override void Reset()
        {
            message = StringVar.CreateConstant();
            logType = LogType.Log;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            Log clone = (Log)base.Copy(owner);
            clone.message = message.Copy();
            return clone;
        }

        public override Status Update()
        {
            // A message in the None state stops the node with an error before anything is logged.
            if (message.State == VariableState.None)
                return Status.Error(id, "Field(message) is None");
            switch (logType)
            {
                case LogType.Log:
                    Debug.Log(message.GetValue(Owner), Tree);
                    break;
                case LogType.LogWarning:
                    Debug.LogWarning(message.GetValue(Owner), Tree);
                    break;
                case LogType.LogError:
                    Debug.LogError(message.GetValue(Owner), Tree);
                    break;
            }
            return Status.Success;
        }
    }
}
