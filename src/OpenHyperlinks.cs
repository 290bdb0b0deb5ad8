/*
 * Opens the link under a click on a TextMeshPro text by passing that link's ID to
 * Application.OpenURL.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class OpenHyperlinks : MonoBehaviour, IPointerClickHandler 
{
    [SerializeField]
    private TextMeshProUGUI _textMeshPro;
    
    public void OnPointerClick(PointerEventData eventData)
    {
        // Returns -1 when no link lies under the pointer.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(_textMeshPro, eventData.position, eventData.pressEventCamera);
        
        if (linkIndex != -1) 
        {
            TMP_LinkInfo linkInfo = _textMeshPro.textInfo.linkInfo[linkIndex];
            Application.OpenURL(linkInfo.GetLinkID());
        }
    }
}
