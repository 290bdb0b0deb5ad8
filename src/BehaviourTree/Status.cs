/*
 * Tick result holding a StatusType and, for errors, an optional message. The static instances are
 * the shared values that the explicit cast from StatusType returns. Equality compares only type,
 * so two errors with different messages count as equal.
 */
using System;

namespace TorvaRio.BehaviourTree
{
    public struct Status
    {
        public static readonly Status Success = new Status { type = StatusType.Success };
        public static readonly Status Failure = new Status { type = StatusType.Failure };
        public static readonly Status Ready = new Status { type = StatusType.Ready };
        public static readonly Status Running = new Status { type = StatusType.Running };
        public static readonly Status ErrorEmpty = new Status { type = StatusType.Error };

        public StatusType type;
        public string message;

        /// <summary>
        /// Puts the node id in front of the message: node 7 with "Child is null" gives "Behavior
        /// error in node(7): Child is null".
        /// </summary>
        public static Status Error(int nodeId, string error)
        {
            return new Status
            {
                type = StatusType.Error,
                message = string.Format("Behavior error in node({0}): {1}", nodeId, error),
            };
        }

        public static bool operator ==(Status status, StatusType statusType)
        {
            return status.type == statusType;
        }

        public static bool operator !=(Status status, StatusType statusType)
        {
            return !(status.type == statusType);
        }

        /// <summary>
        /// Error maps to ErrorEmpty, whose message is null; values not listed throw.
        /// </summary>
        public static explicit operator Status(StatusType statusType)
        {
            switch (statusType)
            {
                case StatusType.Ready:
                    return Ready;

                case StatusType.Success:
                    return Success;

                case StatusType.Failure:
                    return Failure;

                case StatusType.Error:
                    return ErrorEmpty;

                case StatusType.Running:
                    return Running;

                default:
                    throw new Exception();
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Status)) return false;

            var other = (Status) obj;
            return type == other.type;
        }

        public override int GetHashCode()
        {
            return type.GetHashCode();
        }
    }
}
