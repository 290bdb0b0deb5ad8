/*
 * Keeps a scene marker registered with the shared Context for as long as the object exists,
 * exposing its 2D position and a serialized on/off flag that SetActive changes and IsActive reads.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Combat {
    public class CameraBorder : MonoBehaviour {
        [FormerlySerializedAs("active")] [SerializeField]
        private bool _active = true;

        /// <summary>
        /// Converting to Vector2 drops the transform's z coordinate.
        /// </summary>
        public Vector2 Position => transform.position;

        // MonoBehaviour Functions

        private void Awake() {
            Load(Context.Instance);
        }

        public void Load(Context context) {
            context.AddGameObject(this);
        }

        private void OnDestroy() {
            Unload(Context.Instance);
        }

        public void Unload(Context context) {
            // A null context makes Unload a no-op, unlike Load, which has no such check.
            if (context == null) {
                return;
            }

            context.RemoveGameObject(this);
        }

        public void SetActive(bool active) {
            _active = active;
        }

        public bool IsActive() {
            return _active;
        }

        private void OnDrawGizmos() {
            Gizmos.DrawIcon(transform.position, "CameraBorder.png", true);
        }
    }
}
