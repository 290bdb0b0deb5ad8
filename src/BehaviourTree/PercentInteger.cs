using System;
using UnityEngine;
using Sirenix.OdinInspector;
using TorvaRio.Utilities;

namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// An integer percent operation that modifies an integer by a given percentage.
    /// </summary>
    [Serializable]
    public class PercentInteger : FunctionValue<int>
    {
        /// <summary>
        /// The total integer value.
        /// </summary>
        [SerializeField, VariableInfo(canBeFunction = true)]
        private IntegerVar value = null;

        /// <summary>
        /// The percent (0-100) to factor the first integer by.
        /// </summary>
        [SerializeField, VariableInfo(canBeFunction = true)]
        private IntegerVar percent = null;

        /// <summary>
        /// Creates a new integer percent operation.
        /// </summary>
        public PercentInteger()
        {
            value = IntegerVar.CreateConstant();
            percent = IntegerVar.CreateConstant();
        }

        // Implements IValue.
        public override void Init(ITreeOwner tree, Context context)
        {
            base.Init(tree, context);

            value.Init(tree, context);
            percent.Init(tree, context);
        }

        // Implements IValue<int>.
        public override bool CanGetValue()
        {
            // Both the base value and the percent must be readable before GetValue can be used.
            return value.CanGetValue(_tree, false) && percent.CanGetValue(_tree, false);
        }

        // Implements IValue<int>.
        public override int GetValue()
        {
            int value = this.value.GetValue(_tree);
            int percent = this.percent.GetValue(_tree);

            // How the percentage is applied, including rounding and any limits on percent, is
            // decided by MathUtils.GetPercentInt.
            return MathUtils.GetPercentInt(value, percent);
        }

        public override string ToPrettyString()
        {
            // The trailing "%" marks the second argument as a percentage in the readable form.
            return $"PercentInt({value.ToPrettyString()}, {percent.ToPrettyString()}%)";
        }

        public override object Copy()
        {
            var copy =
                base.Copy()
                .To<PercentInteger>();

            // Each operand is copied separately so that later edits to one instance do not reach
            // the other.
            copy.value = value.Copy();
            copy.percent = percent.Copy();

            return copy;
        }

        // Implements IValue.
        public override void OnValidate()
        {
            // Each field is checked for null on its own. A fresh constant stands in for whichever
            // field is missing before validation runs.
            if (value == null)
            {
                value = IntegerVar.CreateConstant();
            }
            value.OnValidate();

            if (percent == null)
            {
                percent = IntegerVar.CreateConstant();
            }
            percent.OnValidate();
        }
    }
}
