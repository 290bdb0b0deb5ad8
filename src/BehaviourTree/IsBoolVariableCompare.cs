/*
 * Condition node that reads two boolean operands through Owner and returns Success when they
 * compare as compareType asks, Failure otherwise. An unreadable operand returns an Error status
 * instead. Nothing is written back to either operand.
 */
using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Condition/Variable/")]
    public class IsBoolVariableCompare : ActionNode
    {
        [SerializeField]
        BoolVar firstVariable;

        [SerializeField]
        BoolCompareType compareType;

        [SerializeField]
        BoolVar secondVariable;

        public override string Name => string.Format("Is {0} {1} {2}",
            firstVariable.ToPrettyString(), compareType.ToPrettyString(), secondVariable.ToPrettyString());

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

            // Example: first true and second true gives Success for Equals and Failure for
            // NotEquals.
            switch (compareType)
            {
                case BoolCompareType.Equals:
                    return first == second ? Status.Success : Status.Failure;

                case BoolCompareType.NotEquals:
                    return first != second ? Status.Success : Status.Failure;

                default:
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// The clone gets copies of both operands in place of this node's references.
        /// </summary>
        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (IsBoolVariableCompare) base.Copy(owner);
            copy.firstVariable = firstVariable.Copy();
            copy.secondVariable = secondVariable.Copy();
            return copy;
        }

        /// <summary>
        /// Only null operands are replaced, each with a constant; operands that are already set are
        /// left as they are.
        /// </summary>
        public override void OnValidate()
        {
            if (firstVariable == null)
            {
                firstVariable = BoolVar.CreateConstant();
            }
            if (secondVariable == null)
            {
                secondVariable = BoolVar.CreateConstant();
            }
        }
    }

    public static class BoolCompareTypeExtension
    {
        /// <summary>
        /// An unknown compare type falls back to the enum's name rather than throwing, so Name can
        /// still be built.
        /// </summary>
        public static string ToPrettyString(this BoolCompareType compareType)
        {
            switch (compareType)
            {
                case BoolCompareType.Equals:
                    return "=";
                case BoolCompareType.NotEquals:
                    return "!=";
                default:
                    return compareType.ToString();
            }
        }
    }
}
