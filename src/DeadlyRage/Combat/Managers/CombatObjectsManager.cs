/*
 * Moves every person one fixed tick at a time and runs each effect container. Each tick copies the
 * live person list first, then calls each initialised person's Process. Next it shifts the person
 * horizontally by velocity times the combat fixed delta, and stops that move when a block that
 * applies to it would be crossed. Any person that drops back to NotInit during the tick is taken
 * out of the registries and recycled to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class CombatObjectsManager : Manager<CombatObjectsManager>
    {
        private List<IPerson> _persons;
        private List<EffectContainer> _effectContainers;
        private List<Block> _blocks;
        private List<IPerson> _processPersons;
        private ObjectPool _objectPool;
        private ICombatManager _combatManager;

        protected override void OnInit(Context context)
        {
            _objectPool = context.Get<ObjectPool>();
            _combatManager = context.Get<ICombatManager>();
            _persons = context.GetGameObjects<IPerson>();
            _processPersons = new List<IPerson>();
            _effectContainers = context.RegisterGameObjectType<EffectContainer>();
            _blocks = context.RegisterGameObjectType<Block>();
        }

        protected override void FixedProcess()
        {
            // Iterating over a copy lets RemovePerson change the registered list without breaking
            // this foreach.
            _processPersons.Clear();
            _processPersons.AddRange(_persons);
            foreach (IPerson person in _processPersons)
            {
                if (person.State == PersonState.NotInit) continue;
              
                person.Process();
                MoveBy(person);

                // A person that falls back to NotInit during its own Process is removed in the
                // same tick.
                if (person.State == PersonState.NotInit)
                    RemovePerson(person);
            }

            foreach (EffectContainer effectContainer in _effectContainers)
            {
                effectContainer.Process();
            }
        }

        private void MoveBy(IPerson person)
        {
            // FixedDeltaTime is zero outside Run, so no one moves while the combat is paused or
            // ended.
            float distance = person.Velocity * _combatManager.FixedDeltaTime;
            if (distance != 0)
            {
                Vector2 position = person.Position;
                float personBodyWidth = person.Data.width;
                // A move is cancelled entirely rather than clamped to the block. Example: x 2,
                // width 1, block at 2.6 and a step of 0.2 put the right edge at 2.7, past 2.6, so
                // the distance becomes 0.
                for (int i = 0; i < _blocks.Count; i++)
                {
                    Block block = _blocks[i];
                    if (!block.IsAffect(person.GroupId, person.Tag)) continue;
                    if (distance > 0 && block.LeftBlock)
                    {
                        if (position.x < block.Position.x)
                        {
                            float rightSidePositionX = position.x + personBodyWidth / 2f;
                            if (rightSidePositionX + distance > block.Position.x)
                            {
                                distance = 0;
                            }
                        }
                    }
                    else if (distance < 0 && block.RightBlock)
                    {
                        // Using >= puts a person standing exactly on the block line on the right
                        // side, where a left-moving step can be stopped.
                        if (position.x >= block.Position.x)
                        {
                            float leftSidePositionX = position.x - personBodyWidth / 2f;
                            if (leftSidePositionX + distance < block.Position.x)
                            {
                                distance = 0;
                            }
                        }
                    }
                }
                person.Transform.position += new Vector3(distance, 0, 0);
            }
        }

        private void RemovePerson(IPerson person)
        {
            Context.Instance.RemoveGameObject<IPerson>(person);
            Context.Instance.RemoveGameObject<ICanInterpolte>(person as ICanInterpolte);
            Context.Instance.RemoveGameObject<PersonAI>(person.AI);
            _objectPool.Recycle(person.GameObject);
        }

        protected override void OnUnload(Context context)
        {
            context.UnregisterGameObjectType<EffectContainer>();
        }
    }
}
