using System;

/// <summary>
/// 宝箱信息. Only one chest unlocks at a time; it can be opened once CountDown minutes have
/// passed since UnlockTime.
/// </summary>
public class BoxInfo {

    public int id;                  //宝箱 ID (server)
    public int Rarity;              //稀有度，1 起，决定图片和倒计时
    public int timeOver;            //开始解锁后经过的秒数，-1 为未解锁
    public int CountDown;           //解锁需要的分钟数
    public bool isUnlock;           //是否已开始解锁
    public DateTime UnlockTime;     //开始解锁的时间 (UTC)
}
