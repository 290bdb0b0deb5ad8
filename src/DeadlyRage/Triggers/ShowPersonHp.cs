/*
 * Raises a SetHpBar event carrying a person id, a bar type and an icon, then succeeds. When a
 * person id is set, the person must exist, and its data icon fills in for a missing configured
 * icon. Both managers are taken from the context in Init.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class ShowPersonHp : ActionNode
    {
        [FormerlySerializedAs("personId")] [SerializeField] private string _personId = string.Empty;
        /// <summary>
        /// Defaults to the Boss bar type.
        /// </summary>
        [FormerlySerializedAs("type")] [SerializeField] private HpBarType _type = HpBarType.Boss;
        [FormerlySerializedAs("icon")] [SerializeField] private Sprite _icon;

        private IEventManager _eventManager;
        private ITargetsManager _targetsManager;

        public override string Name => $"Show {_personId} bar as {_type}";

        public override void Init(Context context)
        {
            _eventManager = context.Get<IEventManager>();
            _targetsManager = context.Get<ITargetsManager>();
        }

        public override Status Update()
        {
            var icon = _icon;
            // An empty person id skips the lookup and sends the event with the empty id and the
            // configured icon, which may be null.
            if (_personId != string.Empty)
            { 
                var person = _targetsManager.GetPerson(_personId);
                if (person == null)
                    return Status.Error(id, $"Person({_personId}) not found");

                // A configured icon takes priority; the person's data icon is used only when none
                // is set.
                if (icon == null)
                    icon = person.Data.icon;
            }

            _eventManager.TriggerEvent(new SetHpBar()
            {
                personId = _personId,
                type = _type,
                icon = icon
            });
            return Status.Success;
        }
    }
}
