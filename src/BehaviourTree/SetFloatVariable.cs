/*
 * Action node that copies a float value, which may be a function, into a target variable and
 * returns Success. Init passes Owner and context to both fields. If either field fails
 * CanGetValue, the node returns an Error status without writing.
 */
using System;
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [Serializable]
    [NodeInfo(category = "Action/Variable/")]
    public class SetFloatVariable : ActionNode
    {
        [SerializeField]
        [VariableInfo(canBeConstant = false)]
        FloatVar variable;

        [SerializeField]
        [VariableInfo(canBeFunction = true)]
        FloatVar value;

        public override string Name => string.Format("[F]{0} = {1}",
                variable.ToPrettyString(), value.ToPrettyString());

        public override void Init(Context context)
        {
            variable.Init(Owner, context);
            value.Init(Owner, context);
        }

        public override Status Update()
        {
            // The target is checked with CanGetValue too, even though it is only written here.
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
        /// The clone gets its own copies of both fields.
        /// </summary>
        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (SetFloatVariable) base.Copy(owner);
            copy.variable = variable.Copy();
            copy.value = value.Copy();
            return copy;
        }

        /// <summary>
        /// Only null fields are replaced: the target with a variable, because it cannot be a
        /// constant, and the value with a constant.
        /// </summary>
        public override void OnValidate()
        {
            if (variable == null)
            {
                variable = FloatVar.CreateVariable(string.Empty);
            }
            if (value == null)
            {
                value = FloatVar.CreateConstant();
            }
        }
    }
}
