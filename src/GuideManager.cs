using UnityEngine;

/// <summary>
/// 新手引导. Keeps the step the new player's guide has reached.
/// </summary>
public class GuideManager : UnitySingleton<GuideManager> {

    public string step = string.Empty;      //当前引导步骤

    /// <summary>
    /// 引导进入某一步, e.g. "Battle2Progress3" after the first PVP fight.
    /// </summary>
    public void Init(string step) {
        this.step = step;
        Debug.Log("Guide step: " + step);
    }
}
