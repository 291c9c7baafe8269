using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
/// <summary>
/// 装备 的数值模型
/// </summary>
[System.Serializable]
public class Equipment
{
    public int Id;                              //装备 ID

    public EquipmentType equipmentType;         //装备 的 类型

    public int Rarity;                          //装备 的稀有程度  rarity OD

    public int StarLv;                         //装备的 星级 数值上限  StarLevel SLv

    public int Lv = 1;                          //装备的 等级     level   Lv

    public float Health;                        //装备 的 Health值

    public float Attack;                        //装备 的 Attack值

    public float Defense;                       //装备 的 Defense值

    public float Crit;                         //装备的 暴击  PHYsical Critical damage rate PHCr

    public float MoveSpeed;                    //装备的  移动速度 PHYsical Movement Velocity MV   MovingVe    MovingVelocity

    public float Dodge;                        //装备的闪避  PHYSical Evading rate PHEv

    public int AttributeID;                     //装备 六段属性ID

    public int Exp;                             //装备 的 经验值

    public bool isWearing;                      //装备是否 正在被使用

    public UnitType wearUnit;                   //在 那个战斗单元    

    /// <summary>
    /// 在使用道具升级之前，装备各个基础属性的映射关系
    /// </summary>
    /// <param name="e">道具装备</param>
    /// <param name="exp">装备的EXP值</param>
    /// <param name="lv">装备的Lv</param>
    /// <param name="health">装备的Health值</param>
    /// <param name="attack">装备的Attack值</param>
    /// <param name="defense">装备的Defense值</param>
    public void preExpUp(Equipment e, out int exp, out int lv, out float health, out float attack, out float defense)
    {
        // Outputs start as the current values, so a star gap outside every branch below still
        // returns the unchanged state.
        exp = this.Exp;
        lv = this.Lv;
        health = this.Health;
        attack = this.Attack;
        defense = this.Defense;

        // Positive t means the fed gear has fewer stars than this one and gives less experience;
        // negative means more stars and gives more. Example: t = -1 with e.Exp 100 adds 120.
        int t = this.StarLv - e.StarLv;
        if (t > 2)
            exp = this.Exp + Convert.ToInt32(e.Exp * 0.5);
        else if (t == 2)
            exp = this.Exp + Convert.ToInt32(e.Exp * 0.65);
        else if (t == 1)
            exp = this.Exp + Convert.ToInt32(e.Exp * 0.8);
        else if (t == 0)
            exp = this.Exp + Convert.ToInt32(e.Exp);
        else if (t == -1)
            exp = this.Exp + Convert.ToInt32(e.Exp * 1.2);
        else if (t == -2)
            exp = this.Exp + Convert.ToInt32(e.Exp * 1.4);
        else if (t < -2)
            exp = this.Exp + Convert.ToInt32(e.Exp * 2);

        // Each pass raises the level once and scales the stats by the ratio of the new and old
        // level factors, so the level bonus is never compounded. StarLv must be at least 1, and lv
        // stops at 19: LvExpValue[lv], read here and by the experience sliders, ends at index 19.
        while (lv < EquipmentValue.LvExpValue.Length - 1 && exp > Convert.ToInt32(EquipmentValue.StarLvExpValue[this.StarLv - 1] * EquipmentValue.LvExpValue[lv]))
        {
            // Divide out the old level factor and apply the new one (level n has LvAValue[n - 1]):
            // from lv 1 to lv 2, health 10 / 1.0 * 1.1 = 11.
            health = health / EquipmentValue.LvAValue[lv - 1] * EquipmentValue.LvAValue[lv];
            attack = attack / EquipmentValue.LvAValue[lv - 1] * EquipmentValue.LvAValue[lv];
            defense = defense / EquipmentValue.LvAValue[lv - 1] * EquipmentValue.LvAValue[lv];
            lv++;
        }
    }

    /// <summary>
    /// 实际改变装备属性
    /// </summary>
    /// <param name="exp"></param>
    public void EquipLvUp(int exp)
    {
        this.Exp = exp;
        // Same threshold loop as preExpUp, but it writes to this object. The stored Exp is the
        // caller's total, not a sum added here.
        while (this.Lv < EquipmentValue.LvExpValue.Length - 1 && this.Exp > Convert.ToInt32(EquipmentValue.StarLvExpValue[this.StarLv - 1] * EquipmentValue.LvExpValue[this.Lv]))
        {
            this.Health = this.Health / EquipmentValue.LvAValue[this.Lv - 1] * EquipmentValue.LvAValue[this.Lv];
            this.Attack = this.Attack / EquipmentValue.LvAValue[this.Lv - 1] * EquipmentValue.LvAValue[this.Lv];
            this.Defense = this.Defense / EquipmentValue.LvAValue[this.Lv - 1] * EquipmentValue.LvAValue[this.Lv];
            this.Lv++;
        }
    }

    /// <summary>
    /// 创造装备
    /// </summary>
    public void Creat()
    {
        // Star level spread around the player level: 7% +2, 16% +1, 45% equal, 22% -1, 10% -2.
        float roll = Random.value;
        if (roll < 0.07)
            this.StarLv = UnitySingleton<PlayerInfo>.Instance.Lv + 2;
        else if (roll < 0.23)
            this.StarLv = UnitySingleton<PlayerInfo>.Instance.Lv + 1;
        else if (roll < 0.68)
            this.StarLv = UnitySingleton<PlayerInfo>.Instance.Lv;
        else if (roll < 0.9)
            this.StarLv = UnitySingleton<PlayerInfo>.Instance.Lv - 1;
        else
            this.StarLv = UnitySingleton<PlayerInfo>.Instance.Lv - 2;
        // Clamped to 1 so StarLv - 1 is always a valid table index on the low side. There is no
        // upper clamp.
        if (this.StarLv < 1)
            this.StarLv = 1;
        //星级生成

        //类型
        roll = Random.value;
        if (roll < 0.25)
            this.equipmentType = EquipmentType.Helmet;
        else if (roll < 0.5)
            this.equipmentType = EquipmentType.Armor;
        else if (roll < 0.75)
            this.equipmentType = EquipmentType.Glove;
        else
            this.equipmentType = EquipmentType.Shoes;

        roll = Random.value;
        // Rarity odds: 3% for 3, 5% for 2, 20% for 1, 72% for 0.
        if (roll < 0.03)
            this.Rarity = 3;
        else if (roll < 0.08)
            this.Rarity = 2;
        else if (roll < 0.28)
            this.Rarity = 1;
        else
            this.Rarity = 0;

        // Each attribute ID in the chosen list has an equal share of the [0,1) roll.
        float averageValue = 1f / EquipmentValue.equipID[(int)this.equipmentType][this.Rarity].Length;
        roll = Random.value;
        int index = 0;
        float covered = 0;
        this.AttributeID = EquipmentValue.equipID[(int)this.equipmentType][this.Rarity][index];
        // The loop walks from the end of the range downward. The last entry it visits stays
        // picked, so a lower roll selects a later ID.
        while (roll < (1 - covered))
        {
            this.AttributeID = EquipmentValue.equipID[(int)this.equipmentType][this.Rarity][index];
            index++;
            covered += averageValue;
        }
        int[] digits = new int[6];
        int place = 100000;
        int rest = this.AttributeID;

        // Split the six-digit ID into six digits, highest first. For example, 602001 gives
        // 6,0,2,0,0,1 for health, attack, defense, crit, move speed and dodge.
        for (int i = 5; i >= 0; i--)
        {
            digits[5 - i] = rest / place;
            rest = rest - digits[5 - i] * place;
            place = place / 10;
        }
        this.Health = (digits[0] * 0.25f) * (EquipmentValue.StarLvAValue[this.StarLv - 1] * 0.1f);
        this.Attack = (digits[1] * 0.25f) * (EquipmentValue.StarLvAValue[this.StarLv - 1] * 0.1f);
        this.Defense = (digits[2] * 0.25f) * (EquipmentValue.StarLvAValue[this.StarLv - 1] * 3);
        this.Crit = (digits[3] * 0.25f) * (EquipmentValue.StarLvAValue[this.StarLv - 1] * 0.01f);
        this.MoveSpeed = (digits[4] * 0.25f) * (EquipmentValue.StarLvAValue[this.StarLv - 1] * 0.025f);
        this.Dodge = (digits[5] * 0.25f) * (EquipmentValue.StarLvAValue[this.StarLv - 1] * 0.01f);
        // Starting experience depends only on star level: at 1 star it is 10.
        this.Exp = Convert.ToInt32(EquipmentValue.StarLvExpValue[this.StarLv - 1] * 10);
    }
}

/// <summary>
/// 装备的 面板信息
/// </summary>
public class EquipmentInfo : MonoBehaviour
{
    public Image EquipmentImage;                    //装备 的图片
    public GameObject[] RarityImage;                //显示  稀有程度 的图片
    public GameObject[] StarImage;                  //显示 星级 的图片



    /// <summary>
    /// 临时下标值
    /// </summary>
    [HideInInspector]
    public int tempIndex;

    public Equipment _equipment;


    /// <summary>
    /// 装备 的 面板信息
    /// </summary>
    public void ShowInfo()
    {
        if (_equipment == null)
        {
            Hide();
            return;
        }
        // Number of five-star tiers, rounded up. StarLv 7 gives 2 and loads the "_2" sprite.
        string tierStr = (_equipment.StarLv / 5 + (_equipment.StarLv % 5 > 0 ? 1 : 0)).ToString();
        EquipmentImage.overrideSprite = Resources.Load("UI/Sprites/equipment/" + _equipment.equipmentType.ToString().ToLower() + "_" + tierStr, typeof(Sprite)) as Sprite;
        for (int i = 0; i < RarityImage.Length; i++)
        {
            RarityImage[i].SetActive(i == _equipment.Rarity);
        }
        for (int i = 0; i < StarImage.Length; i++)
        {
            // Position within the current tier of five: StarLv 7 lights index 1, and StarLv 5
            // lights index 4.
            StarImage[i].SetActive(i == _equipment.StarLv - (_equipment.StarLv / 5 + (_equipment.StarLv % 5 > 0 ? 1 : 0) - 1) * 5 - 1);
        }
           
    }
    /// <summary>
    /// 隐藏
    /// </summary>
    private void Hide()
    {
        if (_equipment == null)
        {
            EquipmentImage.overrideSprite = null;
            for (int i = 0; i < RarityImage.Length; i++)
            {
                RarityImage[i].SetActive(false);
            }
            for (int i = 0; i < StarImage.Length; i++)
            {
                StarImage[i].SetActive(false);
            }
        }

    }

    /// <summary>
    /// 选中 某个装备
    /// </summary>
    public void onSelect()
    {
        if (_equipment == null)
            return;
        // Needs an active object named BarracksView that carries a BarracksView component.
        GameObject.Find("BarracksView").GetComponent<BarracksView>().SelectEquipment(_equipment);
    }
}
