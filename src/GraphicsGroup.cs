/*
 * A UI Graphic that draws nothing itself and forwards colour cross-fades to a list of other
 * graphics, so one colour transition tints all of them.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio
{
    public class GraphicsGroup : Graphic
    {
        /// <summary>
        /// FormerlySerializedAs lets values saved under the name graphics load into this field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("graphics")]
        private Graphic[] _graphics;

        public override void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            foreach (var graphic in _graphics)
                graphic.CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
}
