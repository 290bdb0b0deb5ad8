/*
 * Base for behaviour tree conditions; AI casts the owner to PersonAI, giving null for any other
 * owner.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
namespace TorvaRio.DeadlyRage.AI
{
    public abstract class AIConditionNode : ConditionNode
    {
        protected PersonAI AI => Owner as PersonAI;
    }
}
