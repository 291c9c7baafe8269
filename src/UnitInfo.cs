/*
 * Serializable record of a unit's base stats: identity, price, model size, ranges, shield, dodge
 * and crit chances, attack force range, interval, life and speed.
 */
using System;

[Serializable]
public class UnitInfo
{
    public string Name = string.Empty;
    public int id;
    public int Price;
    /// <summary>
    /// Model size defaults to 1 on each axis.
    /// </summary>
    public int ModelSizeX = 1;
    public int ModelSizeY = 1;
    public float AttackRange;
    public float DamageRange;
    public float ShieldValue;
    public int MaxRangeAttacker;
    public float Dodge; //闪避
    public float Crit; // 暴击几率
    public float CritTimes; // 暴击伤害 倍数
    public float AttackForceMin;
    public float AttackForceMax;
    public float AttackInterval;
    public int Life;
    public float Speed;
}
