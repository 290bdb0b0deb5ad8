/*
 * Action that records the fighter's Hp in Start and runs until Hp has moved by _hp from that
 * value. A negative _hp waits for a loss of at least that size; otherwise it waits for a gain. End
 * clears the stored Hp.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.AI
{
    [System.Serializable]
    [NodeInfo(category = "Action/AI/")]
    public class WaitForHpChange : AIAction
    {
        [FormerlySerializedAs("hp")] [SerializeField]
        private float _hp;

        private float _startHp;
        
        public override string Name => $"On hp change by {_hp}";

        public override Status Start()
        {
            _startHp = AI.Person.Hp;
            return Status.Ready;
        }

        public override Status Update()
        {
            var person = AI.Person;
            if (_hp < 0)
            {
                // Example: a start Hp of 100 with _hp -20 succeeds once Hp is 80 or less.
                return person.Hp <= _startHp + _hp ? Status.Success : Status.Running;
            }
            
            // An _hp of 0 succeeds at once unless Hp has already dropped below the starting value.
            return person.Hp >= _startHp + _hp ? Status.Success : Status.Running;
        }

        public override void End()
        {
            _startHp = 0;
        }
    }
}
