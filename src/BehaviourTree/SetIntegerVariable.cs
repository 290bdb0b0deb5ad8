/*
 * Integer version of the float assignment node. Init gives both fields Owner and context, since
 * value may be a function. Update reads value through Owner, stores it in variable and returns
 * Success, or returns an Error naming the first field that fails CanGetValue.
 */
using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Action/Variable/")]
    public class SetIntegerVariable : ActionNode
    {
        [SerializeField]
        [VariableInfo(canBeConstant = false)]
        IntegerVar variable;

        [SerializeField]
        [VariableInfo(canBeFunction = true)]
        IntegerVar value;

        public override string Name => string.Format("[I]{0} = {1}",
                variable.ToPrettyString(), value.ToPrettyString());

        public override void Init(Context context)
        {
            variable.Init(Owner, context);
            value.Init(Owner, context);
        }

        /// <summary>
        /// The checks run in field order, so when both fields are invalid the error names variable.
        /// </summary>
        public override Status Update()
        {
            if (!variable.CanGetValue(Owner))
            {
                return Status.Error(id, "Field(variable) is invalid");
            }
            if (!value.CanGetValue(Owner))
            {
                return Status.Error(id, "Field(value) is invalid");
            }

            var enterValue = value.GetValue(Owner);
            variable.SetValue(Owner, enterValue);

            return Status.Success;
        }

        /// <summary>
        /// Copy replaces the clone's field references with copies of this node's fields.
        /// </summary>
        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (SetIntegerVariable) base.Copy(owner);
            copy.variable = variable.Copy();
            copy.value = value.Copy();
            return copy;
        }

        /// <summary>
        /// Only null fields are replaced: variable gets a variable and value gets a constant.
        /// </summary>
        public override void OnValidate()
        {
            if (variable == null)
            {
                variable = IntegerVar.CreateVariable(string.Empty);
            }
            if (value == null)
            {
                value = IntegerVar.CreateConstant();
            }
        }
    }
}
