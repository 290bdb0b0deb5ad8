/*
 * Produces an int by reading two integer operands, each a constant or a nested function, and
 * combining them with the chosen arithmetic operation. Init hands the tree and context to the base
 * and to both operands before any value is read. CanGetValue reports whether both operands are
 * readable, and GetValue evaluates both operands before it applies the operation. Copy and
 * OnValidate treat the two operands the same way, and OnValidate replaces a missing operand with a
 * constant.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// An integer operation.
    /// </summary>
    [Serializable]
    public class IntegerOperation : FunctionValue<int>
    {
        /// <summary>
        /// The first integer.
        /// </summary>
        [SerializeField, HideLabel, VariableInfo(canBeFunction = true)]
        private IntegerVar first = null;

        /// <summary>
        /// The operation of the two integers.
        /// </summary>
        [SerializeField]
        private NumberOperationType operation;

        /// <summary>
        /// The second integer.
        /// </summary>
        [SerializeField, HideLabel, VariableInfo(canBeFunction = true)]
        private IntegerVar second = null;

        /// <summary>
        /// Creates a new integer operation with constant definitions.
        /// </summary>
        public IntegerOperation()
        {
            first = IntegerVar.CreateConstant();
            second = IntegerVar.CreateConstant();
        }

        // Implements IValue.
        public override void Init(ITreeOwner tree, Context context)
        {
            base.Init(tree, context);

            // Both operands receive the same tree and context as this node.
            first.Init(tree, context);
            second.Init(tree, context);
        }

        // Implements IValue<int>.
        public override bool CanGetValue()
        {
            // Because of the short-circuit, the second operand is not checked when the first
            // already reports false.
            return first.CanGetValue(_tree, false) && second.CanGetValue(_tree, false);
        }

        // Implements IValue<int>.
        public override int GetValue()
        {
            // The locals shadow the fields, so the fields are reached through this. Both operands
            // are read whatever the operation is.
            int first = this.first.GetValue(_tree);
            int second = this.second.GetValue(_tree);

            switch (operation)
            {
                case NumberOperationType.Add:
                    // In an unchecked context int arithmetic wraps, so int.MaxValue + 1 gives
                    // int.MinValue.
                    return first + second;

                case NumberOperationType.Subtract:
                    return first - second;

                case NumberOperationType.Multiply:
                    return first * second;

                case NumberOperationType.Divide:
                    // Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives
                    // -3. A zero second operand throws DivideByZeroException.
                    return first / second;

                default:
                    // Any operation value without a case here throws.
                    throw new Exception();
            }
        }

        public override string ToPrettyString()
        {
            // The parentheses keep nested operations readable.
            return $"({first.ToPrettyString()} {operation.ToPrettyString()} {second.ToPrettyString()})";
        }

        public override object Copy()
        {
            var copy =
                base.Copy()
                .To<IntegerOperation>();

            // The copy gets each operand's own Copy result instead of what base.Copy left in these
            // fields.
            copy.first = first.Copy();
            copy.second = second.Copy();

            return copy;
        }

        // Implements IValue.
        public override void OnValidate()
        {
            // A null operand becomes a constant so the next OnValidate call has an object to run
            // on.
            if (first == null)
            {
                first = IntegerVar.CreateConstant();
            }
            first.OnValidate();

            if (second == null)
            {
                second = IntegerVar.CreateConstant();
            }
            second.OnValidate();
        }
    }
}
