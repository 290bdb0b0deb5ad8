// Stand-in for Unity's UnityEngine.EventSystems handler interfaces: the pointer events a component can receive.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Of Unity's many handler interfaces, only these four exist here.
    /// </summary>
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
