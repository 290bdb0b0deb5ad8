/*
 * A tree action that drives either a named decoration animation or the UI animation. The reserved
 * id "#UI" raises a PlayUIAnimation event through the event manager. Any other id is looked up in
 * the targets manager, switched on or off, and optionally given a new animation on a track.
 */
using TorvaRio.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [NodeInfo(category = "Action/Triggers/", icon = "ActivateAnimationDecoration")]
    [System.Serializable]
    public class ActivateAnimationDecoration : ActionNode
    {
        /// <summary>
        /// This reserved animation id skips the targets-manager lookup and goes to the UI event
        /// instead.
        /// </summary>
        private const string UIAnimationId = "#UI";
        
        [FormerlySerializedAs("active")]
        [SerializeField] private bool _active;
        [FormerlySerializedAs("animationId")]
        [SerializeField] private string _animationId = string.Empty;
        [FormerlySerializedAs("animationName")]
        [SerializeField] private string _animationName = string.Empty;
        [FormerlySerializedAs("animationLoop")]
        [SerializeField] private bool _animationLoop;
        [FormerlySerializedAs("track")]
        [SerializeField] private int _track;

        private TorvaRio.DeadlyRage.Combat.ITargetsManager _targetsManager;
        private IEventManager _eventManager;
        public override string Name => $"{(_active ? "Activate" : "Deactivate")} Animation({_animationId})" +
                                       $"{(_animationName != string.Empty ? $" set animation {_animationName}" : string.Empty)}";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<TorvaRio.DeadlyRage.Combat.ITargetsManager>();
            _eventManager = context.Get<IEventManager>();
        }

        public override Status Update()
        {
            // On this path _active and _animationLoop are unused. Only the name and track reach
            // the event, and no lookup failure can happen.
            if(_animationId == UIAnimationId)
            {
                _eventManager.TriggerEvent(new DeadlyRage.Combat.PlayUIAnimation()
                {
                    animationName = _animationName,
                    track = _track
                });
            }
            else
            {
                var animation = _targetsManager.GetAnimation(_animationId);
                if (animation == null)
                {
                    return Status.Error(id, $"Animation({_animationId}) not found");
                }

                // Active is written even when no animation name is set. A node with an empty name
                // therefore only toggles Active.
                animation.Active = _active;

                // An empty name leaves the current animation alone. Otherwise the name plays on
                // _track and loops when _animationLoop is set.
                if (_animationName != string.Empty)
                {
                    animation.SetAnimation(_track, _animationName, _animationLoop);
                }
            }
            
            return Status.Success;
        }
    }
}
