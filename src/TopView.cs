using UnityEngine;
using UnityEngine.UI;

#region 排行信息的 模型
/// <summary>
/// 排名信息的 模型
/// </summary>
public class TopUser
{
    /// <summary>
    /// Ranking entry holding a display name and cup count.
    /// </summary>
    public string name;     //用户的名称
    public int cups;        //用户的 奖杯数量
}
#endregion

#region  用户关卡 信息的数据
/// <summary>
/// 用户关卡信息的 模型
/// </summary>
[System.Serializable]
public class UserLevels
{
    /// <summary>
    /// Keeps the best result per level. The fields are public and the class is serializable so
    /// Unity can serialize them.
    /// </summary>
    public int levelID;             //关卡的 ID
    public int bestRewardStars;     //最佳的 奖励星星数量
    public int bestMoneyCounts;     //最多的金币数量
}
#endregion
