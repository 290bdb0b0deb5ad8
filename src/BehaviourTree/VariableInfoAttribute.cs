/*
 * Unity property attribute that holds per-field options. By default a field is required, may be a
 * constant, may not be a function, and shows "None" as its null label.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    public class VariableInfoAttribute : PropertyAttribute
    {
        public bool canBeFunction;

        public bool fixedType;

        public bool requiredField = true;

        public bool canBeConstant = true;

        public string nullLabel = "None";

        public string tooltip = string.Empty;
    }
}
