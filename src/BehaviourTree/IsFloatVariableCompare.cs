/*
 * Condition node that compares two float operands, either of which its VariableInfo allows to be a
 * function. It returns Success or Failure according to compareType, or an Error status if an
 * operand cannot be read. Init hands Owner and context to both operands before updates, and Copy
 * and OnValidate give each node its own non-null operands.
 */
using System;
using TorvaRio.Utilities;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Condition/Variable/")]
    public class IsFloatVariableCompare : ActionNode
    {
        [SerializeField]
        [VariableInfo(canBeFunction = true)]
        FloatVar firstVariable;

        [SerializeField]
        CompareType compareType;

        [SerializeField]
        [VariableInfo(canBeFunction = true)]
        FloatVar secondVariable;

        public override string Name => string.Format("Is [F]{0} {1} {2}",
            firstVariable.ToPrettyString(), compareType.ToPrettyString(), secondVariable.ToPrettyString());

        /// <summary>
        /// Both operands are initialised with Owner and context, because VariableInfo lets either
        /// one be a function.
        /// </summary>
        public override void Init(Context context)
        {
            firstVariable.Init(Owner, context);
            secondVariable.Init(Owner, context);
        }

        public override Status Update()
        {
            if (!firstVariable.CanGetValue(Owner))
            {
                return Status.Error(id, "Field(firstVariable) is invalid");
            }
            if (!secondVariable.CanGetValue(Owner))
            {
                return Status.Error(id, "Field(secondVariable) is invalid");
            }

            var first = firstVariable.GetValue(Owner);
            var second = secondVariable.GetValue(Owner);

            // The first operand is on the left. With first 2.5 and second 3, Less and
            // LessAndEquals succeed, while More, MoreAndEquals and Equals fail. Equals uses exact
            // float equality with no tolerance.
            switch (compareType)
            {
                case CompareType.Equals:
                    return first == second ? Status.Success : Status.Failure;

                case CompareType.Less:
                    return first < second ? Status.Success : Status.Failure;

                case CompareType.LessAndEquals:
                    return first <= second ? Status.Success : Status.Failure;

                case CompareType.More:
                    return first > second ? Status.Success : Status.Failure;

                case CompareType.MoreAndEquals:
                    return first >= second ? Status.Success : Status.Failure;

                // A compareType outside the five handled cases throws instead of returning a
                // status.
                default:
                    throw new System.Exception();
            }
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (IsFloatVariableCompare) base.Copy(owner);
            copy.firstVariable = firstVariable.Copy();
            copy.secondVariable = secondVariable.Copy();
            return copy;
        }

        public override void OnValidate()
        {
            if (firstVariable == null)
            {
                firstVariable = FloatVar.CreateConstant();
            }
            if (secondVariable == null)
            {
                secondVariable = FloatVar.CreateConstant();
            }
        }
    }
}
