/*
 * Plays a configured animation as a timed action with no gameplay effect: the first update turns
 * interruptibility off, starts a CanInterruptProcess with _interruptTime and starts the animation,
 * and later updates wait for _totalTime to reach _duration.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "ActionSkill", menuName = "Data/Skill/ActionSkill")]
    public class ActionSkill : Skill
    {
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;
        [FormerlySerializedAs("loopAnimation")] [SerializeField] private bool _loopAnimation;

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                    case 1:
                        IsInterruptible = false;
                        AddProcess(new CanInterruptProcess(this, _interruptTime));
                        _source.View.SetAnimation(_animationName, _loopAnimation);
                        _phase++;
                        break;
                    case 2:
                        // A _phase of -1 matches no case here, so later updates do nothing. Phase
                        // 1 and this check never run in the same call, so a zero _duration ends on
                        // the second update.
                        if (_totalTime >= _duration) _phase = -1;
                        break;
            }
        }
    }
}
