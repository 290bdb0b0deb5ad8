/*
 * Runs a behaviour tree for a scene object and serves as that tree's owner. On Awake it takes the
 * local variable store from its own object and replaces the tree data with its Copy() result. It
 * then records its sibling index as its execution order and registers itself in the shared
 * context. Init must run before Process, so that the global store is fetched and the tree is
 * initialised. Nodes resolve variables through GetVariable, which checks the local store first and
 * then the global one.
 */
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Triggers;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    public class Trigger : MonoBehaviour, ITreeOwner
    {
        [SerializeField] protected BehaviourTreeData treeData;
        public BehaviourTreeData TreeData => treeData;
        private VariablesStorage _localStorage;
        private VariablesStorage _globalStorage;
        public Object UnityObject => this;
        private int _executionOrder;
        public int ExecutionOrder => _executionOrder;
        
        private void Awake()
        {
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            _localStorage = GetComponent<VariablesStorage>();
            // Init and Process both work on this Copy() result, not on the value that was
            // serialized into the field.
            treeData = treeData.Copy();
            
            // The sibling index under the parent becomes ExecutionOrder. Reordering the objects in
            // the hierarchy therefore changes this value.
            _executionOrder = transform.GetSiblingIndex();
            
            context.AddGameObject<Trigger>(this);
        }

        public void Init(Context context)
        {
            _globalStorage = context.GetOrNull<VariablesStorage>();
            
            treeData.Init(this, context);
        }
        
        T ITreeOwner.GetVariable<T>(string name)
        {
            // For non-nullable value types the null check below always passes. So whenever a local
            // store exists, its result is returned, and the global store is never consulted.
            T value = default;
            
            if (_localStorage != null)
            {
                value = _localStorage.Get<T>(name);

                if (value != null)
                {
                    return value;
                }
            }

            if (_globalStorage != null)
            {
                value = _globalStorage.Get<T>(name);
            }
            
            return value;
        }
        
        public void Process()
        {
            // Each call advances the tree by exactly one FixedUpdate.
            treeData.FixedUpdate();
        }
    }
}
