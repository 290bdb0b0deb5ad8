using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// A random integer between a certain minimum (inclusive) and maximum (inclusive).
    /// </summary>
    [Serializable]
    public class RandomInteger : FunctionValue<int>
    {
        /// <summary>
        /// The minimum integer.
        /// </summary>
        [SerializeField]
        private IntegerVar min = null;

        /// <summary>
        /// The maximum integer.
        /// </summary>
        [SerializeField]
        private IntegerVar max = null;

        /// <summary>
        /// Creates a new random integer with constant definitions.
        /// </summary>
        public RandomInteger()
        {
            min = IntegerVar.CreateConstant();
            max = IntegerVar.CreateConstant();
        }

        // Implements IValue.
        public override void Init(ITreeOwner tree, Context context)
        {
            base.Init(tree, context);

            min.Init(tree, context);
            max.Init(tree, context);
        }

        // Implements IValue<int>.
        public override bool CanGetValue()
        {
            // Readiness covers only whether both bounds can be read, not how their values relate.
            return min.CanGetValue(_tree, false) && max.CanGetValue(_tree, false);
        }

        // Implements IValue<int>.
        public override int GetValue()
        {
            int min = this.min.GetValue(_tree);
            int max = this.max.GetValue(_tree);

            // The int overload of UnityEngine.Random.Range excludes max, so one is added to make
            // max reachable. For example, min 1 and max 6 call Range(1, 7), which returns 1 to 6.
            return UnityEngine.Random.Range(min, max + 1);
        }

        public override string ToPrettyString()
        {
            // Shown as "RandomInt(min, max)" with both bounds inclusive, as in the class summary.
            return $"RandomInt({min.ToPrettyString()}, {max.ToPrettyString()})";
        }

        public override object Copy()
        {
            var copy =
                base.Copy()
                .To<RandomInteger>();

            // Bounds are copied so that the copy owns its own min and max.
            copy.min = min.Copy();
            copy.max = max.Copy();

            return copy;
        }

        // Implements IValue.
        public override void OnValidate()
        {
            // A null bound left by serialization is replaced with a constant before its validation
            // runs.
            if (min == null)
            {
                min = IntegerVar.CreateConstant();
            }
            min.OnValidate();

            if (max == null)
            {
                max = IntegerVar.CreateConstant();
            }
            max.OnValidate();
        }
    }
}
