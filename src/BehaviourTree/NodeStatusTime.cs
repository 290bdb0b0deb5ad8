/*
 * Records a node status together with the Unity time it was set. Update ignores Ready, so the last
 * non-Ready status and its time are kept.
 */
namespace TorvaRio.BehaviourTree
{
    public class NodeStatusTime
    {
        public double time;
        public Status status = Status.Ready;

        public NodeStatusTime(Status status)
        {
            time = UnityEngine.Time.time;
            this.status = status;
        }

        public void Update(Status status)
        {
            if(status == StatusType.Ready)
                return;
            this.time = UnityEngine.Time.time;
            this.status = status;
        }
    }
}
