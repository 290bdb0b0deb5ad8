/*
 * Turns order events into casts for its target. Attach subscribes OnOrder to PersonOrderEventData
 * through the context's event manager, and detach unsubscribes from the same stored manager.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "ListenOrderEffect", menuName = "Data/Effect/ListenOrderEffect")]
    public class ListenOrderEffect : Effect
    {
        [SerializeField] private string[] dispelEffectsOnOrder;
        
        private IEventManager _eventManager;

        protected override void OnAttach(Context context)
        {
            _eventManager = context.Get<IEventManager>();
            _eventManager.AddListener<PersonOrderEventData>(OnOrder, true);
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            _eventManager.RemoveListener<PersonOrderEventData>(OnOrder);
        }
        
        /// <summary>
        /// Orders for other persons are ignored. For a matching targetId, every current effect
        /// whose Name is listed in dispelEffectsOnOrder is dispelled first, and only then does the
        /// CastCommand run with the order's skill name and direction.
        /// </summary>
        private void OnOrder(PersonOrderEventData eventData)
        {
            if (eventData.targetId == _target.Id)
            {
                foreach (var effect in _target.GetEffects())
                {
                    if (System.Array.IndexOf(dispelEffectsOnOrder, effect.Name) != -1)
                    {
                        effect.Dispel();
                    }
                }

                _target.ExecuteCommand(new CastCommand
                {
                    SkillName = eventData.skillName,
                    Direction = eventData.direction
                });
            }
        }
    }
}
