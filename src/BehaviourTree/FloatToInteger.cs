/*
 * An int value function that reads one FloatVar operand and converts it to an integer; the operand
 * is initialised, copied and validated along with it.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    public class FloatToInteger : FunctionValue<int>
    {
        [SerializeField, VariableInfo(canBeFunction = true)]
        private FloatVar value;

        public FloatToInteger()
        {
            value = FloatVar.CreateConstant();
        }

        public override void Init(ITreeOwner tree, Context context)
        {
            base.Init(tree, context);
            value.Init(tree, context);
        }

        public override bool CanGetValue()
        {
            return value.CanGetValue(_tree, false);
        }

        public override int GetValue()
        {
            // The cast truncates toward zero: 2.7 gives 2 and -2.7 gives -2.
            return (int) value.GetValue(_tree);
        }

        public override string ToPrettyString()
        {
            return string.Format("Integer({0})", value.ToPrettyString());
        }

        public override object Copy()
        {
            var cloned = (FloatToInteger) base.Copy();
            cloned.value = value.Copy();
            return cloned;
        }

        public override void OnValidate()
        {
            if (value == null)
            {
                value = FloatVar.CreateConstant();
            }

            value.OnValidate();
        }
    }
}
