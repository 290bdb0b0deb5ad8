/*
 * Behaviour-tree action that asks the hint system to show a hint at a chosen GameObject's
 * position. Update reads the target's world position and packs it with the text, direction,
 * message names and durations into one event. It sends that event through the IEventManager taken
 * from the context in Init, then returns Success right away without waiting for the hint to show
 * or close.
 */
using TorvaRio.BehaviourTree;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Menu/")]
    public class ShowHint : ActionNode
    {
        [FormerlySerializedAs("positionVar")] [SerializeField]
        private GameObjectVar _positionVar = null;
        
        [FormerlySerializedAs("text")] [SerializeField]
        private string _text = string.Empty;

        [FormerlySerializedAs("direction")] [SerializeField]
        private HintDirection _direction;
        
        [FormerlySerializedAs("msg")] [SerializeField]
        private string _msg = string.Empty;
        
        [FormerlySerializedAs("closeMsg")] [SerializeField]
        private string _closeMsg = string.Empty;
        
        [FormerlySerializedAs("minDuration")] [SerializeField]
        private float _minDuration = 0f;
        
        [FormerlySerializedAs("duration")] [SerializeField]
        private float _duration = 0f;
        
        private IEventManager _eventManager;
        
        public override string Name => $"Show hint, Text({_text})";

        public override void Init(Context context)
        {
            _eventManager = context.Get<IEventManager>();
        }

        public override Status Update()
        {
            if (!_positionVar.CanGetValue(Owner, true))
                return Status.Error(id, "Field(positionVar) is invalid");

            // Casting to Vector2 keeps x and y and drops z, so (3, 5, -10) becomes (3, 5).
            var pos = (Vector2) _positionVar.GetValue(Owner).transform.position;
            
            // The serialized values are passed as set, so empty strings and zero durations go into
            // the event unchecked.
            _eventManager.TriggerEvent(new ShowHindEventData()
            {
                position = pos,
                text = _text,
                direction = _direction,
                msg = _msg,
                closeMsg = _closeMsg,
                minDuration = _minDuration,
                duration = _duration
            });
            
            return Status.Success;
        }
        
        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (ShowHint) base.Copy(owner);
            copy._positionVar = _positionVar.Copy();
            return copy;
        }
        
        public override void Reset()
        {
            _positionVar = GameObjectVar.CreateConstant();
        }
    }
}
