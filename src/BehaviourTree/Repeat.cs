/*
 * Composite that runs its children in order like a sequence, repeating the whole list as many
 * times as the times variable gives, which may be a function. Start reads the count and errors
 * when it can't be read or is negative. index counts finished rounds and currentChildIndex the
 * child within the round; both persist across updates so a Running child is resumed where it was,
 * and End sets both back to zero. Any status other than Success from a child is returned at once.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(category = "Composite/")]
    public class Repeat : CompositeNode
    {
        [SerializeField, VariableInfo(canBeFunction = true), FormerlySerializedAs("timesI")]
        private IntegerVar times;

        private int index;
        private int timesValue;

        private int currentChildIndex;

        public Repeat()
        {
        }

        public override string Name { get { return $"Repeat {times.ToPrettyString()}"; } }

        public override void Init(Context context)
        {
            times.Init(Owner, context);
        }

        public override Status Start()
        {
            if (!times.CanGetValue(Owner, false))
                return Status.Error(id, "Field(times) is invalid");

            // The count is read once per start, so Update works from timesValue and not from the
            // variable.
            timesValue = times.GetValue(Owner);
            if (timesValue < 0)
                return Status.Error(id, "Field(times) < 0");
            return Status.Ready;
        }

        public override Status Update()
        {
            Status result = Status.Success;
            // Example: times 2 with children a, b ticks a, b, a, b and returns b's Success; times
            // 0 or no children returns Success without ticking anything.
            while (index < timesValue)
            {
                while (currentChildIndex < Children.Count)
                {
                    ActionNode child = Children[currentChildIndex];
                    child.OnTick();

                    result = child.Status;
                    if (result == StatusType.Success)
                    {
                        currentChildIndex++;
                    }
                    else
                    {
                        return result;
                    }
                }
                index++;
                currentChildIndex = 0;
            }

            return result;
        }

        public override void End()
        {
            base.End();
            index = 0;
            currentChildIndex = 0;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            Repeat clone = (Repeat)base.Copy(owner);
            clone.times = times.Copy();
            return clone;
        }

        public override void OnValidate()
        {
            base.OnValidate();
            // A null times is replaced with a constant so the validation call below has a variable
            // to work on.
            if (times == null)
            {
                times = IntegerVar.CreateConstant();
            }
            times.OnValidate();
        }
    }
}
