/*
 * Turns one integer operand, a constant or a nested function, into a float. Init must run first to
 * pass the tree and context to the operand, which GetValue then reads through _tree. OnValidate
 * swaps in a constant when the operand is null.
 */
using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// An integer to float conversion.
    /// </summary>
    [Serializable]
    public class IntegerToFloat : FunctionValue<float>
    {
        /// <summary>
        /// The value.
        /// </summary>
        [SerializeField, VariableInfo(canBeFunction = true)]
        private IntegerVar value = null;

        /// <summary>
        /// Creates a new integer to float conversion with constant definitions.
        /// </summary>
        public IntegerToFloat()
        {
            value = IntegerVar.CreateConstant();
        }

        // Implements IValue.
        public override void Init(ITreeOwner tree, Context context)
        {
            base.Init(tree, context);

            value.Init(tree, context);
        }

        // Implements IValue<float>.
        public override bool CanGetValue()
        {
            // Readiness depends only on the single operand.
            return value.CanGetValue(_tree, false);
        }

        // Implements IValue<float>.
        public override float GetValue()
        {
            int value = this.value.GetValue(_tree);
            // The int converts to float implicitly. Values above 2^24 can lose precision, so
            // 16777217 becomes 16777216.
            return value;
        }
        public override string ToPrettyString()
        {
            return $"Float({value.ToPrettyString()})";
        }
        public override object Copy()
        {
            var copy =
                base.Copy()
                .To<IntegerToFloat>();

            // The copy gets the operand's own Copy result.
            copy.value = value.Copy();

            return copy;
        }

        // Implements IValue.
        public override void OnValidate()
        {
            if (value == null)
            {
                value = IntegerVar.CreateConstant();
            }
            value.OnValidate();
        }
    }
}
