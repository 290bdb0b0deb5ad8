/*
 * Action node that reads a float operand, combines it with a second operand according to
 * operationType, writes the result back into the first operand and returns Success. If either
 * operand fails CanGetValue, the node returns an Error status and writes nothing.
 */
using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Action/Variable/")]
    public class NumberVariableOperation : ActionNode
    {
        /// <summary>
        /// This operand receives the result, so it must be a variable, not a constant.
        /// </summary>
        [SerializeField]
        [VariableInfo(canBeConstant = false)]
        FloatVar firstVariable;

        [SerializeField]
        VariableOperationType operationType;

        [SerializeField]
        FloatVar secondVariable;

        public override string Name => string.Format("[D]{0} {1} {2}",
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
            // Example with first 5 and second 2: Set stores 2, Add stores 7 and Subtract stores 3.
            // An operationType not listed here throws.
            switch (operationType)
            {
                case VariableOperationType.Set:
                    result = secondVariable.GetValue(Owner);
                    break;

                case VariableOperationType.Add:
                    result += secondVariable.GetValue(Owner);
                    break;

                case VariableOperationType.Subtract:
                    result -= secondVariable.GetValue(Owner);
                    break;

                // Swap writes the first operand's old value into the second; the first then takes
                // the second's old value in the write below.
                case VariableOperationType.Swap:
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
            var copy = (NumberVariableOperation) base.Copy(owner);
            copy.firstVariable = firstVariable.Copy();
            copy.secondVariable = secondVariable.Copy();
            return copy;
        }

        /// <summary>
        /// Only null operands are filled: the first with a variable, in line with its no-constant
        /// restriction, and the second with a constant.
        /// </summary>
        public override void OnValidate()
        {
            if (firstVariable == null)
            {
                firstVariable = FloatVar.CreateVariable(string.Empty);
            }
            if (secondVariable == null)
            {
                secondVariable = FloatVar.CreateConstant();
            }
        }
    }

    public static class VariableOperationTypeExtension
    {
        /// <summary>
        /// Gives the symbol each operation shows in Name; an unlisted value throws.
        /// </summary>
        public static string ToPrettyString(this VariableOperationType variableOperationType)
        {
            switch (variableOperationType)
            {
                case VariableOperationType.Set:
                    return "=";
                case VariableOperationType.Add:
                    return "+=";
                case VariableOperationType.Subtract:
                    return "-=";
                case VariableOperationType.Swap:
                    return "<>";
                default:
                    throw new Exception();
            }
        }
    }
}
