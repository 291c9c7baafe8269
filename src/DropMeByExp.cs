/*
 * Makes a UI area where dropping one equipment item feeds it as experience into the selected item.
 * Hovering previews the result: preExpUp fills the exp, lv and stat fields, which drive the level
 * label, experience slider and stat texts. Leaving restores the info view. A drop checks the gold
 * cost, sends the level-up request and waits for EquipmentLvUpEvent. The handler then applies the
 * previewed exp, removes the consumed item and reloads the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropMeByExp : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Image containerImage;
	public Color highlightColor = Color.yellow;
	public Sprite ExpSliderFillImage;

	private Color normalColor;
	public BarracksView BarracksView;

	/// <summary>
	/// Hold the latest hover preview; OnDrop and onEquipmentLvUp reuse exp rather than recomputing
	/// it.
	/// </summary>
	private int exp = 0;
	private int lv = 0;
	private float health = 0f;
	private float attack = 0f;
	private float defense = 0f;

	/// <summary>
	/// Kept at drop time so the callback removes the item that was actually dropped.
	/// </summary>
	private Equipment theDragEquipment;

	public void OnEnable()
	{
		if (containerImage != null)
			normalColor = containerImage.color;
	}

	public void OnDrop(PointerEventData data)
	{
		containerImage.color = normalColor;

		Sprite dropSprite = GetDropSprite(data);
		if (dropSprite != null)
		{
			// An item with Exp 20 needs at least 100 gold; with less, the info view is reset,
			// message "message09" is shown and no request is sent.
			if (UnitySingleton<GameManager>.Instance.PlayerGolds < BarracksView._theNowDragEquipment.Exp * 5)
			{
				BarracksView.ShowEquipmentInfo(true);
				UnitySingleton<GameManager>.Instance.gameMessageContent = "message09";
				UnitySingleton<GameManager>.Instance.viewManager.ShowMessageView();
				return;
			}

			theDragEquipment = BarracksView._theNowDragEquipment;

			Singleton<NetworkManager>.Instance.EquipmentLvUp(BarracksView._theNowSelectEquipment.Id, BarracksView._theNowDragEquipment.Id, exp);
			// The callback unregisters itself, so each drop handles one event.
			EventManager.StartListening(EventManager.EquipmentLvUpEvent, onEquipmentLvUp);
			UnitySingleton<GameManager>.Instance.viewManager.ShowRefreshView(true);
		}
	}

	/// <summary>
	/// Hides the refresh view shown at drop, then applies the exp from the last preview.
	/// </summary>
	private void onEquipmentLvUp()
	{
		UnitySingleton<GameManager>.Instance.viewManager.ShowRefreshView(false);
		EventManager.StopListening(EventManager.EquipmentLvUpEvent, onEquipmentLvUp);

		BarracksView._theNowSelectEquipment.EquipLvUp(exp);
		BarracksView.ShowEquipmentInfo(true);

		UnitySingleton<PlayerInfo>.Instance.ownedEquipmentList.Remove(theDragEquipment);
		BarracksView.LoadEquipList();
	}

	public void OnPointerEnter(PointerEventData data)
	{
		if (containerImage == null)
			return;

		Sprite dropSprite = GetDropSprite(data);
		if (dropSprite != null)
		{
			containerImage.color = highlightColor;

			Equipment equip = BarracksView._theNowSelectEquipment;

			BarracksView.ExpUp.SetActive(true);
			BarracksView.ExpUpCount.text = (BarracksView._theNowDragEquipment.Exp * 5).ToString();

			equip.preExpUp(BarracksView._theNowDragEquipment, out exp, out lv, out health, out attack, out defense);
			BarracksView.EquipmentLv.text = "Lv." + lv;
			BarracksView.EquipmentLv.color = Color.yellow;

			// 改經驗條
			BarracksView.ExpSlider.value = (float)(exp - Convert.ToInt32(EquipmentValue.StarLvExpValue[equip.StarLv - 1] * EquipmentValue.LvExpValue[lv - 1])) / (float)(Convert.ToInt32(EquipmentValue.StarLvExpValue[equip.StarLv - 1] * EquipmentValue.LvExpValue[lv]) - Convert.ToInt32(EquipmentValue.StarLvExpValue[equip.StarLv - 1] * EquipmentValue.LvExpValue[lv - 1]));
			BarracksView.ExpSliderFillImage.overrideSprite = ExpSliderFillImage;

			// 改數值
			List<string> valueTypeList = new List<string>();
			List<string> valueList = new List<string>();

			// Only positive gains are listed, so CText slots fill in HP, Atk, Def order and skip
			// zero stats. HP and Atk show as percentages (0.125 gives "+12.5%"); Def shows as a
			// plain number.
			if (health > 0)
			{
				valueTypeList.Add("HP");
				valueList.Add("+" + health.ToString("0.0%"));
			}

			if (attack > 0)
			{
				valueTypeList.Add("Atk");
				valueList.Add("+" + attack.ToString("0.0%"));
			}

			if (defense > 0)
			{
				valueTypeList.Add("Def");
				valueList.Add("+" + defense.ToString("0.0"));
			}

			// Slots past valueTypeList.Count keep their previous text.
			for (int i = 0; i < valueTypeList.Count; i++)
			{
				BarracksView.CText[i].color = Color.yellow;
				BarracksView.CText[i].text = valueList[i];
			}
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		if (containerImage == null)
			return;

		containerImage.color = normalColor;
		BarracksView.ShowEquipmentInfo(true);
	}

	/// <summary>
	/// Also null when the dragged item is the selected one, so an item gets no preview or drop onto
	/// itself.
	/// </summary>
	private Sprite GetDropSprite(PointerEventData data)
	{
		if (BarracksView._theNowDragEquipment == null)
			return null;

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

		if (BarracksView._theNowDragEquipment.Equals(BarracksView._theNowSelectEquipment))
		{
			return null;
		}

		return srcImage.sprite;
	}
}
