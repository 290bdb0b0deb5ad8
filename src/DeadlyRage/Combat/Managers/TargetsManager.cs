/*
 * Answers lookup and targeting queries for combat. It keeps the scene's persons, blocks, points,
 * animation decorations and camera borders registered with the Context. It picks targets by group,
 * tag, alliance, visibility and horizontal distance from an x coordinate. Persons are mirrored
 * into a dictionary keyed by group id through the person list's add and remove events, so group
 * lookups need not scan everyone. Init must run before any query. Every method that returns a list
 * of persons hands back the same shared buffer, which the next such call clears and refills, so a
 * caller that keeps a result must copy it first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class TargetsManager : ITargetsManager
    {
        private ObservedList<IPerson> _persons;
        private List<Block> _blocks;
        private List<Point> _points;
        private List<AnimationDecoration> _animations;
        private List<CameraBorder> _cameraBorders;

        /// <summary>
        /// Group id to its members, kept in step with _persons by OnAddPerson and OnRemovePerson; a
        /// group's list stays in the dictionary even after it becomes empty.
        /// </summary>
        private Dictionary<int, List<IPerson>> _personGroups;

        /// <summary>
        /// Reusable result buffer shared by GetPersonsByTag, GetPersonGroup, the random pickers and
        /// the zone queries, each of which clears it first.
        /// </summary>
        private List<IPerson> _tmpList;
        /// <summary>
        /// Pairs of group ids from the level data; each pair makes its two groups allies in both
        /// directions, as read by IsAlly.
        /// </summary>
        private List<Vector2Int> _allies;

        /// <summary>
        /// Must be called once before any query; hooking the add and remove events is what keeps
        /// _personGroups following the person list from then on.
        /// </summary>
        public void Init(Context context)
        {
            var combatManager = context.Get<ICombatManager>();
            _persons = context.GetGameObjects<IPerson>();
            _persons.OnAdd += OnAddPerson;
            _persons.OnRemove += OnRemovePerson;
            _blocks = context.GetGameObjects<Block>();
            _points = context.GetGameObjects<Point>();
            _animations = context.GetGameObjects<AnimationDecoration>();
            _cameraBorders = context.GetGameObjects<CameraBorder>();
            _personGroups = new Dictionary<int, List<IPerson>>();
            _allies = combatManager.InitData.Level.allies;
            _tmpList = new List<IPerson>();
        }

        private void OnAddPerson(IPerson person)
        {
            // A person joining a known group is appended; otherwise a new list is created for its
            // GroupId.
            if (_personGroups.TryGetValue(person.GroupId, out var list))
            {
                list.Add(person);
                return;
            }

            list = new List<IPerson>();
            _personGroups.Add(person.GroupId, list);
            list.Add(person);
        }

        private void OnRemovePerson(IPerson person)
        {
            _personGroups[person.GroupId].Remove(person);
        }

        /// <summary>
        /// A group is always allied with itself; otherwise the pair must appear in _allies in
        /// either order, so an entry (1, 3) makes IsAlly(3, 1) true. Alliances do not chain:
        /// entries (1, 3) and (3, 5) do not make 1 and 5 allies.
        /// </summary>
        public bool IsAlly(int firstGroup, int secondGroup)
        {
            if (firstGroup == secondGroup)
            {
                return true;
            }

            for (int i = 0; i < _allies.Count; ++i)
            {
                var ally = _allies[i];

                if ((ally.x == firstGroup && ally.y == secondGroup) ||
                    (ally.x == secondGroup && ally.y == firstGroup))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks every group and collects persons whose Tag matches exactly; a null or empty tag
        /// yields the empty buffer. With alive set, dead persons are dropped after collection.
        /// </summary>
        public List<IPerson> GetPersonsByTag(string tag, bool alive = false)
        {
            _tmpList.Clear();
            if (string.IsNullOrEmpty(tag))
            {
                return _tmpList;
            }

            foreach (var personGroup in _personGroups.Values)
            {
                foreach (var person in personGroup)
                {
                    if (person.Tag != tag)
                    {
                        continue;
                    }

                    _tmpList.Add(person);
                }
            }

            if (alive)
            {
                _tmpList.RemoveAll(p => p.IsDead());
            }

            return _tmpList;
        }

        /// <summary>
        /// A groupId of -1 means every person in the combat, taken from _persons; an unknown group
        /// id yields an empty list.
        /// </summary>
        public List<IPerson> GetPersonGroup(int groupId, bool alive = false)
        {
            _tmpList.Clear();
            if (groupId == -1)
            {
                _tmpList.AddRange(_persons);
            }
            else
            {
                if (_personGroups.TryGetValue(groupId, out var list))
                {
                    _tmpList.AddRange(list);
                }
            }

            if (alive)
            {
                _tmpList.RemoveAll(p => p.IsDead());
            }

            return _tmpList;
        }

        /// <summary>
        /// Linear search returning the first person with a matching Id, or null.
        /// </summary>
        public IPerson GetPerson(string id)
        {
            for (int i = 0; i < _persons.Count; i++)
            {
                IPerson person = _persons[i];

                if (person.Id == id)
                {
                    return person;
                }
            }

            return null;
        }

        /// <param name="id">: people with this id will be ignore</param>
        public IPerson GetPersonNear(float x, int groupId, PersonSelectType selectType = PersonSelectType.Enemy,
            string id = null, bool onlyVisible = true, float range = 0)
        {
            // The range is the starting best distance, so only persons within it can win; range 0
            // means no limit. Because the test is <=, a later person at the same distance replaces
            // an earlier one.
            IPerson target = null;
            var distance = range != 0 ? range : float.MaxValue;

            for (int i = 0; i < _persons.Count; i++)
            {
                IPerson person = _persons[i];

                if (IsCanSelectPerson(selectType, person, groupId, id, onlyVisible))
                {
                    float newDistance = person.GetDistance(x, false, false);

                    if (newDistance <= distance)
                    {
                        target = person;
                        distance = newDistance;
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// A person qualifies when alive, not carrying the excluded id, visible unless onlyVisible
        /// is false, and passing the group filter. Since &amp;&amp; binds tighter than ||, the
        /// filter reads: groupId -1 accepts anyone; otherwise Enemy needs a non-allied group, Ally
        /// an allied one (its own group included), SameGroup an equal GroupId, and All anyone.
        /// </summary>
        private bool IsCanSelectPerson(PersonSelectType selectType, IPerson person, int groupId, string id,
            bool onlyVisible)
        {
            return person.IsDead() == false && person.Id != id &&
                   (person.Visible || !onlyVisible) && (groupId == -1 ||
                                                        selectType == PersonSelectType.Enemy &&
                                                        IsAlly(person.GroupId, groupId) == false
                                                        || selectType == PersonSelectType.Ally &&
                                                        IsAlly(person.GroupId, groupId)
                                                        || selectType == PersonSelectType.SameGroup &&
                                                        person.GroupId == groupId ||
                                                        selectType == PersonSelectType.All);
        }

        /// <summary>
        /// Collects every qualifying person within range (0 for no limit) and returns one picked by
        /// Random.Range, whose int form excludes the upper bound; null when nobody qualifies.
        /// </summary>
        public IPerson GetRandomPersonNear(float x, int groupId, PersonSelectType selectType = PersonSelectType.Enemy,
            string id = null, bool onlyVisible = true, float range = 0)
        {
            _tmpList.Clear();

            for (int i = 0; i < _persons.Count; i++)
            {
                IPerson person = _persons[i];

                if (IsCanSelectPerson(selectType, person, groupId, id, onlyVisible))
                {
                    float newDistance = person.GetDistance(x, false, false);

                    if (range == 0 || newDistance <= range)
                    {
                        _tmpList.Add(person);
                    }
                }
            }

            if (_tmpList.Count == 0)
            {
                return null;
            }

            return _tmpList[Random.Range(0, _tmpList.Count)];
        }

        public IPerson GetEnemyInDirection(float x, Direction direction, float range, int groupId,
            bool onlyVisible = true)
        {
            return GetPersonInDirection(x, direction, range, groupId, PersonSelectType.Enemy, null, onlyVisible);
        }

        /// <param name="range">: if range == 0, then it's infinite range</param>
        public IPerson GetPersonInDirection(float x, Direction direction, float range, int groupId,
            PersonSelectType selectType, string id, bool onlyVisible = true)
        {
            // Same nearest pick as GetPersonNear, but distances come from the static GetDistance,
            // and persons giving a negative value there are skipped.
            IPerson target = null;
            var distance = range != 0 ? range : float.MaxValue;

            for (int i = 0; i < _persons.Count; i++)
            {
                IPerson person = _persons[i];

                if (IsCanSelectPerson(selectType, person, groupId, id, onlyVisible))
                {
                    var newDistance = GetDistance(x, direction, person, true);
                    if (newDistance < 0)
                    {
                        continue;
                    }
                    
                    if (newDistance <= distance)
                    {
                        target = person;
                        distance = newDistance;
                    }
                }
            }

            return target;
        }

        public IPerson GetEnemyInRange(float x, Vector2 range, int groupId, bool onlyVisible = true)
        {
            return GetPersonInRange(x, range, groupId, PersonSelectType.Enemy, null, onlyVisible);
        }

        /// <summary>
        /// The person must lie between x + range.x and x + range.y, tested by its signed distance
        /// from each border: with x = 10 and range (-2, 3) the borders are 8 and 13, and a person
        /// passes when its distance from 8 is non-negative and from 13 is non-positive. Among
        /// those, the one nearest to x wins, with no distance cap.
        /// </summary>
        public IPerson GetPersonInRange(float x, Vector2 range, int groupId, PersonSelectType selectType, string id,
            bool onlyVisible = true)
        {
            IPerson target = null;
            var distance = float.MaxValue;

            for (int i = 0; i < _persons.Count; i++)
            {
                IPerson person = _persons[i];

                if (IsCanSelectPerson(selectType, person, groupId, id, onlyVisible))
                {
                    float leftBorder = person.GetDistance(x + range.x, true, false);
                    float rightBorder = person.GetDistance(x + range.y, true, false);

                    if (leftBorder >= 0 && rightBorder <= 0)
                    {
                        var newDistance = person.GetDistance(x, false, false);
                        if (newDistance <= distance)
                        {
                            target = person;
                            distance = newDistance;
                        }
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// Returns the target's signed distance from sourceX, negated when the source faces Left,
        /// so one sign test serves both facings; the direction queries drop negative results.
        /// </summary>
        public static float GetDistance(float sourceX, Direction sourceDirection, IPerson target, bool returnAbsoluteIfZero = false)
        {
            var distance = target.GetDistance(sourceX, true, returnAbsoluteIfZero);
            if (sourceDirection == Direction.Left)
            {
                distance *= -1;
            }

            return distance;
        }

        /// <summary>
        /// Picks at random from GetPersonsInDirectionZone's result, which is the shared buffer
        /// itself, so the assignment leaves _tmpList on the same list; null when empty.
        /// </summary>
        public IPerson GetRandomPersonInDirection(float x, Direction direction, float range, int groupId, PersonSelectType selectType, string id, bool onlyVisible = true)
        {
            _tmpList = GetPersonsInDirectionZone(x, direction, range, groupId, selectType, id, onlyVisible);
            
            if (_tmpList.Count == 0)
            {
                return null;
            }

            return _tmpList[Random.Range(0, _tmpList.Count)];
        }

        /// <param name="range">: if range == 0, then it's infinite range</param>
        public List<IPerson> GetPersonsInDirectionZone(float x, Direction direction, float range, int groupId, PersonSelectType selectType, string id, bool onlyVisible = true)
        {
            // Gathers, in _persons order, every qualifying person whose direction-adjusted
            // distance is non-negative and within range (0 for no limit).
            _tmpList.Clear();

            for (int i = 0; i < _persons.Count; i++)
            {
                IPerson person = _persons[i];

                if (IsCanSelectPerson(selectType, person, groupId, id, onlyVisible))
                {
                    var newDistance = GetDistance(x, direction, person, true);
                    if (newDistance < 0)
                    {
                        continue;
                    }
                    
                    if (range == 0 || newDistance <= range)
                    {
                        _tmpList.Add(person);
                    }
                }
            }

            return _tmpList;
        }

        public List<IPerson> GetEnemiesInDirectionZone(float x, Direction direction, float range, int groupId)
        {
            return GetPersonsInDirectionZone(x, direction, range, groupId, PersonSelectType.Enemy, null);
        }

        /// <summary>
        /// Symmetric zone: range 4 at x = 10 becomes offsets (-4, 4), that is borders 6 and 14.
        /// </summary>
        public List<IPerson> GetPersonsInZone(float x, float range, int groupId, PersonSelectType selectType, string id,
            bool onlyVisible = true)
        {
            return GetPersonsInZone(x, new Vector2(-range, range), groupId, selectType, id, onlyVisible);
        }

        /// <summary>
        /// Same border test as GetPersonInRange, but every person inside is returned rather than
        /// the nearest.
        /// </summary>
        public List<IPerson> GetPersonsInZone(float x, Vector2 range, int groupId, PersonSelectType selectType,
            string id, bool onlyVisible = true)
        {
            _tmpList.Clear();

            for (int i = 0; i < _persons.Count; i++)
            {
                IPerson person = _persons[i];

                if (IsCanSelectPerson(selectType, person, groupId, id, onlyVisible))
                {
                    float leftBorder = person.GetDistance(x + range.x, true, false);
                    float rightBorder = person.GetDistance(x + range.y, true, false);

                    if (leftBorder >= 0 && rightBorder <= 0)
                    {
                        _tmpList.Add(person);
                    }
                }
            }

            return _tmpList;
        }

        public List<IPerson> GetEnemiesInZone(float x, float range, int groupId)
        {
            return GetPersonsInZone(x, range, groupId, PersonSelectType.Enemy, null);
        }

        public List<IPerson> GetEnemiesInZone(float x, Vector2 range, int groupId)
        {
            return GetPersonsInZone(x, range, groupId, PersonSelectType.Enemy, null);
        }

        /// <summary>
        /// Blocks are matched by object name; the first match wins, null when none.
        /// </summary>
        public Block GetBlock(string id)
        {
            for (int i = 0; i < _blocks.Count; i++)
            {
                var block = _blocks[i];

                if (block.name == id)
                {
                    return block;
                }
            }

            return null;
        }

        /// <summary>
        /// Only blocks whose IsAffect accepts the group and person name count. A block at or right
        /// of x is considered only if LeftBlock is set, one left of x only if RightBlock is set.
        /// The nearest by absolute offset within range (0 for no limit) wins. From x = 5, a block
        /// at 8 (offset 3) needs LeftBlock and one at 2 (offset -3) needs RightBlock.
        /// </summary>
        public Block GetBlockNear(float x, int groupId, float range = 0, string personName = null)
        {
            Block target = null;
            float distance = range != 0 ? range : float.MaxValue;

            for (int i = 0; i < _blocks.Count; i++)
            {
                var block = _blocks[i];

                if (block.IsAffect(groupId, personName) == false)
                {
                    continue;
                }

                float newDistance = block.Position.x - x;
                if (newDistance >= 0 && block.LeftBlock == false || newDistance < 0 && block.RightBlock == false)
                {
                    continue;
                }

                newDistance = Mathf.Abs(newDistance);
                if (newDistance <= distance)
                {
                    target = block;
                    distance = newDistance;
                }
            }

            return target;
        }

        /// <summary>
        /// Same side rules as GetBlockNear, but the offset is negated for Left and only
        /// non-negative results count. Facing left from x = 5, a block at 2 gives -3, is checked
        /// for RightBlock, becomes 3 and can be chosen.
        /// </summary>
        public Block GetBlockInDirection(float x, Direction direction, float range, int groupId, string personName = null)
        {
            Block target = null;
            float distance = range != 0 ? range : float.MaxValue;

            for (int i = 0; i < _blocks.Count; i++)
            {
                var block = _blocks[i];
                if (block.IsAffect(groupId, personName) == false)
                {
                    continue;
                }

                float newDistance = block.Position.x - x;
                if (newDistance >= 0 && block.LeftBlock == false || newDistance < 0 && block.RightBlock == false)
                {
                    continue;
                }

                if (direction == Direction.Left)
                {
                    newDistance *= -1;
                }

                if (newDistance >= 0 && newDistance <= distance)
                {
                    target = block;
                    distance = newDistance;
                }
            }

            return target;
        }

        /// <summary>
        /// Matches Point.Id, which each point takes from its object name when it loads.
        /// </summary>
        public Point GetPoint(string id)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                var point = _points[i];

                if (point.Id == id)
                {
                    return point;
                }
            }

            return null;
        }

        /// <summary>
        /// Decorations and camera borders are matched by object name, first match first.
        /// </summary>
        public AnimationDecoration GetAnimation(string id)
        {
            for (int i = 0; i < _animations.Count; i++)
            {
                var animation = _animations[i];

                if (animation.name == id)
                {
                    return animation;
                }
            }

            return null;
        }

        public CameraBorder GetCameraBorder(string id)
        {
            for (int i = 0; i < _cameraBorders.Count; i++)
            {
                var cameraBorder = _cameraBorders[i];

                if (cameraBorder.name == id)
                {
                    return cameraBorder;
                }
            }

            return null;
        }
    }
}
