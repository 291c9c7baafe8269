/*
 * Serializable per-level record pairing attack, life and speed values with card, gold and diamond
 * amounts.
 */
using System;

[Serializable]
public class UnitLevel
{
    public int AttackForceMin;
    public int AttackForceMax;
    public float AttackInterval;
    public int Life;
    public float Speed;
    public int Cards;
    public int Gold;
    public int Diamond;
}
