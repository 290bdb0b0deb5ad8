using System.Collections;
using UnityEngine;

namespace TorvaRio.DeadlyRage.UI
{
    public static class UIUtility
    {
        /// <summary>
        /// Raycasts are cut at the start of a fade out and restored only at the end of a fade in,
        /// so a fading panel takes no clicks.
        /// </summary>
        public static IEnumerator FadeTo(CanvasGroup target, float value, float duration)
        {
            if (value == 0)
            {
                target.blocksRaycasts = false;
            }
            float alpha = target.alpha;
            // The step is the frame time divided by the duration, so t reaches 1 after about duration
            // seconds; the loop stops before t reaches 1, so the target is set after it.
            for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
            {
                target.alpha = Mathf.Lerp(alpha, value, t);
                yield return null;
            }
            target.alpha = value;
            if (value == 1)
            {
                target.blocksRaycasts = true;
            }
        }

        public static void SetActive(this CanvasGroup canvasGroup, bool value)
        {
            canvasGroup.alpha = value ? 1 : 0;
            canvasGroup.blocksRaycasts = value;
        }
    }
}
