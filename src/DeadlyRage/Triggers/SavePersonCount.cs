/*
 * Counts the persons picked by group id or by tag, with the alive flag passed to the lookup, and
 * writes that count into a float variable of the tree Owner before succeeding. The variable is
 * checked first, so an unusable variable ends the node with an error and no lookup. OnValidate and
 * Copy keep the variable field non-null and give each copied node its own variable object.
 */
using System;
using Sirenix.OdinInspector;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Triggers/")]
    public class SavePersonCount : ActionNode
    {
        [FormerlySerializedAs("selectType")] [SerializeField] private PersonsSelectType _selectType;
        [FormerlySerializedAs("groupId")] [SerializeField] [ShowIf(nameof(_selectType), PersonsSelectType.ByGroupId)] private int _groupId;
        [FormerlySerializedAs("personTag")] [SerializeField] [ShowIf(nameof(_selectType), PersonsSelectType.ByTag)] private string _personTag = string.Empty;

        [FormerlySerializedAs("alive")] [SerializeField] private bool _alive;

        /// <summary>
        /// Marked as non-constant because the node writes into it.
        /// </summary>
        [FormerlySerializedAs("variable")] [SerializeField] [VariableInfo(canBeConstant = false)] private FloatVar _variable;

        private ITargetsManager _targetsManager;

        /// <summary>
        /// Name reads _variable.Name, which relies on OnValidate having filled the field.
        /// </summary>
        public override string Name => $"[D]Save person count {_selectType}({(_selectType == PersonsSelectType.ByGroupId ? _groupId.ToString() : _personTag)}) to {_variable.Name}";

        public override void Init(Context context) => _targetsManager = context.Get<ITargetsManager>();

        public override Status Update()
        {
            // Checked before counting, so an unusable variable fails the node without querying the
            // targets manager.
            if (!_variable.CanGetValue(Owner, false))
                return Status.Error(id, $"Field(variable) is invalid");
            
            int count;
            switch (_selectType)
            {
                case PersonsSelectType.ByGroupId:
                    count = _targetsManager.GetPersonGroup(_groupId, _alive).Count;
                    break;
                case PersonsSelectType.ByTag:
                    count = _targetsManager.GetPersonsByTag(_personTag, _alive).Count;
                    break;
                // An unhandled select type throws rather than storing a made-up count.
                default: throw new Exception();
            }
            
            // The int count is stored into the float variable; for example, 3 persons store 3.
            _variable.SetValue(Owner, count);
            return Status.Success;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            // The copy gets the result of _variable.Copy() rather than the same reference as this
            // node.
            var action = (SavePersonCount)base.Copy(owner);
            action._variable = _variable.Copy();
            return action;
        }

        public override void OnValidate()
        {
            // Creates an empty-named variable when none is set, so Name, Update and Copy can
            // dereference the field.
            if (_variable == null)
                _variable = FloatVar.CreateVariable(string.Empty);
        }
    }
}
