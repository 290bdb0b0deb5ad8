/*
 * Marks a named position in the scene. On Awake it takes its object name as Id and registers with
 * the Context, where TargetsManager.GetPoint finds it. On destroy it unregisters, skipping this
 * when no Context is given.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    public class Point : MonoBehaviour
    {
        private string _id;

        public float X => transform.position.x;
        public float Y => transform.position.y;

        public string Id => _id;

        private void Awake()
        {
            Load(Context.Instance);
        }

        public void Load(Context context)
        {
            _id = name;
            context.AddGameObject(this);
        }

        private void OnDestroy()
        {
            Unload(Context.Instance);
        }

        public void Unload(Context context)
        {
            if (context == null)
            {
                return;
            }
            
            context.RemoveGameObject(this);
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "Point.png", true);
        }
    }
}
