namespace UIFrameWork {

    /// <summary>
    /// 界面管理. GameManager.CanOperate refuses input while a black transition covers the screen.
    /// </summary>
    public class UIManager : Singleton<UIManager> {

        public bool isBlackTrans = false;      //黑屏过渡中
    }
}
