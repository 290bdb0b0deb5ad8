/*
 * Clamps the screen's aspect ratio to a serialized range once at start, shrinking and centering
 * the camera's viewport so the leftover screen area becomes bars.
 */
using UnityEngine;

namespace TorvaRio
{
    [RequireComponent(typeof(Camera))]
    public class CameraAspectRatio : MonoBehaviour
    {
        [SerializeField]
        float minAspect = 1, maxAspect = 1;

        void Start()
        {
            float currentAspect = (float)Screen.width / Screen.height;

            float adjustedAspect = Mathf.Clamp(currentAspect, minAspect, maxAspect);

            // Example: a 2.0 screen with the default 1..1 range gives factor 2, so the else branch
            // sets width 0.5 and x 0.25; a factor of exactly 1 keeps the full rect.
            float adjustmentFactor = currentAspect / adjustedAspect;

            Camera camera = GetComponent<Camera>();

            if (adjustmentFactor < 1f)
            {
                Rect rect = camera.rect;

                rect.width = 1f;
                rect.height = adjustmentFactor;
                rect.x = 0f;
                rect.y = (1f - adjustmentFactor) / 2f;

                camera.rect = rect;
            }
            else
            {
                float newFactor = 1f / adjustmentFactor;

                Rect rect = camera.rect;
                rect.width = newFactor;
                rect.height = 1f;
                rect.x = (1f - newFactor) / 2f;
                rect.y = 0f;
                camera.rect = rect;
            }
        }
    }
}
