/*
 * Integer counterpart of the float comparison node. Init passes Owner and context to both
 * operands; Update then reads them and returns Success or Failure for the chosen relation, or an
 * Error status that names the unreadable field.
 */
using System;
using TorvaRio.Utilities;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Condition/Variable/")]
    public class IsIntegerVariableCompare : ActionNode
    {
        [SerializeField]
        [VariableInfo(canBeFunction = true)]
        IntegerVar first;

        [SerializeField]
        CompareType compareType;

        [SerializeField]
        [VariableInfo(canBeFunction = true)]
        IntegerVar second;

        /// <summary>
        /// VariableUtils prints "null" for a missing operand, so the label can be built even before
        /// OnValidate fills the fields.
        /// </summary>
        public override string Name => string.Format("Is [I]{0} {1} {2}",
            VariableUtils.ToPrettyString<int, IntegerVar>(first), compareType.ToPrettyString(), VariableUtils.ToPrettyString<int, IntegerVar>(second));

        public override void Init(Context context)
        {
            first.Init(Owner, context);
            second.Init(Owner, context);
        }

        public override Status Update()
        {
            if (!first.CanGetValue(Owner))
            {
                return Status.Error(id, "Field(first) is invalid");
            }
            if (!second.CanGetValue(Owner))
            {
                return Status.Error(id, "Field(second) is invalid");
            }

            var f = first.GetValue(Owner);
            var s = second.GetValue(Owner);

            // Example: f = 4 and s = 4 gives Success for Equals, LessAndEquals and MoreAndEquals,
            // and Failure for Less and More.
            switch (compareType)
            {
                case CompareType.Equals:
                    return f == s ? Status.Success : Status.Failure;

                case CompareType.Less:
                    return f < s ? Status.Success : Status.Failure;

                case CompareType.LessAndEquals:
                    return f <= s ? Status.Success : Status.Failure;

                case CompareType.More:
                    return f > s ? Status.Success : Status.Failure;

                case CompareType.MoreAndEquals:
                    return f >= s ? Status.Success : Status.Failure;

                default:
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// The clone receives copies of both operands rather than sharing this node's references.
        /// </summary>
        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (IsIntegerVariableCompare) base.Copy(owner);
            copy.first = first.Copy();
            copy.second = second.Copy();
            return copy;
        }

        /// <summary>
        /// Null operands are replaced with constants; operands that are already set are left alone.
        /// </summary>
        public override void OnValidate()
        {
            if (first == null)
            {
                first = IntegerVar.CreateConstant();
            }
            if (second == null)
            {
                second = IntegerVar.CreateConstant();
            }
        }
    }
}
