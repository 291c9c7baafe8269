using UnityEngine;


//在线地图数据类变量名需要与保存到服务器相同
//序列化数据类必须和Unity变量名相同
public class OnlineMap
{

    public string content;        //地图数据   
    public int fight;             //战斗次数
    public int win;               //胜利次数
    public int money;             //胜利获得金币
    public int soldierCount;      //总士兵数

}


//在线地图数据类变量名需要与保存到服务器相同
//序列化数据类必须和Unity变量名相同
public class OnlineFightMap
{

    /// <summary>
    /// These names double as serialized keys, so renaming a field stops its stored value from
    /// mapping onto it.
    /// </summary>
    public string OtherName;    //对手姓名
    public int OtherCups;       //对手奖杯数
	public string content;      //地图数据   
	public int money;           //胜利获得金币
	public int soldierCount;    //总士兵数
    public int time;            //战斗用时
}
