/*
 * Roots one enemy found along the caster's facing, using a targets manager taken from the Context
 * in OnInit. Phase 1 blocks interruption and starts the cast animation. Phase 2 waits for
 * _rootTime, searches once and attaches a RootEffect built from _rootDuration and
 * _animationObject. Phase 3 waits for _duration, then allows interruption again.
 */
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "ElvenWizardressRootsOld", menuName = "Data/Skill/ElvenWizardressRootsOld")]
    public class ElvenWizardressSkill1 : Skill
    {
        //  поля //
        private ITargetsManager _targetsManager;

        // параметры //
        [FormerlySerializedAs("duration")][SerializeField] private float _duration;
        [FormerlySerializedAs("rootTime")][SerializeField] private float _rootTime;
        [FormerlySerializedAs("rootDuration")][SerializeField] private float _rootDuration;
        [FormerlySerializedAs("animationObject")][SerializeField] private AnimationObject _animationObject;
        [FormerlySerializedAs("range")][SerializeField] private float _range;
        /// <summary>
        /// Offset from the caster's x, along the facing, at which the search starts; _range is the
        /// search length measured from that point.
        /// </summary>
        [FormerlySerializedAs("rangeStart")][SerializeField] private float _rangeStart;

        // анимация //
        [FormerlySerializedAs("animationName")][SerializeField] private string _animationName;

        //  методы  //
        protected override void OnInit(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
        }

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
                    if (_totalTime >= _rootTime)
                    {
                        // Start point example: with x 5, _rangeStart 1 and GetInt returning 1, the
                        // search starts at x 6 and runs in the facing direction over _range.
                        IPerson target = _targetsManager.GetEnemyInDirection(_source.Position.x + _rangeStart * _source.Direction.GetInt(), _source.Direction, _range, _source.GroupId, true);
                        if (target != null)
                        {
                            target.AttachEffect(RootEffect.Create(_rootDuration, _animationObject), ActionInfo);
                        }
                        // The phase advances even when no target is found, so the search runs only
                        // once per cast.
                        _phase++;
                    }
                    break;
                case 3:
                    if (_totalTime >= _duration)
                    {
                        IsInterruptible = true;
                        _phase = -1;    // end
                    }
                    break;
            }
        }
    }
}
