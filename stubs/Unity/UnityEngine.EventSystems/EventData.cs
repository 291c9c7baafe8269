// Stand-in for Unity's BaseEventData, PointerEventData and RaycastResult: what a UI event carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Screen position of the pointer in pixels.</summary>
        public Vector2 position { get; set; }

        /// <summary>The object being dragged, if any.</summary>
        public GameObject pointerDrag { get; set; }
    }

    /// <summary>One UI hit of EventSystem.RaycastAll (there are none without UI geometry).</summary>
    public struct RaycastResult
    {
    }
}
