/*
 * Drives the shop screen: each frame it copies the player's gold and diamond totals into the
 * texts, and RefreshView reparents three buttons by scrollbar position. The buy handlers check the
 * diamond balance before asking NetworkManager or IAPManager to purchase. The isNetWorking flag
 * blocks buy clicks while a box purchase waits; OnBuyBox or the user-info event clears it and
 * hides the refresh overlay.
 */
using UnityEngine;

public class ShopView : MonoBehaviour 
{
	#region Params
	public GameObject OpenBoxView;
	
	public UnityEngine.UI.Text goldText;
	public UnityEngine.UI.Text diamondText;
	public GameObject ChestButton;
	
	public GameObject CoinButton;
	public GameObject DiamondButton;
	public GameObject Chest3;
	public GameObject Coin1;
	public GameObject Coin4;
	public GameObject Diamond1;
	
	public GameObject RestoreButton;
	
	public UnityEngine.UI.Scrollbar SH;
	public Transform ScrollView;
	
    private Vector3 ChestButtonLocalPos;
	private Vector3 CoinButtonLocalPos;
	private Vector3 DiamondButtonLocalPos;

	private bool isLoad;
	private bool isNetWorking;

    #endregion


    /// <summary>
    /// Diamond prices by index: box index 0 to 2, gold pack 0 to 3; the IAP product ids take index
    /// 0 to 5.
    /// </summary>
    int[] buyBoxCounts = new int[]{100,200,350};
	int[] buyGoldsCounts = new int[]{80,1200,4500,10000};
	string[] diamondsGoods = new string[]{"100diamonds","600diamonds","1300diamonds","2750diamonds","7500diamonds","18000diamonds"};


	#region Data
	private Animator animator;
	#endregion

	void Awake()
	{
		
	}

	void Start()
	{
		animator = GetComponent<Animator>();
        // Records the buttons' local positions before any reparenting so RefreshView can put them
        // back.
        ChestButtonLocalPos = ChestButton.transform.localPosition;
		CoinButtonLocalPos = CoinButton.transform.localPosition;
		DiamondButtonLocalPos = DiamondButton.transform.localPosition;
		   

    }

	void OnEnable()
	{
		RestoreButton.SetActive(false);
		// Makes the first Update after each enable reset the scrollbar to 0.
		isLoad = true;
		EventManager.StartListening(EventManager.UserInfoEvent, OnUserInfoChanged);
	}

	void OnDisable()
	{
		EventManager.StopListening(EventManager.UserInfoEvent,OnUserInfoChanged);
	}

    void Update()
    {
		if(isLoad)
		{
			isLoad = false;
			SH.value = 0;
		}

		ResetMoney();
    }

	public void RefreshView()
	{

		// Example at scrollbar 0.5: the chest button moves under Chest3, the coin button under
		// ScrollView, and the diamond button goes under Diamond1.
		if(SH.value > 0.2f)
		{
			// Assigning transform.parent keeps the world position, so branches that set no
			// localPosition leave the button where it was on screen.
			ChestButton.transform.parent = Chest3.transform;
		}else
		{
			ChestButton.transform.parent = ScrollView;
			ChestButton.transform.localPosition = ChestButtonLocalPos;
		}

        if (SH.value > 0.31f && SH.value < 0.63f)
		{
			CoinButton.transform.parent = ScrollView;
			CoinButton.transform.localPosition = ChestButtonLocalPos;
		}
		else if (SH.value > 0.629f)
		{
			// Values above 0.629 land here, including exactly 0.63, which the first range
			// excludes.
			CoinButton.transform.parent = Coin4.transform;
		}else
		{
			CoinButton.transform.parent = Coin1.transform;
			CoinButton.transform.localPosition = CoinButtonLocalPos;
		}
		if(SH.value > 0.73f)
		{
			DiamondButton.transform.parent = ScrollView;
			DiamondButton.transform.localPosition = ChestButtonLocalPos;
		}else
		{
			DiamondButton.transform.parent = Diamond1.transform;
			DiamondButton.transform.localPosition = DiamondButtonLocalPos;
		}
	}

	void OnUserInfoChanged()
	{
		isNetWorking = false;
		GameManager.Instance.viewManager.ShowRefreshView(false);
	}
		
	void ResetMoney()
	{
		goldText.text = GameManager.Instance.PlayerGolds.ToString();
		diamondText.text = GameManager.Instance.PlayerDiamonds.ToString();
	}

	public void OnReStoreButtonClick()
	{
		AudioManager.Main.PlayButtonSound();
		IAPManager.Instance.RestoreTranactions();
	}
		

	//配置界面宝箱的状态
	public void OnBoxInfo(int index)
	{
		// Index 2 fires the trigger "OnChest2".
		animator.SetTrigger("OnChest" + index);
	}
	//复位界面宝箱初始状态
	public void OnBoxInfoBack(int index)
	{
		animator.SetTrigger("OnChestBack" + index);
	}
	//购买宝箱奖励
	public void OnBuyBoxButton(int index)
	{
		// Ignores the click while isNetWorking is set by a pending box purchase.
		if(isNetWorking)
			return;
        AudioManager.Main.PlayButtonSound();

        if (GameManager.Instance.PlayerDiamonds >= buyBoxCounts[index])
        {
            GameManager.Instance.viewManager.ShowRefreshView(true);
            // Subscribes per purchase; OnBuyBox unsubscribes itself, so each purchase handles one
            // BuyBoxEvent.
            EventManager.StartListening(EventManager.BuyBoxEvent, OnBuyBox);
            NetworkManager.Instance.BuyBox(index);
            isNetWorking = true;
        }
        else
        {
            GameManager.Instance.gameMessageContent = "message09";
            GameManager.Instance.viewManager.ShowMessageView();
        }

    }

	//购买金币
	public void OnBuyGoldsButton(int index)
	{
		if(isNetWorking)
			return;
        AudioManager.Main.PlayButtonSound();

        // Gold packs are paid in diamonds, priced by buyGoldsCounts at the same index.
        if(GameManager.Instance.PlayerDiamonds >= buyGoldsCounts[index])
		{
			GameManager.Instance.viewManager.ShowRefreshView(true);
			NetworkManager.Instance.BuyGold(index);
		}else
		{
			GameManager.Instance.gameMessageContent = "message09";
			GameManager.Instance.viewManager.ShowMessageView();
		}
	}

	//购买钻石
	public void OnBuyDiamondsButton(int index)
	{
		if(isNetWorking)
			return;
        AudioManager.Main.PlayButtonSound();

        IAPManager.Instance.Purchase(diamondsGoods[index]);
	}

	void OnBuyBox()
	{
		GameManager.Instance.viewManager.ShowRefreshView(false);
		EventManager.StopListening(EventManager.BuyBoxEvent,OnBuyBox);

        isNetWorking = false;
		// An empty reward list after the purchase shows an "Error!" message instead of the
		// open-box view.
		if(PlayerInfo.Instance.boxGetEquipmentList.Count < 1)
		{
			GameManager.Instance.gameMessageContent = "Error!";
			GameManager.Instance.viewManager.ShowMessageView();
		}else
		{
			OpenBoxView.SetActive(true);
		}
	}

	
}
