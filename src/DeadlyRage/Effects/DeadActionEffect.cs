/*
 * Delayed death blast: once the target is dead it waits damageTime seconds, then damages the
 * persons selected in range of the target's position and can shake the camera. A three-state
 * _phase keeps it to a single blast: 0 watches for death, 1 counts the delay, and 2 has no case,
 * so nothing more happens.
 */
using UnityEngine;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "DeadActionEffect", menuName = "Data/Effect/DeadActionEffect")]
    public class DeadActionEffect : Effect
    {
        [SerializeField] private float range;
        /// <summary>
        /// Selection rule handed unchanged to GetPersonsInZone together with the target's group and
        /// id.
        /// </summary>
        [SerializeField] private PersonSelectType targetType;
        [SerializeField] private float damagePct;
        [SerializeField] private float damageTime;
        [SerializeField] private bool cameraShake;

        private ITargetsManager _targetsManager;
        private IEventManager _eventManager;

        /// <summary>
        /// _totalTime at the first update in which the target was seen dead.
        /// </summary>
        private float _deadTime;
        private int _phase;

        protected override void OnAttach(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _eventManager = context.Get<IEventManager>();
        }

        protected override void OnDetach()
        {
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 0:
                    if (_target.IsDead())
                    {
                        _deadTime = _totalTime;
                        _phase = 1;
                    }

                    break;
                case 1:
                    // Example: death seen at _totalTime 4 with damageTime 1.5 fires on the first
                    // update at or after 5.5.
                    if (_totalTime - _deadTime >= damageTime)
                    {
                        // Computed once from the dead target's Damage and applied equally to every
                        // person hit.
                        var damage = _target.Damage.GetPercentInt(damagePct);
                        var targets = _targetsManager.GetPersonsInZone(_target.Position.x, range, _target.GroupId, targetType, _target.Id, true);
                        foreach (var target in targets)
                        {
                            target.ApplyDamage(damage, SourceInfo);
                        }

                        if (cameraShake)
                        {
                            _eventManager.TriggerEvent(new CameraShakingEvent());
                        }

                        _phase = 2;
                    }

                    break;
            }
        }
    }
}
