/*
 * Behaviour-tree action that reads two boolean operands through the node's Owner, combines them as
 * operationType selects, writes the result into the first operand and returns Success. Both
 * operands are checked with CanGetValue before any read or write, so an unreadable operand returns
 * an Error status and nothing is changed. The extension class supplies the operator symbols that
 * Name puts between the two operands.
 */
using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Action/Variable/")]
    public class BoolVariableOperation : ActionNode
    {
        /// <summary>
        /// This is the target of the write, so it cannot be a constant.
        /// </summary>
        [SerializeField]
        [VariableInfo(canBeConstant = false)]
        BoolVar firstVariable;

        [SerializeField]
        BoolVariableOperationType operationType;

        [SerializeField]
        BoolVar secondVariable;

        public override string Name => string.Format("{0} {1} {2}",
            firstVariable.ToPrettyString(), operationType.ToPrettyString(), secondVariable.ToPrettyString());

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

            var result = firstVariable.GetValue(Owner);
            // Example with first true and second false: And stores false, Or stores true, Set
            // stores false, and Inverse stores true because it negates the second operand, not the
            // first.
            switch (operationType)
            {
                case BoolVariableOperationType.Set:
                    result = secondVariable.GetValue(Owner);
                    break;

                case BoolVariableOperationType.And:
                    result = result & secondVariable.GetValue(Owner);
                    break;

                case BoolVariableOperationType.Or:
                    result = result | secondVariable.GetValue(Owner);
                    break;

                case BoolVariableOperationType.Inverse:
                    result = !secondVariable.GetValue(Owner);
                    break;

                // Swap exchanges the values: the second operand gets the first's old value here,
                // and the first gets the second's old value below.
                case BoolVariableOperationType.Swap:
                    var previous = result;
                    result = secondVariable.GetValue(Owner);
                    secondVariable.SetValue(Owner, previous);
                    break;

                default:
                    throw new System.Exception();
            }

            firstVariable.SetValue(Owner, result);

            return Status.Success;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (BoolVariableOperation) base.Copy(owner);
            copy.firstVariable = firstVariable.Copy();
            copy.secondVariable = secondVariable.Copy();
            return copy;
        }

        /// <summary>
        /// Reset replaces both operands whatever they held: the first becomes a variable and the
        /// second a constant.
        /// </summary>
        public override void Reset()
        {
            firstVariable = BoolVar.CreateVariable(string.Empty);
            secondVariable = BoolVar.CreateConstant();
        }
    }

    public static class BoolVariableOperationTypeExtension
    {
        /// <summary>
        /// Maps each operation to the symbol shown in Name; a value not listed throws.
        /// </summary>
        public static string ToPrettyString(this BoolVariableOperationType variableOperationType)
        {
            switch (variableOperationType)
            {
                case BoolVariableOperationType.Set:
                    return "=";
                case BoolVariableOperationType.And:
                    return "&=";
                case BoolVariableOperationType.Or:
                    return "|=";
                case BoolVariableOperationType.Inverse:
                    return "=!";
                case BoolVariableOperationType.Swap:
                    return "<>";
                default:
                    throw new Exception();
            }
        }
    }
}
