// Stand-in for Unity's UnityEngine.EventSystems. It is not Unity: the Host calls these handlers
// when the pointer enters or leaves a UI panel.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData p_eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData p_eventData);
    }
}
