using System.Collections.Generic;

/// <summary>
/// 玩家数据: level, equipment, chests, and what each soldier wears. Filled from the server by
/// NetworkManager.
/// </summary>
public class PlayerInfo : UnitySingleton<PlayerInfo> {

    public int Lv = 1;                                                          //玩家等级，决定新装备的星级

    public List<Equipment> ownedEquipmentList = new List<Equipment>();          //拥有的装备
    public List<BoxInfo> getBoxList = new List<BoxInfo>();                      //获得的宝箱
    public List<Equipment> boxGetEquipmentList = new List<Equipment>();         //开宝箱得到、还未展示的装备

    /// <summary>
    /// 士兵身上的装备: four slots per soldier, indexed by (int)equipmentType.
    /// </summary>
    public Dictionary<UnitType, Equipment[]> UnitsWearMaps = new Dictionary<UnitType, Equipment[]>();
    /// <summary>
    /// 对手士兵身上的装备 in a PVP fight, same layout.
    /// </summary>
    public Dictionary<UnitType, Equipment[]> otherUnitsWearMaps = new Dictionary<UnitType, Equipment[]>();

    /// <summary>
    /// 为单位佩戴装备: rebuilds UnitsWearMaps from the items of ownedEquipmentList marked as worn,
    /// each in the slot of its type. If two worn items share a slot, the later one wins.
    /// </summary>
    public void UnitWearEquipment() {
        UnitsWearMaps.Clear();
        foreach (Equipment e in ownedEquipmentList) {
            if (!e.isWearing) {
                continue;
            }
            if (!UnitsWearMaps.ContainsKey(e.wearUnit)) {
                UnitsWearMaps.Add(e.wearUnit, new Equipment[4]);
            }
            UnitsWearMaps[e.wearUnit][(int)e.equipmentType] = e;
        }
    }
}
