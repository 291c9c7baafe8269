using UnityEngine.Purchasing;

/// <summary>
/// 应用内购买. The store is asked first; a paid purchase is then sent to the game server, which
/// credits the diamonds. An unpaid one, or a restore that finds nothing, shows a message.
/// </summary>
public class IAPManager : Singleton<IAPManager> {

    /// <summary>
    /// 购买商品, e.g. "100diamonds".
    /// </summary>
    public void Purchase(string product) {
        BillingStore.Purchase(product, OnPurchase);
    }

    void OnPurchase(string product, bool paid) {
        if (paid) {
            NetworkManager.Instance.BuyProduct(product);
        } else {
            ShowMessage("message11");       //购买未完成
        }
    }

    /// <summary>
    /// 恢复购买
    /// </summary>
    public void RestoreTranactions() {
        BillingStore.RestoreTransactions(OnRestore);
    }

    void OnRestore(bool restored) {
        ShowMessage(restored ? "message13" : "message12");     //已恢复 / 没有可恢复的购买
    }

    void ShowMessage(string key) {
        GameManager.Instance.gameMessageContent = key;
        GameManager.Instance.viewManager.ShowMessageView();
    }
}
