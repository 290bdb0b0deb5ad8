/*
 * Spawns a rooting area at a spot ahead of the caster and follows the same timed phase pattern as
 * the other area casts. Phase 1 blocks interruption and starts the animation. Phase 2, at
 * _rootsStartTime, places a container named RootArea and attaches a RootAreaEffect built from the
 * roots fields. Phase 3 waits for _rootsIndependentTime, and only during it does OnInterrupt
 * dispel the area. Phase 4 waits for _duration, then allows interruption again.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "ElvenWizardressRootsSpot", menuName = "Data/Skill/ElvenWizardressRootsSpot")]
    public class ElvenWizardressSkill4 : Skill
    {
        //  поля //
        // параметры //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("range")][SerializeField] private float _range;
        [FormerlySerializedAs("rootsStartTime")][SerializeField] private float _rootsStartTime;
        /// <summary>
        /// Total-time threshold that ends phase 3; an interrupt after this point leaves the root
        /// area in place.
        /// </summary>
        [FormerlySerializedAs("rootsIndependentTime")][SerializeField] private float _rootsIndependentTime;

        [FormerlySerializedAs("rootsActTime")][SerializeField] private float _rootsActTime;
        [FormerlySerializedAs("rootsActDuration")][SerializeField] private float _rootsActDuration;
        [FormerlySerializedAs("rootsDuration")][SerializeField] private float _rootsDuration;
        [FormerlySerializedAs("rootsRange")][SerializeField] private float _rootsRange;
        /// <summary>
        /// Serialized effect passed to RootAreaEffect.Create together with the area timings; this
        /// class never attaches it directly.
        /// </summary>
        [FormerlySerializedAs("rootsBuff")][SerializeField] private Effects.Effect _rootsBuff;
        [FormerlySerializedAs("animationObject")][SerializeField] private DeadlyRage.Combat.AnimationObject _animationObject;

        // анимация //
        [FormerlySerializedAs("animationName")][SerializeField] private string _animationName;

        /// <summary>
        /// Kept so OnInterrupt can dispel the area; it is assigned when phase 2 fires.
        /// </summary>
        private Effects.Effect _rootsEffect;

        //  методы  //
        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 1:
                    IsInterruptible = false;
                    _source.View.SetAnimation(_animationName, false);
                    _phase++;
                    break;
                case 2:
                    if (_totalTime >= _rootsStartTime)
                    {
                        // X is offset by _range signed by the facing, and Y is kept: x 2, _range 4
                        // and GetInt returning 1 place the area at x 6.
                        var container = EffectContainer.Create("RootArea", new Vector2(_source.Position.x + _range * _source.Direction.GetInt(), _source.Position.y));

                        _rootsEffect = Effects.RootAreaEffect.Create(_rootsDuration, _rootsActTime, _rootsActDuration, _rootsRange, _rootsBuff, _animationObject);
                        container.AttachEffect(_rootsEffect, ActionInfo);

                        _phase++;
                    }
                    break;
                case 3:
                    if (_totalTime >= _rootsIndependentTime)
                    {
                        _phase++;
                    }
                    break;
                case 4:
                    if (_totalTime >= _duration)
                    {
                        IsInterruptible = true;
                        _phase = -1;    // end
                    }
                    break;
            }
        }

        protected override void OnInterrupt()
        {
            // Only in phase 3 has this cast already assigned _rootsEffect while still before
            // _rootsIndependentTime.
            if (_phase == 3)
            {
                _rootsEffect.Dispel();
            }
        }
    }
}
