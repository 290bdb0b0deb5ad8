/*
 * A float value function that reads two FloatVar operands, each of which may itself be a function,
 * and combines them with the selected add, subtract, multiply or divide operation. Init passes the
 * tree and context to both operands. CanGetValue is true only when both operands can be read.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    public class FloatOperation : FunctionValue<float>
    {
        [SerializeField, HideLabel, VariableInfo(canBeFunction = true)]
        private FloatVar first;
        [SerializeField]
        private NumberOperationType operation;
        [SerializeField, HideLabel, VariableInfo(canBeFunction = true)]
        private FloatVar second;

        public FloatOperation()
        {
            first = FloatVar.CreateConstant();
            second = FloatVar.CreateConstant();
        }

        public override void Init(ITreeOwner tree, Context context)
        {
            base.Init(tree, context);
            first.Init(tree, context);
            second.Init(tree, context);
        }

        public override bool CanGetValue()
        {
            return first.CanGetValue(_tree, false) && second.CanGetValue(_tree, false);
        }

        public override float GetValue()
        {
            // Both sides are read before the switch. Division follows float rules, so 1 / 0 gives
            // infinity and 0 / 0 gives NaN. An operation value outside the four cases throws.
            float left = first.GetValue(_tree);
            float right = second.GetValue(_tree);
            switch (operation)
            {
                case NumberOperationType.Add:
                    return left + right;
                case NumberOperationType.Subtract:
                    return left - right;
                case NumberOperationType.Multiply:
                    return left * right;
                case NumberOperationType.Divide:
                    return left / right;
                default:
                    throw new Exception();
            }
        }

        public override string ToPrettyString()
        {
            // For example, operands printing as 2 and 3 with Multiply give "(2 * 3)".
            return string.Format("({0} {1} {2})", first.ToPrettyString(), operation.ToPrettyString(), second.ToPrettyString());
        }

        public override object Copy()
        {
            var cloned = (FloatOperation) base.Copy();
            // The operands are replaced with their own copies, so the clone does not hold the
            // source's FloatVar references.
            cloned.first = first.Copy();
            cloned.second = second.Copy();
            return cloned;
        }

        public override void OnValidate()
        {
            // A null operand is replaced by a new constant before it is validated.
            if (first == null)
            {
                first = FloatVar.CreateConstant();
            }
            first.OnValidate();
            
            if (second == null)
            {
                second = FloatVar.CreateConstant();
            }
            second.OnValidate();
        }
    }

    /// <summary>
    /// Maps each operation to its symbol for ToPrettyString; any other value throws.
    /// </summary>
    public static class NumberOperationTypeExtension
    {
        public static string ToPrettyString(this NumberOperationType numberOperationType)
        {
            switch (numberOperationType)
            {
                case NumberOperationType.Add:
                    return "+";
                case NumberOperationType.Subtract:
                    return "-";
                case NumberOperationType.Multiply:
                    return "*";
                case NumberOperationType.Divide:
                    return "/";
                default:
                    throw new Exception();
            }
        }
    }
}
