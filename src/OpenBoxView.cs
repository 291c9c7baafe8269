/*
 * Each time the panel is enabled, it shows the first item in the box reward queue and moves it
 * into the owned list. With the queue empty, the panel closes itself. OnDisable starts a guide
 * step for new players.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpenBoxView : MonoBehaviour {
    public GameObject BaseView;
    public GameObject ShowBoxView;
    public Image EquipmentImage;
    public GameObject[] RarityImage;
    public GameObject[] StarImage;
    public Text[] AText;
    public Text[] CText;

    void OnEnable() {
        // Moved to the last sibling so it draws above the rest of the UI.
        transform.SetAsLastSibling();
        BaseView.SetActive(true);
        onShowEquipment();
    }

    void onShowEquipment() {
        if (PlayerInfo.Instance.boxGetEquipmentList.Count > 0) {
            AudioManager.Main.PlayNewSound("Audios/openBox", 0.4f);
            transform.GetComponent<Animator>().SetTrigger("OnShow");
            Equipment e = PlayerInfo.Instance.boxGetEquipmentList[0];
            // Tier is StarLv divided by 5, rounded up; StarLv 7 gives tier 2 and the sprite ending
            // "_2".
            string tierStr = (e.StarLv / 5 + (e.StarLv % 5 > 0 ? 1 : 0)).ToString();
            EquipmentImage.sprite = Resources.Load("UI/Sprites/equipment/" + e.equipmentType.ToString().ToLower() + "_" + tierStr, typeof(Sprite)) as Sprite;
            for (int i = 0; i < RarityImage.Length; i++) {
                RarityImage[i].SetActive(i == e.Rarity);
            }
            for (int i = 0; i < StarImage.Length; i++) {
                // Star position within the tier: StarLv 7 gives 7 - (2 - 1) * 5 - 1 = 1, the
                // second image; StarLv 5 gives 4, the fifth.
                StarImage[i].SetActive(i == (e.StarLv - ((e.StarLv / 5 + (e.StarLv % 5 > 0 ? 1 : 0)) - 1) * 5 - 1));
            }
            List<string> att = new List<string>();
            List<string> cont = new List<string>();
            if (e.Health > 0) {
                att.Add("HP");
                cont.Add("+" + e.Health.ToString("0.0%"));
            }
            if (e.Attack > 0) {
                att.Add("Atk");
                cont.Add("+" + e.Attack.ToString("0.0%"));
            }
            if (e.Defense > 0) {
                att.Add("Def");
                // Defense is shown as a plain number; the other stats are shown as percentages.
                cont.Add("+" + e.Defense.ToString("0.0"));
            }
            if (e.Crit > 0) {
                att.Add("Crit");
                cont.Add("+" + e.Crit.ToString("0.0%"));
            }
            if (e.MoveSpeed > 0) {
                att.Add("Speed");
                cont.Add("+" + e.MoveSpeed.ToString("0.0%"));
            }
            if (e.Dodge > 0) {
                att.Add("Dodge");
                cont.Add("+" + e.Dodge.ToString("0.0%"));
            }
            // Attributes fill the label slots in order, and unused slots are cleared.
            for (int i = 0; i < AText.Length; i++) {
                AText[i].text = i < att.Count ? att[i] : string.Empty;
                CText[i].text = i < cont.Count ? cont[i] : string.Empty;
            }
            // The item leaves the queue, so the next enable shows the next reward.
            PlayerInfo.Instance.boxGetEquipmentList.RemoveAt(0);
            PlayerInfo.Instance.ownedEquipmentList.Add(e);
        } else {
            gameObject.SetActive(false);
        }
    }

    void OnDisable() {
        if (GameManager.Instance.isNewPlayer) {
            UnitySingleton<GuideManager>.Instance.Init("Battle2Progress4");
        }
    }

}
