/*
 * Tracks the pointer IDs currently over this UI object: each enter event adds its ID and each exit
 * event removes one occurrence of it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace TorvaRio
{
    public class EnterPointerTracker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private List<int> pointerIds = new List<int>();

        public List<int> PointerIds => pointerIds;
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            pointerIds.Remove(eventData.pointerId);
        }
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            pointerIds.Add(eventData.pointerId);
        }
    }
}
