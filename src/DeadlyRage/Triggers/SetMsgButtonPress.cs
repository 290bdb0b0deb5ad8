/*
 * Behaviour-tree action that hooks a Button click or a Toggle change so that each later press
 * sends a TriggerEvent carrying the configured message. Init fetches the IEventManager from the
 * context. Update attaches a listener and returns Success at once, and the message goes out later
 * from that listener, so Init has to run before the first press.
 */
using TorvaRio.BehaviourTree;
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Menu/")]
    public class SetMsgButtonPress : ActionNode
    {
        [FormerlySerializedAs("target")] [SerializeField]
        private GameObjectVar _target = null;

        [FormerlySerializedAs("targetType")] [SerializeField]
        private SetMsgPressTargetType _targetType;

        [FormerlySerializedAs("msg")] [SerializeField]
        private string _msg = string.Empty;

        private IEventManager _eventManager;

        public override string Name => $"Set Msg({_msg}) on press {_targetType}({_target.ToPrettyString()})";

        public override void Init(Context context)
        {
            _eventManager = context.Get<IEventManager>();
        }

        public override Status Update()
        {
            if (!_target.CanGetValue(Owner, true))
                return Status.Error(id, "Field(target) is invalid ");

            var targetObject = _target.GetValue(Owner);

            // A target type other than Button or Toggle attaches nothing and still returns
            // Success.
            switch (_targetType)
            {
                case SetMsgPressTargetType.Button:
                    var button = targetObject.GetComponent<Button>();
                    if(button == null)
                        return Status.Error(id, "targetButton is null");
                    // Taken off first, so a node that runs twice still sends the message once per
                    // click.
                    button.onClick.RemoveListener(MsgButtonPress);
                    button.onClick.AddListener(MsgButtonPress);
                    break;
                case SetMsgPressTargetType.Toggle:
                    var toggle = targetObject.GetComponent<Toggle>();
                    if(toggle == null)
                        return Status.Error(id, "targetToggle is null");
                    // Uses the same remove-then-add order as the Button case, for the same reason.
                    toggle.onValueChanged.RemoveListener(MsgTogglePress);
                    toggle.onValueChanged.AddListener(MsgTogglePress);
                    break;
            }

            return Status.Success;
        }

        /// <summary>
        /// Runs inside the UI callback, not during a tree tick, so it sends whatever _msg holds at
        /// the moment of the press.
        /// </summary>
        private void MsgButtonPress()
        {
            _eventManager.TriggerEvent(new TriggerEvent() {msg = _msg});
        }

        /// <summary>
        /// A Toggle sends only when switched on; switching it off (value false) sends nothing.
        /// </summary>
        private void MsgTogglePress(bool value)
        {
            if (value)
                _eventManager.TriggerEvent(new TriggerEvent() {msg = _msg});
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copyNode = (SetMsgButtonPress)base.Copy(owner);
            copyNode._target = _target.Copy();
            return copyNode;
        }
        
        /// <summary>
        /// Gives the node a fresh constant target variable; the message and target type keep their
        /// values.
        /// </summary>
        public override void Reset()
        {
            _target = GameObjectVar.CreateConstant();
        }
    }
}
