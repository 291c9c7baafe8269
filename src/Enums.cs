/// <summary>
/// 游戏状态: placing units (Plot), the battle (Fight), and the end of a battle (Over).
/// </summary>
public enum GameState {
    Plot,       //布阵
    Fight,      //战斗
    Over        //结束
}

/// <summary>
/// 游戏模式, numbered as MainView.onGameButton receives them.
/// </summary>
public enum GameModel {
    Sandbox = 0,    //练习模式
    PVP = 1,        //多人对战模式
    Level = 2,      //单机关卡模式
    Upload = 3      //布置防守地图
}

/// <summary>
/// 段位, lowest first. The value is the rank image index, and value + 1 the map scene (scene01..06).
/// </summary>
public enum RankName {
    Bronze,     //青铜
    Silver,     //白银
    Gold,       //黄金
    Platnum,    //铂金
    Diamond,    //钻石
    Challenger  //宗师
}

/// <summary>
/// 单位状态 in battle.
/// </summary>
public enum UnitState {
    Idle,       //待机
    Approach,   //接近目标
    Attack,     //攻击
    Dead        //死亡
}

/// <summary>
/// 兵种. The value is the soldier id of units.json and BarracksView, and the name is the
/// prefab name under Prefabs/Units and the model name in the barracks.
/// </summary>
public enum UnitType {
    Invalid = 0,
    Farmer = 1,         //农民
    Warrior = 2,        //战士
    Archer = 3,         //弓箭手
    Horseman = 4,       //马
    Musketeer = 5,      //火枪
    Swordsman = 6,      //剑士
    ShadowMage = 7,     //暗影法师
    Zombie = 8,         //僵尸
    Warlock = 10,       //术士
    Cannon = 11,        //炮车
    Wizard = 12,        //巫师
    Prophet = 15,       //预言家
    Demon = 16,         //邪魔
    Berserker = 20,     //狂战士
    Knight = 22,        //骑士
    Seer = 23,          //先知
    BeastKing = 25,     //兽王
    Giant = 26          //巨人
}

/// <summary>
/// 装备种类. The value is the wear slot (0-3), and the lower-case name starts the sprite name.
/// </summary>
public enum EquipmentType {
    Helmet,     //头盔
    Armor,      //铠甲
    Glove,      //手套
    Shoes       //鞋子
}
