/*
 * Declares the lookup service for a fight's scene objects. It finds persons by id, group or tag,
 * and runs queries along the x axis that return one person (nearest, random, or in a direction) or
 * a list within a zone. It also looks up blocks, points, animations and camera borders by id, and
 * Init takes a Context.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    public interface ITargetsManager
    {
        void Init(Context context);
        List<IPerson> GetPersonGroup(int groupId, bool alive = false);
        List<IPerson> GetPersonsByTag(string tag, bool alive = false);
        IPerson GetPerson(string id);
        /// <summary>
        /// When the optional arguments are left out, selectType is Enemy, id is empty, onlyVisible
        /// is true and range is 0.
        /// </summary>
        IPerson GetPersonNear(float x, int groupId, PersonSelectType selectType = PersonSelectType.Enemy, string id = "", bool onlyVisible = true, float range = 0f);
        IPerson GetRandomPersonNear(float x, int groupId, PersonSelectType selectType = PersonSelectType.Enemy, string id = "", bool onlyVisible = true, float range = 0f);
        IPerson GetEnemyInDirection(float x, Direction direction, float range, int groupId, bool onlyVisible = true);
        /// <summary>
        /// Range and zone queries come in two forms, one taking a float range and one taking a
        /// Vector2 range, so the caller can give one value or two.
        /// </summary>
        IPerson GetEnemyInRange(float x, Vector2 range, int groupId, bool onlyVisible = true);
        IPerson GetPersonInRange(float x, Vector2 range, int groupId, PersonSelectType selectType, string id, bool onlyVisible = true);
        IPerson GetPersonInDirection(float x, Direction direction, float range, int groupId, PersonSelectType selectType, string id, bool onlyVisible = true);
        IPerson GetRandomPersonInDirection(float x, Direction direction, float range, int groupId, PersonSelectType selectType, string id, bool onlyVisible = true);
        List<IPerson> GetPersonsInDirectionZone(float x, Direction direction, float range, int groupId, PersonSelectType selectType, string id, bool onlyVisible = true);
        /// <summary>
        /// The enemy shortcuts have no selectType or id parameter, and this one has no onlyVisible
        /// parameter either, unlike the general Persons methods.
        /// </summary>
        List<IPerson> GetEnemiesInDirectionZone(float x, Direction direction, float range, int groupId);
        List<IPerson> GetPersonsInZone(float x, float range, int groupId, PersonSelectType selectType, string id, bool onlyVisible = true);
        List<IPerson> GetPersonsInZone(float x, Vector2 range, int groupId, PersonSelectType selectType, string id, bool onlyVisible = true);
        List<IPerson> GetEnemiesInZone(float x, float range, int groupId);
        List<IPerson> GetEnemiesInZone(float x, Vector2 range, int groupId);
        Block GetBlock(string id);
        Block GetBlockNear(float x, int groupId, float range = 0f, string personId = "");
        Block GetBlockInDirection(float x, Direction direction, float range, int groupId, string personId = "");
        Point GetPoint(string id);
        AnimationDecoration GetAnimation(string id);
        CameraBorder GetCameraBorder(string id);
    }
}
