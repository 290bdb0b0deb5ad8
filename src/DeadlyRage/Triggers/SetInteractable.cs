/*
 * Behaviour-tree action that makes a UI object accept or ignore pointer input by setting its
 * CanvasGroup's raycast blocking. It can also set the object's ColorTintGroup so it looks
 * disabled. Update does all its work in one tick and returns Success, or Error when the target or
 * a needed component is missing.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.UI;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Menu/")]
    public class SetInteractable : ActionNode
    {
        [FormerlySerializedAs("target")] [SerializeField]
        private GameObjectVar _target = null;

        [FormerlySerializedAs("value")] [SerializeField]
        private bool _value = false;

        [FormerlySerializedAs("ignoreParent")] [SerializeField]
        private bool _ignoreParent = false;

        [FormerlySerializedAs("tint")] [SerializeField]
        private bool _tint = false;
        
        public override string Name => $"Set {(_value ? "Interactable" : "NotInteractable")} {_target.ToPrettyString()}";
        
        public override Status Update()
        {
            if (!_target.CanGetValue(Owner, true))
                return Status.Error(id, "Field(target) is invalid");

            var canvasGroup = _target.GetValue(Owner).GetComponent<CanvasGroup>();
            if(canvasGroup == null)
                return Status.Error(id, "targetObject is null");

            // Only raycast blocking and parent-group handling change here; the group's alpha and
            // interactable flag are left as they are.
            canvasGroup.blocksRaycasts = _value;
            canvasGroup.ignoreParentGroups = _ignoreParent;

            if (_tint) {
                // Looked up on the same GameObject as the CanvasGroup. If it is missing, the
                // CanvasGroup changes above are already applied when Error is returned.
                var colorTintGroup = canvasGroup.GetComponent<ColorTintGroup>();
                if(colorTintGroup == null)
                    return Status.Error(id, "tintTarget is null");
                colorTintGroup.IgnoreParentGroup = _ignoreParent;
                // Inverted, so a non-interactable target is tinted and an interactable one is not.
                colorTintGroup.Tint = !_value;
            }

            return Status.Success;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copyNode = (SetInteractable)base.Copy(owner);
            copyNode._target = _target.Copy();
            return copyNode;
        }

        public override void Reset()
        {
            _target = GameObjectVar.CreateConstant();
        }
    }
}
