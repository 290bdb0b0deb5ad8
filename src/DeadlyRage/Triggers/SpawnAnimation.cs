/*
 * Behaviour-tree action that takes an instance of a prefab from the ObjectPool fetched in Init,
 * parents it under a target GameObject and renames it. It returns Success in the same tick.
 */
using TorvaRio.BehaviourTree;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable]
    [NodeInfo(category = "Action/Menu/")]
    public class SpawnAnimation : ActionNode
    {
        [FormerlySerializedAs("prefab")] [SerializeField]
        private GameObject _prefab = null;

        [FormerlySerializedAs("positionVar")] [SerializeField]
        private GameObjectVar _positionVar = null;

        [FormerlySerializedAs("spawnName")] [SerializeField]
        private string _spawnName = string.Empty;
        
        private ObjectPool _objectPool;
        
        public override string Name => $"Spawn Animation({_prefab}) to {_positionVar.ToPrettyString()}";

        public override void Init(Context context)
        {
            _objectPool = context.Get<ObjectPool>();
        }
        
        public override Status Update()
        {
            if (!_positionVar.CanGetValue(Owner, true))
                return Status.Error(id, "Field(positionVar) is invalid");

            var spawned = _objectPool.Spawn(_prefab);
            // With worldPositionStays false the object keeps its local position, rotation and
            // scale, so a local position of (0, 0, 0) puts it at the parent's origin.
            spawned.transform.SetParent(_positionVar.GetValue(Owner).transform, false);
            // The name is always overwritten, even with an empty string when _spawnName is left
            // empty.
            spawned.name = _spawnName;

            return Status.Success;
        }

        public override ActionNode Copy(BehaviourTreeData owner)
        {
            var copy = (SpawnAnimation) base.Copy(owner);
            copy._positionVar = _positionVar.Copy();
            return copy;
        }
        
        public override void Reset()
        {
            _positionVar = GameObjectVar.CreateConstant();
        }
    }
}
