/*
 * Spawns a companion for the carrier on attach, range units ahead in the carrier's facing
 * direction, with the carrier's group and direction and the configured damage. It then attaches a
 * copy of each listed effect to the pet. The pet's Id is kept so that ChangeDamage and AddEffect
 * can update both the stored settings and the live pet. While attached, it listens for player
 * changes to show the pet HP bar.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "PetEffect", menuName = "Data/Effect/PetEffect")]
    public class PetEffect : Effect
    {
        public const string PetEffectName = "PetEffect";
        
        [SerializeField, Required] private PersonData person;
        [SerializeField] private float range;
        [SerializeField] private List<Effect> effects;
        [SerializeField] private float damage;

        private string _petId;
        private ITargetsManager _targetsManager;
        private IEventManager _eventManager;

        public void ChangeDamage(float value)
        {
            damage += value;
            // Before attach, _petId is empty, so only the stored value changes and the later spawn
            // picks it up.
            if (!string.IsNullOrEmpty(_petId))
            {
                var pet = _targetsManager.GetPerson(_petId);
                pet.ChangeDamage(value);
            }
        }

        public void AddEffect(Effect effect)
        {
            effects.Add(effect);
            if (!string.IsNullOrEmpty(_petId))
            {
                var pet = _targetsManager.GetPerson(_petId);
                pet.AttachEffect(effect.Copy(0, 0), _sourceInfo);
            }
        }
        
        protected override void OnAttach(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _eventManager = context.Get<IEventManager>();
            _combatManager.OnPlayerChange += ShowPetHpBar;
            var pet = _combatManager.Spawn(person,
                new PersonInitData(person.name)
                {
                    x = _target.Position.x + range * _target.Direction.GetInt(),
                    groupId = _target.GroupId,
                    direction = _target.Direction,
                    damage = damage
                });
            _petId = pet.Id;

            for (var i = 0; i < effects.Count; i++)
            {
                var effect = effects[i];
                pet.AttachEffect(effect.Copy(0,0), _sourceInfo);
            }
            
            ShowPetHpBar(_combatManager.PlayerName);
        }

        private void ShowPetHpBar(string playerName)
        {
            // The bar is requested only when the carrier is the current player, both at attach and
            // on each OnPlayerChange.
            if (_target.Id == playerName)
            {
                _eventManager.TriggerEvent(new SetHpBar {type = HpBarType.Pet, personId = person.name});
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            
        }

        protected override void OnDetach()
        {
            _combatManager.OnPlayerChange -= ShowPetHpBar;
        }
    }
}
