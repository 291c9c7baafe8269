/*
 * Makes a UI slot a drop target for equipment of one type. Hovering with a dragged image tints the
 * slot. A matching drop takes the item worn here, read from this object's EquipmentInfo, off its
 * unit. It then marks the dragged item as worn by the current soldier, sends the upgrade through
 * NetworkManager and redraws the worn equipment.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropMe : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
	public EquipmentType type;
	public Image containerImage;
	public Color highlightColor = Color.yellow;
	/// <summary>
	/// Captured in OnEnable, and only when containerImage is set; exit and drop restore it.
	/// </summary>
	private Color normalColor;
	public BarracksView BarracksView;

	public void OnEnable()
	{
		if (containerImage != null)
			normalColor = containerImage.color;
	}

	public void OnDrop(PointerEventData data)
	{
		containerImage.color = normalColor;

		Sprite dropSprite = GetDropSprite(data);
		// Only a drag carrying an Image with a sprite whose equipment type equals this slot's type
		// is accepted; otherwise the drop just restores the color.
		if (dropSprite != null && BarracksView._theNowDragEquipment.equipmentType == type)
		{
			if (gameObject.transform.GetComponent<EquipmentInfo>()._equipment != null)
			{
				gameObject.transform.GetComponent<EquipmentInfo>()._equipment.isWearing = false;
				gameObject.transform.GetComponent<EquipmentInfo>()._equipment.wearUnit = UnitType.Invalid;
			}

			BarracksView._theNowDragEquipment.isWearing = true;
			// The soldier ID is cast straight to UnitType, so the two share numbering.
			BarracksView._theNowDragEquipment.wearUnit = (UnitType)BarracksView._theNowSoldierID;

			Singleton<NetworkManager>.Instance.UpgradeSoldier(BarracksView._theNowSoldierID);
			BarracksView.ShowWoreEquipment();
		}
	}

	public void OnPointerEnter(PointerEventData data)
	{
		if (containerImage == null)
			return;

		Sprite dropSprite = GetDropSprite(data);
		if (dropSprite != null)
		{
			containerImage.color = highlightColor;
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		if (containerImage == null)
			return;

		containerImage.color = normalColor;
	}

	/// <summary>
	/// Null means nothing is dragged or the dragged object has no Image; callers treat null as an
	/// invalid drag.
	/// </summary>
	private Sprite GetDropSprite(PointerEventData data)
	{
		GameObject originalObj = data.pointerDrag;

		if (originalObj == null)
		{
			return null;
		}

		Image srcImage = originalObj.GetComponent<Image>();

		if (srcImage == null)
		{
			return null;
		}

		return srcImage.sprite;
	}
}
