using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag source on an equipment list item. While the item is dragged, BarracksView knows it as
/// _theNowDragEquipment, which the DropMe and DropMeByExp slots read when it is dropped on them.
/// </summary>
public class DragMe : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public BarracksView BarracksView;

    public void OnBeginDrag(PointerEventData data)
    {
        BarracksView._theNowDragEquipment = GetComponent<EquipmentInfo>()._equipment;
    }

    public void OnDrag(PointerEventData data)
    {
        // Nothing to do while moving, but a drag only begins on objects that handle OnDrag.
    }

    public void OnEndDrag(PointerEventData data)
    {
        // The drop is delivered before the drag ends, so the slots have already read the item.
        BarracksView._theNowDragEquipment = null;
    }
}
