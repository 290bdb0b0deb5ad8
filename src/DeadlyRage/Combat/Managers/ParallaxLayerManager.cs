/*
 * Makes background layers follow the combat camera at their own rates. Each LateProcess measures
 * how far the camera has moved since the previous frame, then moves every registered layer by that
 * amount scaled per axis by the layer's ParallaxX and ParallaxY. Example: the camera moves 2 units
 * right and a layer has ParallaxX 0.5, so the layer moves 1 unit. A factor of 1 keeps a layer
 * fixed on screen, and 0 leaves it still in the world. The z axis is never scaled into the move.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat.Managers
{
    public class ParallaxLayerManager : Manager<ParallaxLayerManager>
    {
        private List<ParallaxLayer> _parallaxLayers;
        private Transform _cameraTransform;
        private Vector3 _prePosition;

        protected override void OnLoad(Context context)
        {
            _parallaxLayers = context.RegisterGameObjectType<ParallaxLayer>();
        }

        protected override void OnInit(Context context)
        {
            _cameraTransform = GameObject.FindWithTag("CombatCamera").transform;
            _prePosition = _cameraTransform.position;
        }

        /// <summary>
        /// Runs in the late phase so that the camera's movement for this frame is already applied.
        /// </summary>
        protected override void LateProcess()
        {
            Vector3 deltaMove = _cameraTransform.position - _prePosition;
            for (int i = 0; i < _parallaxLayers.Count; i++)
            {
                ParallaxLayer layer = _parallaxLayers[i];
                layer.transform.position += Vector3.Scale(deltaMove, new Vector3(layer.ParallaxX, layer.ParallaxY));
            }
            _prePosition = _cameraTransform.position;
        }

        protected override void OnUnload(Context context)
        {
            context.UnregisterGameObjectType<ParallaxLayer>();
        }
    }
}
