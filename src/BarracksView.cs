/*
 * Runs the barracks screen. It shows one soldier model at a time from a race group, with that
 * soldier's equipment-adjusted stats and its four worn items, next to a scrolling row of unworn
 * owned equipment that can be inspected and sold. Race, type and scroll buttons update the
 * selection fields and then redraw through ShowSoldier or LoadEquipList. All views read the shared
 * PlayerInfo.Instance data, ownedEquipmentList and UnitsWearMaps, and every redraw rebuilds the
 * current soldier's wear slots from the items' isWearing and wearUnit flags. Selling has two
 * steps: a network request, then a SaleEquipmentEvent handler that removes the item and redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Several handlers fire triggers on GetComponent&lt;Animator&gt;(), so an Animator must sit on the
/// same GameObject as this view.
/// </summary>
public class BarracksView : MonoBehaviour {

    #region Variable

    /// <summary>
    /// Parent of the instantiated equipment entries; LoadEquipList destroys every child under it
    /// and sizes its RectTransform to fit the row.
    /// </summary>
    public GameObject _equipsList;
    public GameObject _equipmentPrefab;
    public GameObject _soldierList;
    /// <summary>
    /// Hidden on the first soldier of a group and on the last, by SelectPhyleType and
    /// onRollSoldierList.
    /// </summary>
    public GameObject _previosButton;
    public GameObject _nextButton;
    /// <summary>
    /// Detail panel for _theNowSelectEquipment; ShowEquipmentInfo toggles it and fills its texts.
    /// </summary>
    public GameObject _equipmentInfo;

    public GameObject ExpUp;            // 强化的时候特别用得到UI，装备经验值提升时显示
    /// <summary>
    /// Shown on enable only when GameManager.Instance.isNewPlayer is set, and hidden by
    /// onDeleteImage.
    /// </summary>
    public GameObject Image;

    public Text EquipmentLv;            // 装备经验值
    public Text ExpUpCount;             // 强化值
    public Text SaleCount;              // 出售能够获得的金币数
    public Text GetCoins;               // 出售的时候得到的金币数
    public Text soldierInfoText;

    public Slider ExpSlider;
    public Image ExpSliderFillImage;
    public Image EquipmentImage;

    /// <summary>
    /// Only the entry whose index equals the selected item's Rarity is activated.
    /// </summary>
    public GameObject[] RarityImage;
    /// <summary>
    /// Holds five star images per tier; the active one is the item's position inside its tier of
    /// five star levels.
    /// </summary>
    public GameObject[] StarImage;

    /// <summary>
    /// ShowUnitAttribute writes indices 0 to 5 (attack range, life, defense, speed, crit, dodge),
    /// so the array needs at least six entries.
    /// </summary>
    public Text[] UnitACText;           // 1. Attack 2. Hp 3. Defense

    /// <summary>
    /// Stat names go in AText and the matching bonus strings in CText. CText is indexed over
    /// AText.Length, so it must be at least as long.
    /// </summary>
    public Text[] AText;
    public Text[] CText;

    /// <summary>
    /// Exactly four slots are read. Slot i shows the worn item whose equipmentType casts to i.
    /// </summary>
    public EquipmentInfo[] wearEquipmentInfo;
    [HideInInspector]
    public Equipment _theNowDragEquipment;      // 当前拖动的装备
    /// <summary>
    /// ShowEquipmentInfo(false) and onRollSoldierList set this back to null. The sale handlers read
    /// it, so it must still be set when the sale completes.
    /// </summary>
    [HideInInspector]
    public Equipment _theNowSelectEquipment;    // 当前选中的装备
    [HideInInspector]
    public int _theNowSoldierID;                // 当前士兵的ID

    /// <summary>
    /// Row index into soldierPhyleID for the race group on screen.
    /// </summary>
    private int _theNowPhyleTypeID;
    /// <summary>
    /// -1 means no type filter. SelectEquipType switches between a type and -1 when the same button
    /// is pressed twice.
    /// </summary>
    private int _theNowEquipTypeID = -1;
    /// <summary>
    /// Position of the shown soldier inside the current group's ID array.
    /// </summary>
    private int _theIndex;
    private bool isNetwork;

    // 当前种族所有的士兵集合
    private int[][] soldierPhyleID = new int[][] {
        new int[] { 1, 2, 3, 4, 5, 6, 7, 8 },
        new int[] { 20, 22, 23, 25, 26 },
        new int[] { 10, 11, 12, 15, 16 },
        new int[] { }
    };

    // 根据ID应该读配表，目前配表没有继续用作描述文字
    string[] soldierInfo = new string[] {
        /*1*/"Ordinary farmers.",                                                                                                                                                           // 农民
        /*2*/"It is said to be the most cost-effective Warrior.",                                                                                                                           // 战士
        /*3*/"Have the farthest range.",                                                                                                                                                    // 弓箭手
        /*4*/"Have the fastest speed and a little Dodge.",                                                                                                                                  // 马
        /*5*/"Range damage can cause high damage to 3 enemies at the same time.",                                                                                                           // 火枪
        /*6*/"There is a higher probability of causing crit and a chance to dodge injury.",                                                                                                  // 剑士
        /*7*/"Only the wounded were treated. Have a ittle Dodge.",                                                                                                                          // 暗影法师
        /*8*/"Have good speed and dodge. Can be used as a tank.",                                                                                                                           // 僵尸

        /*9*/string.Empty,
        /*10*/"He's life is higher than the militias' life.",                                                                                                                               // 术士
        /*11*/"When the HP is below 30%, the attack will double.",                                                                                                                          // 炮车（这个很有用，以后的炮塔将继承这一特性）
        /*12*/"The range is not far enough, but the attack is high.",                                                                                                                       // 巫师
        /*13*/string.Empty,                                                                                                                                                                 // 盾卫（放 OnHitShield 改变伤害之后，怪物们触壳就死了）
        /*14*/string.Empty,
        /*15*/"Add buff to friendly forces: increase attack and speed.",                                                                                                                    // 预言家
        /*16*/"While he hurts the enemy, he can also reduce defenses and make him poisoned.",                                                                                               // 邪魔

        /*17*/string.Empty,
        /*18*/string.Empty,
        /*19*/string.Empty,
        /*20*/"The attack speed is fast, but the attack power is low.",                                                                                                                     // 狂战士
        /*21*/string.Empty,
        /*22*/"Not affected by debuff.",                                                                                                                                                    // 骑士
        /*23*/"It will not be affected by debuff and will cause high damage to single enemy.",                                                                                              // 先知
        /*24*/string.Empty,
        /*25*/"It only adds defense to the teammates, and the effect can be superimposed.",                                                                                                 // 兽王
        /*26*/"Having the highest life and defense, but moving slowly, because I am a stone man.",                                                                                           // 巨人
    };

    string[] soldierInfoCN = new string[] {
        /*1*/"普通的农民",                                                                                                                                                                  //1
        /*2*/"据说是性价比最高的士兵",                                                                                                                                                      //2
        /*3*/"具有最远的射程",                                                                                                                                                              //3
        /*4*/"具有最快的移动速度和少量闪避",                                                                                                                                                //4
        /*5*/"范围伤害，最多可以一次攻击三个目标",                                                                                                                                          //5
        /*6*/"有更高的概率可以造成暴击伤害，并有一定几率闪避伤害",                                                                                                                          //6
        /*7*/"只能治疗友军，不能攻击敌人，具有少量闪避",                                                                                                                                    //7
        /*8*/"具有很好的速度和闪避，可以被当做肉盾",                                                                                                                                        //8
        /*9*/string.Empty,                                                                                                                                                                  //9
        /*10*/"生命值比农民的高一些",                                                                                                                                                       //10
        /*11*/"当血量低于30%时，攻击力会翻倍",                                                                                                                                             //11
        /*12*/"射程不是很远，但攻击力跟高",                                                                                                                                                //12
        /*13*/string.Empty,                                                                                                                                                                 //13
        /*14*/string.Empty,                                                                                                                                                                 //14
        /*15*/"为友军提升攻击力和移动速度，不能攻击敌人",                                                                                                                                  //15
        /*16*/"当攻击敌人时，会同时减少目标防御，并造成中毒，程度与攻击力相关",                                                                                                              //16
        /*17*/string.Empty,                                                                                                                                                                 //17
        /*18*/string.Empty,                                                                                                                                                                 //18
        /*19*/string.Empty,                                                                                                                                                                 //19
        /*20*/"攻击速度快，但攻击力低",                                                                                                                                                     //20
        /*21*/string.Empty,                                                                                                                                                                 //21
        /*22*/"不会受到不良状态影响",                                                                                                                                                       //22
        /*23*/"不会受到不良状态影响，并会对单个目标造成巨额伤害",                                                                                                                           //23
        /*24*/string.Empty,                                                                                                                                                                 //24
        /*25*/"可以不断为友军提供防御力，可以叠加，数值与攻击力相关，无法攻击敌人",                                                                                                         //25
        /*26*/"拥有最高的血量和防御，但移动缓慢，因为我是石头",                                                                                                                             //26
    };

    // 所有符合装备种类的装备列表
    private List<Equipment> _enableEquipList = new List<Equipment>();

    #endregion

    #region Enable & Disable

    void OnEnable() {
        // Show the new-player image before building the view.
        Image.SetActive(GameManager.Instance.isNewPlayer);
        // Hide the detail panel and every soldier model first, so only the soldier chosen next
        // ends up active.
        ResetView();
        // Group 0 is picked first. Its first soldier's redraw also rebuilds the wear map, the
        // stats and the equipment list.
        SelectPhyleType(0);
        // Whatever filter was active, toggling with -1 always ends at -1: equal values reset to
        // -1, and different values take -1. The list then reloads with every unworn item.
        SelectEquipType(-1);
    }

    void OnDisable() {
        // Stops the repeating walk and attack triggers that ShowSoldier started, so they do not
        // fire while the view is inactive.
        CancelInvoke();
    }

    #endregion

    #region Button Method

    // 士兵种族选择按钮
    public void OnPhyleTypeButton(int typeID) {
        AudioManager.Main.PlayButtonSound();
        SelectPhyleType(typeID);
    }

    // 装备种族选择按钮
    public void OnEquipTypeButton(int typeID) {
        AudioManager.Main.PlayButtonSound();
        SelectEquipType(typeID);
    }

    // 显示出售界面
    public void OnSaleButton() {
        AudioManager.Main.PlayButtonSound();
        // The trigger only moves the view to the confirmation panel. The price text there was
        // already set by ShowEquipmentInfo.
        GetComponent<Animator>().SetTrigger("OnSale");
    }

    // 隐藏出售界面
    public void OnSaleBackButton() {
        AudioManager.Main.PlayButtonSound();
        GetComponent<Animator>().SetTrigger("OnSaleBack");
    }

    /// <summary>
    /// Confirms a sale. The local list does not change yet; it is updated only when
    /// SaleEquipmentEvent arrives and SaleEquipment runs.
    /// </summary>
    public void OnSaleYesButton() {
        AudioManager.Main.PlayButtonSound();
        Singleton<NetworkManager>.Instance.SellEquipment(_theNowSelectEquipment.Id);
        // SaleEquipment removes itself on its first call, so each confirmation handles one event.
        EventManager.StartListening(EventManager.SaleEquipmentEvent, SaleEquipment);
        // The refresh view stays up until SaleEquipment hides it.
        GameManager.Instance.viewManager.ShowRefreshView(true);
    }

    // 售卖执行方法
    void SaleEquipment() {
        GameManager.Instance.viewManager.ShowRefreshView(false);
        EventManager.StopListening(EventManager.SaleEquipmentEvent, SaleEquipment);

        // Uses the same Exp * 3 formula as the confirmation text, so the shown gain matches the
        // quoted price. For example, Exp 40 shows "+120".
        GetCoins.text = "+" + (_theNowSelectEquipment.Exp * 3).ToString();
        GetComponent<Animator>().SetTrigger("OnGetCoin");

        // The item must be removed before ShowWoreEquipment. That redraw rebuilds the wear slots
        // and the list from ownedEquipmentList, so the sold item drops out of both.
        PlayerInfo.Instance.ownedEquipmentList.Remove(_theNowSelectEquipment);                                          // 删除该装备

        ShowWoreEquipment();
    }

    // 显示士兵属性界面
    public void OnShowSoldierInfo(bool show) {
        AudioManager.Main.PlayButtonSound();
        if (show) {
            GetComponent<Animator>().SetTrigger("OnShowSInfo");
        } else {
            GetComponent<Animator>().SetTrigger("OffShowSInfo");
        }
    }

    // 卸载某件装备
    public void OnTakeOffEquipment(int index) {
        // index is the slot in the 4-slot wear array, which is equal to the equipment type. Only
        // the item's flags are cleared; the wear map is rebuilt from ownedEquipmentList in
        // UnitPutOnEquipment. The server is told, as DropMe does, or the next sign-in puts it back on.
        PlayerInfo.Instance.UnitsWearMaps[(UnitType)_theNowSoldierID][index].isWearing = false;
        // The slot must hold an item, because its flags are written directly.
        PlayerInfo.Instance.UnitsWearMaps[(UnitType)_theNowSoldierID][index].wearUnit = UnitType.Invalid;
        Singleton<NetworkManager>.Instance.UpgradeSoldier(_theNowSoldierID);
        // With its flags cleared, the rebuild leaves the slot null and lists the item again among
        // the unworn equipment.
        ShowWoreEquipment();
    }
    #endregion

    #region Method

    // 选择士兵的种族
    void SelectPhyleType(int typeID) {
        // Empty groups, such as the fourth row, are ignored and the current soldier stays on
        // screen.
        if (soldierPhyleID[typeID].Length == 0) {
            return;
        }
        _theNowPhyleTypeID = typeID;
        _theIndex = 0;
        _theNowSoldierID = soldierPhyleID[typeID][_theIndex];
        _previosButton.SetActive(false);
        // A group with a single soldier hides the next button right away.
        _nextButton.SetActive(_theIndex != soldierPhyleID[_theNowPhyleTypeID].Length - 1);
        ShowSoldier();
    }

    // 选择装备种类
    void SelectEquipType(int typeID) {
        // Pressing the active type a second time clears the filter.
        _theNowEquipTypeID = _theNowEquipTypeID == typeID ? -1 : typeID;
        LoadEquipList();
    }

    // 点击装备
    public void SelectEquipment(Equipment e) {
        AudioManager.Main.PlayButtonSound();
        _theNowSelectEquipment = e;
        // Must run after the assignment, because ShowEquipmentInfo reads _theNowSelectEquipment to
        // fill the panel.
        ShowEquipmentInfo(true);
        GetComponent<Animator>().SetTrigger("OnShowInfo");      // 显示装备信息面板
    }

    // 关闭所有士兵
    void ResetView() {
        ShowEquipmentInfo(false);
        // IDs 1 to 26 cover every entry in the description arrays. Each model is found by a child
        // whose name equals the UnitType name for that ID.
        for (int i = 1; i < 27; i++) {
            if (_soldierList.transform.Find(((UnitType)i).ToString())) {
                _soldierList.transform.Find(((UnitType)i).ToString()).gameObject.SetActive(false);
            }
        }
    }

    // 显示士兵
    void ShowSoldier() {
        // Redraws only when a model exists for the ID. Otherwise the view falls back to group 0
        // through OnPhyleTypeButton, which also plays the button sound.
        if (_soldierList.transform.Find(((UnitType)_theNowSoldierID).ToString())) {
            ResetView();
            // Clears the previous soldier's timers before new ones start, so triggers from earlier
            // soldiers do not add up.
            CancelInvoke();
            ShowWoreEquipment();
            _soldierList.transform.Find(((UnitType)_theNowSoldierID).ToString()).gameObject.SetActive(true);
            // Walk fires at once and then every 2 seconds. Attack starts after 3 seconds and
            // repeats every 4.
            InvokeRepeating("PlaySoliderAnimation1", 0, 2);
            InvokeRepeating("PlaySoliderAnimation2", 3, 4);
            //是否为中文系统
            if (Application.systemLanguage.ToString().Contains("Chinese"))
            {
                // A system language name containing "Chinese" selects the Chinese table; any other
                // language gets the English text.
                soldierInfoText.text = soldierInfoCN[_theNowSoldierID - 1];
            }
            else
            {
                soldierInfoText.text = soldierInfo[_theNowSoldierID - 1];//设置对应兵种文字介绍，根据ID设置
            }
        } else {
            print(((UnitType)_theNowSoldierID).ToString() + "模型不存在");
            OnPhyleTypeButton(0);
        }
    }

    // 士兵动作
    void PlaySoliderAnimation1() {
        // Looks the model up by name on each call, so the trigger always goes to the soldier
        // currently shown.
        _soldierList.transform.Find(((UnitType)_theNowSoldierID).ToString()).gameObject.GetComponent<Animator>().SetTrigger("OnWalk");
    }

    // 士兵动作
    void PlaySoliderAnimation2() {
        _soldierList.transform.Find(((UnitType)_theNowSoldierID).ToString()).gameObject.GetComponent<Animator>().SetTrigger("OnAttack");
    }

    // 显示装备列表
    public void LoadEquipList() {
        GetEnableEquipList();
        // The returned array includes the container's own Transform at index 0, which the loop
        // below skips so the container survives.
        Transform[] equipments = _equipsList.GetComponentsInChildren<Transform>();
        for (int i = 1; i < equipments.Length; i++) {
            // Destroy takes effect at the end of the frame, so old entries are still present while
            // the new ones are added.
            Destroy(equipments[i].gameObject);
        }

        for (int i = 0; i < _enableEquipList.Count; i++) {
            Equipment e = _enableEquipList[i];
            GameObject equipmentObject = Instantiate(_equipmentPrefab, _equipsList.transform);
            equipmentObject.name = "equipment";
            // Rounds the star level up to a group of five. StarLv 7 gives 7/5 + 1 = 2, and StarLv
            // 5 gives 1 + 0 = 1.
            string tierStr = (e.StarLv / 5 + (e.StarLv % 5 > 0 ? 1 : 0)).ToString();
            Sprite equipmentSprite = Resources.Load("UI/Sprites/equipment/" + e.equipmentType.ToString().ToLower() + "_" + tierStr, typeof(Sprite)) as Sprite;
            equipmentObject.GetComponent<EquipmentInfo>()._equipment = e;
            // The prefab's EquipmentInfo draws the entry from the _equipment value assigned just
            // before this call.
            equipmentObject.GetComponent<EquipmentInfo>().ShowInfo();
            // Entries are placed 216 units apart starting at x = 50, so entry 2 sits at x = 482.
            equipmentObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(50 + 216 * i, 0);
        }
        // The width grows with the count so the row can scroll. With 3 items it is 50 + 648 = 698.
        _equipsList.GetComponent<RectTransform>().sizeDelta = new Vector2(50 + 216 * _enableEquipList.Count, 150);
    }

    // 根据要求把符合条件的装备放进_enableEquipList列表
    void GetEnableEquipList() {
        _enableEquipList.Clear();
        foreach (Equipment e in PlayerInfo.Instance.ownedEquipmentList) {
            // Worn items are left out, so each item appears either in a wear slot or in this list.
            if (e.isWearing == false) {
                if ((int)e.equipmentType == _theNowEquipTypeID || _theNowEquipTypeID == -1) {
                    _enableEquipList.Add(e);
                }
            }
        }
    }

    // 显示装备信息
    public void ShowEquipmentInfo(bool isShow) {
        _equipmentInfo.SetActive(isShow);
        if (isShow == false) {
            // Clearing the selection here means the sale handlers need a fresh SelectEquipment
            // call before they run.
            _theNowSelectEquipment = null;
        } else {
            Equipment e = _theNowSelectEquipment;
            //是否为中文系统
            if (Application.systemLanguage.ToString().Contains("Chinese"))
            {
                // The price is Exp * 3, the same formula SaleEquipment shows after the sale.
                SaleCount.text = "你将获得 " + (e.Exp * 3).ToString() + " 个金币，确定出售吗？";
            }
            else
            {
                SaleCount.text = "Sell the equipment to get " + (e.Exp * 3).ToString() + " gold coins, be sure to SELL?";
            }


            ExpUp.SetActive(false);
            EquipmentLv.text = "Lv." + e.Lv;
            EquipmentLv.color = Color.white;
            // Fills the bar with the progress between the thresholds for levels Lv-1 and Lv. Each
            // threshold is the star factor times the level factor, rounded to int. For example,
            // thresholds 100 and 300 with Exp 150 give 50/200 = 0.25. StarLv and Lv must be at
            // least 1, and LvExpValue must have an entry at index Lv.
            ExpSlider.value = (float)(e.Exp - System.Convert.ToInt32(EquipmentValue.StarLvExpValue[e.StarLv - 1] *
                                                                                        EquipmentValue.LvExpValue[e.Lv - 1])) /
                              (float)(System.Convert.ToInt32(EquipmentValue.StarLvExpValue[e.StarLv - 1] *
                                                                         EquipmentValue.LvExpValue[e.Lv]) -
                                      System.Convert.ToInt32(EquipmentValue.StarLvExpValue[e.StarLv - 1] *
                                                                         EquipmentValue.LvExpValue[e.Lv - 1]));
            ExpSliderFillImage.overrideSprite = null;
            // Uses the same rounded-up tier as the list entries, so the panel shows the same
            // sprite as the row.
            string tierStr = (e.StarLv / 5 + (e.StarLv % 5 > 0 ? 1 : 0)).ToString();
            EquipmentImage.sprite = Resources.Load("UI/Sprites/equipment/" + e.equipmentType.ToString().ToLower() + "_" + tierStr, typeof(Sprite)) as Sprite;

            for (int i = 0; i < RarityImage.Length; i++) {
                RarityImage[i].SetActive(i == e.Rarity);
            }

            for (int i = 0; i < StarImage.Length; i++) {
                // Gives the star's position inside its tier. StarLv 7 is tier 2, so 7 - 5 - 1 = 1;
                // StarLv 5 is tier 1, so 5 - 0 - 1 = 4.
                StarImage[i].SetActive(i == (e.StarLv -
                                 (e.StarLv / 5 + (e.StarLv % 5 > 0 ? 1 : 0) - 1) * 5 - 1));
            }

            // 装备就 6 条属性加成，把循环去掉
            List<string> list = new List<string>();
            List<string> list_Plus_Text = new List<string>();
            // Only positive bonuses are listed, packed into the first rows in the order HP, Atk,
            // Def, Crit, Speed, Dodge. An item with only Def and Dodge fills rows 0 and 1.
            if (e.Health > 0) {
                list.Add("HP");
                list_Plus_Text.Add("+" + e.Health.ToString("0.0%"));
            }
            if (e.Attack > 0) {
                list.Add("Atk");
                list_Plus_Text.Add("+" + e.Attack.ToString("0.0%"));
            }
            if (e.Defense > 0) {
                list.Add("Def");
                // Defense is added as a flat value, so it is shown as a number (2.5 becomes
                // "+2.5"). The other stats are multiplied, so 0.1 shows as "+10.0%".
                list_Plus_Text.Add("+" + e.Defense.ToString("0.0"));
            }
            if (e.Crit > 0) {
                list.Add("Crit");
                list_Plus_Text.Add("+" + e.Crit.ToString("0.0%"));
            }
            if (e.MoveSpeed > 0) {
                list.Add("Speed");
                list_Plus_Text.Add("+" + e.MoveSpeed.ToString("0.0%"));
            }
            if (e.Dodge > 0) {
                list.Add("Dodge");
                list_Plus_Text.Add("+" + e.Dodge.ToString("0.0%"));
            }
            // Rows past the listed bonuses are blanked so values from the previously shown item do
            // not stay on screen.
            for (int i = 0; i < AText.Length; i++) {
                AText[i].text = (i < list.Count ? list[i] : string.Empty);
                CText[i].text = (i < list.Count ? list_Plus_Text[i] : string.Empty);
                CText[i].color = Color.white;
            }
        }
    }

    // 滚动
    public void onRollSoldierList(int i) {
        AudioManager.Main.PlayButtonSound();
        // 0 steps back and 1 steps forward, clamped to the group's bounds. At an end, or for any
        // other value, the same soldier is simply redrawn.
        if (i == 0 && _theIndex > 0) {
            _theIndex--;
        }
        else if (i == 1 && _theIndex < soldierPhyleID[_theNowPhyleTypeID].Length - 1) {
            _theIndex++;
        }

        // The selected item may belong to another context, so the panel closes and the selection
        // clears before the soldier changes.
        _equipmentInfo.SetActive(false);
        _theNowSelectEquipment = null;
        _theNowSoldierID = soldierPhyleID[_theNowPhyleTypeID][_theIndex];
        ShowSoldier();

        _previosButton.SetActive(_theIndex != 0);
        _nextButton.SetActive(_theIndex != soldierPhyleID[_theNowPhyleTypeID].Length - 1);
    }

    // 显示我的装备
    public void ShowWoreEquipment() {
        // Rebuilds the slot array first, so the four entries below read the current state instead
        // of stale data.
        UnitPutOnEquipment();
        for (int i = 0; i < 4; i++) {
            wearEquipmentInfo[i]._equipment = PlayerInfo.Instance.UnitsWearMaps.ContainsKey((UnitType)_theNowSoldierID) ?
                                PlayerInfo.Instance.UnitsWearMaps[(UnitType)_theNowSoldierID][i] : null;
            wearEquipmentInfo[i].ShowInfo();
        }
    }

    // 给士兵装上装备
    void UnitPutOnEquipment() {
        // Indexed by (int)equipmentType, so types must cast to 0 through 3. If two worn items
        // share a type, the later one in ownedEquipmentList wins the slot.
        Equipment[] e_array = new Equipment[4] { null, null, null, null };

        foreach (Equipment e in PlayerInfo.Instance.ownedEquipmentList) {
            if (e.wearUnit == (UnitType)_theNowSoldierID && e.isWearing == true) {
                e_array[(int)e.equipmentType] = e;
            }
        }

        if (PlayerInfo.Instance.UnitsWearMaps.ContainsKey((UnitType)_theNowSoldierID) == false) {
            // Each call replaces the whole entry. Items whose flags were cleared or changed
            // therefore leave their slots.
            PlayerInfo.Instance.UnitsWearMaps.Add((UnitType)_theNowSoldierID, e_array);
        } else {
            PlayerInfo.Instance.UnitsWearMaps[(UnitType)_theNowSoldierID] = e_array;
        }

        // 展示该兵种身上装备带来加成后的各项数值
        ShowUnitAttribute();
        // 刷新装备列表
        LoadEquipList();
    }

    /// <summary>
    /// 展示士兵属性数据
    /// </summary>
    public void ShowUnitAttribute() {
        // Soldiers with no configured info leave the previous stat texts on screen.
        if (!GameManager.Instance.UnitInfoMap.ContainsKey(_theNowSoldierID)) {
            Debug.Log("No info for unit:" + _theNowSoldierID);
            return;
        }

        // 读取兵种数据
        UnitInfo unitInfo = GameManager.Instance.UnitInfoMap[_theNowSoldierID];

        // 兵种数据加成按照装备数据进行调整
        float attackForceMin = unitInfo.AttackForceMin;
        float attackForceMax = unitInfo.AttackForceMax;
        float life = unitInfo.Life;
        float defense = unitInfo.ShieldValue;
        float moveSpeed = unitInfo.Speed;

        // 暴击和闪避采纳配表中数据原值
        // 士兵的属性将在展示的时候进行炫耀加成
        // v2没有加成计算，只展示基础值。我们采用v1.2的新特性
        float crit = unitInfo.Crit;
        float dodge = unitInfo.Dodge;

        if (PlayerInfo.Instance.UnitsWearMaps.ContainsKey((UnitType)_theNowSoldierID)) {
            // 把士兵身上所有物品装备加成计算完
            foreach (Equipment eq in PlayerInfo.Instance.UnitsWearMaps[(UnitType)_theNowSoldierID]) {
                if (eq == null) {
                    continue;
                }

                // Multiplicative bonuses stack by product. Base attack 10 with items +0.1 and +0.2
                // gives 10 * 1.1 * 1.2 = 13.2.
                attackForceMin *= (1 + eq.Attack);
                attackForceMax *= (1 + eq.Attack);
                life *= (1 + eq.Health);
                defense += eq.Defense;                          // 因为我们的Defense是加法
                moveSpeed *= (1 + eq.MoveSpeed);
                // Crit and dodge add as fractions, so a base of 0.05 with +0.03 gives 0.08, shown
                // as "8.0%".
                crit += eq.Crit;
                dodge += eq.Dodge;
            }
        }

        // Convert.ToInt32 rounds to the nearest integer (13.2 gives 13) rather than truncating.
        // Exact halves go to the even neighbour.
        UnitACText[0].text = System.Convert.ToInt32(attackForceMin).ToString() + "-" + System.Convert.ToInt32(attackForceMax).ToString();
        UnitACText[1].text = System.Convert.ToInt32(life).ToString();
        UnitACText[2].text = System.Convert.ToInt32(defense).ToString();

        // Speed 1.0 is shown as 80, and a 1.1 multiplier gives 88.
        UnitACText[3].text = System.Convert.ToInt32(moveSpeed * 80).ToString();      // 这里展示的是80份移动速度，这里配置数据时是0.8f，最后多乘了100的转换因子，后道UI默认显示是50份
        UnitACText[4].text = crit.ToString("0.0%");
        UnitACText[5].text = dodge.ToString("0.0%");
    }

    public void onDeleteImage() {
        // Hides the new-player image for the rest of this enable. OnEnable shows it again while
        // isNewPlayer is set.
        Image.SetActive(false);
    }

    #endregion
}
