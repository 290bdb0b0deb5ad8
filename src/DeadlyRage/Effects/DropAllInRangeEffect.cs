/*
 * On each update, hits enemies within range in front of the target, each enemy only once over the
 * effect's lifetime, tracked by id. A hit deals a percentage of the target's damage and attaches a
 * DropEffect that pushes the enemy in the target's facing direction.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "DropAllInRangeEffect", menuName = "Data/Effect/DropAllInRangeEffect")]
    public class DropAllInRangeEffect : Effect
    {
        [SerializeField] private float range;
        [SerializeField] private float damagePct;
        [SerializeField, RangeValue, MinValue(0)] private Vector2 pushDistance;
        [SerializeField] private float pushDuration;

        private ITargetsManager _targetsManager;

        /// <summary>
        /// Ids of enemies already hit; never cleared, so an enemy that leaves and re-enters the
        /// zone is not hit again.
        /// </summary>
        private List<string> _personIds = new List<string>();
        
        protected override void OnAttach(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            var enemies = _targetsManager.GetEnemiesInDirectionZone(_target.Position.x,
                _target.Direction, range, _target.GroupId);
            foreach (var enemy in enemies)
            {
                if (_personIds.Contains(enemy.Id))
                {
                    continue;
                }
                
                _personIds.Add(enemy.Id);

                var damage = _target.Damage.GetPercentInt(damagePct);
                enemy.ApplyDamage(damage, _sourceInfo);

                // Speed is the rolled distance divided by pushDuration, scaled by the facing
                // direction's GetInt. Example: distance 4 and pushDuration 0.5 give 8 times that
                // factor.
                var speed = UnityEngine.Random.Range(pushDistance.x, pushDistance.y) * _target.Direction.GetInt() / pushDuration;
                enemy.AttachEffect(DropEffect.Create(pushDuration, speed), _sourceInfo);
            }
        }

        protected override void OnDetach()
        {
        }
    }
}
