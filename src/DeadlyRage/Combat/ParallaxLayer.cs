/*
 * Holds one layer's horizontal and vertical parallax factors, set in the inspector, and registers
 * the layer with the shared Context on Awake.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Combat
{
    public class ParallaxLayer : MonoBehaviour
    {
        [FormerlySerializedAs("parallaxX")] [SerializeField]
        private float _parallaxX;

        [FormerlySerializedAs("parallaxY")] [SerializeField]
        private float _parallaxY;

        public float ParallaxX => _parallaxX;
        public float ParallaxY => _parallaxY;

        private void Awake()
        {
            Context.Instance.AddGameObject(this);
        }
    }
}
