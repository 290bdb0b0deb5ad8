/*
 * Pairs a script type name with an integer order; Serializable lets Unity store it.
 */
using System;

namespace TorvaRio.DeadlyRage.Managers
{
    [Serializable]
    public struct ScriptOrder
    {
        public string scriptType;
        public int order;
    }
}
