/*
 * Stands in for a node whose script is missing, keeping that type's name in missingNodeType. Each
 * tick it writes a console warning with the name and returns an error status, without ticking any
 * children it holds.
 */
using UnityEngine;

namespace TorvaRio.BehaviourTree
{
    [System.Serializable]
    [NodeInfo(
        category = "Debug/",
         icon = "console.warnicon.sml"
    )]
    public sealed class MissingNode : CompositeNode
    {
        [SerializeField]
        private string name = "MissingNode";
        public string missingNodeType = string.Empty;

        public MissingNode()
        {
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }

        public override Status Update()
        {
            Debug.LogWarning("Missing Script Node: " + missingNodeType, Tree);
            return Status.Error(id, "Missing Script Node: " + missingNodeType);
        }
    }

}
