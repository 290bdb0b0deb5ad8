using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    /// <summary>
    /// A random float between a certain minimum (inclusive) and maximum (inclusive).
    /// </summary>
    [Serializable]
    public class RandomFloat : FunctionValue<float>
    {
        /// <summary>
        /// The minimum float.
        /// </summary>
        [SerializeField]
        private FloatVar min = null;

        /// <summary>
        /// The maximum float.
        /// </summary>
        [SerializeField]
        private FloatVar max = null;

        /// <summary>
        /// Creates a new random float with constant definitions.
        /// </summary>
        public RandomFloat()
        {
            min = FloatVar.CreateConstant();
            max = FloatVar.CreateConstant();
        }

        // Implements IValue.
        public override void Init(ITreeOwner tree, Context context)
        {
            base.Init(tree, context);

            min.Init(tree, context);
            max.Init(tree, context);
        }

        // Implements IValue<float>.
        public override bool CanGetValue()
        {
            // Only the readiness of min and max is checked. Their order is not checked here.
            return min.CanGetValue(_tree, false) && max.CanGetValue(_tree, false);
        }

        // Implements IValue<float>.
        public override float GetValue()
        {
            float min = this.min.GetValue(_tree);
            float max = this.max.GetValue(_tree);

            // The float overload of UnityEngine.Random.Range includes both ends, so max itself can
            // be returned, matching the class summary.
            return UnityEngine.Random.Range(min, max);
        }

        public override string ToPrettyString()
        {
            // Shown as "Random(min, max)". RandomInteger uses "RandomInt" for its readable form.
            return $"Random({min.ToPrettyString()}, {max.ToPrettyString()})";
        }

        public override object Copy()
        {
            var copy =
                base.Copy()
                .To<RandomFloat>();

            // min and max are copied so that the copy owns its own range definitions.
            copy.min = min.Copy();
            copy.max = max.Copy();

            return copy;
        }

        // Implements IValue.
        public override void OnValidate()
        {
            // A null min or max from serialized data is replaced with a constant before its own
            // validation runs.
            if (min == null)
            {
                min = FloatVar.CreateConstant();
            }
            min.OnValidate();

            if (max == null)
            {
                max = FloatVar.CreateConstant();
            }
            max.OnValidate();
        }
    }
}
