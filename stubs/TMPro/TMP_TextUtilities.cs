// Stand-in for TextMesh Pro's TMPro.TMP_TextUtilities: link hit tests without a layout.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        // Nothing is laid out, so a pointer on the text can be placed only when one link covers all
        // the visible text; otherwise the answer is -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            return text.textInfo.soleLink;
        }
    }
}
