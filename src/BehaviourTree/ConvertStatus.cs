/*
 * Decorator that ticks its child once per update and remaps the child's Success, Failure or
 * Running result to the status the matching field selects. Each field defaults to the identity
 * mapping, and Reset restores it.
 */
using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Decorator/", icon = "ConvertStatus")]
    public class ConvertStatus : DecoratorNode
    {
        [SerializeField]
        StatusType convertSuccessTo = StatusType.Success;

        [SerializeField]
        StatusType convertFailureTo = StatusType.Failure;

        [SerializeField]
        StatusType convertRunningTo = StatusType.Running;

        /// <summary>
        /// Lists only the conversions that differ from identity, separated by commas. For example,
        /// Success to Failure plus Running to Success gives "Success to Failure, Running to
        /// Success"; with nothing changed the label is "ConvertStatus".
        /// </summary>
        public override string Name
        {
            get
            {
                string result = string.Empty;
                if (convertSuccessTo != StatusType.Success)
                {
                    if (result != string.Empty)
                    {
                        result += ", ";
                    }
                    result += "Success to " + convertSuccessTo;
                }
                if (convertFailureTo != StatusType.Failure)
                {
                    if (result != string.Empty)
                    {
                        result += ", ";
                    }
                    result += "Failure to " + convertFailureTo;
                }
                if (convertRunningTo != StatusType.Running)
                {
                    if (result != string.Empty)
                    {
                        result += ", ";
                    }
                    result += "Running to " + convertRunningTo;
                }
                return result == string.Empty ? "ConvertStatus" : result;
            }
        }

        public override void Reset()
        {
            convertSuccessTo = StatusType.Success;
            convertFailureTo = StatusType.Failure;
            convertRunningTo = StatusType.Running;
        }

        public override Status Update()
        {
            if (Child == null)
            {
                return Status.Error(id, "Child is null");
            }

            // The child's Status is read after this tick, so the mapping applies to the result
            // just produced.
            Child.OnTick();
            var s = Child.Status;
            // Ready and Error match no case and are returned unchanged, with any message kept.
            // Converted results carry no message because the cast returns the shared static
            // values.
            switch (s.type)
            {
                case StatusType.Success:
                    s = (Status) convertSuccessTo;
                    break;
                case StatusType.Failure:
                    s = (Status) convertFailureTo;
                    break;
                case StatusType.Running:
                    s = (Status) convertRunningTo;
                    break;
            }
            return s;
        }
    }
}
