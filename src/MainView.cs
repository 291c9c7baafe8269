/*
 * Drives the main menu: panels, currency and rank display, reward boxes with unlock timers,
 * game-mode buttons, and name and sound settings. Update redraws currency, rank, box slots and the
 * wait-box countdown from the GameManager and PlayerInfo singletons every frame. Most button
 * handlers do nothing until ShowGuideView sets isCanOperate, and most then check for an expired
 * session first. Network actions share one pattern: show the refresh overlay, call NetworkManager,
 * and subscribe to an EventManager event whose handler hides the overlay and unsubscribes itself.
 * SelectboxID is shared by all box handlers as the index into getBoxList.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MainView : MonoBehaviour {

    public GameObject waitOpenBox;
    public GameObject OpenBox;
    public GameObject UnlockBox;
    public GameObject Setting;
    public GameObject SetName;
    public GameObject OpenBoxView;
    public GameObject GuidePanelView;
    public GameObject[] Box;
    public GameObject[] MusicButton;
    public GameObject[] SoundButton;
    public GameObject[] RankImage;
    public GameObject[] StarImage;
    public GameObject[] Flag;
    public Text goldText;
    public Text diamondText;
    public Text CupsCountText;

    /// <summary>
    /// Index into PlayerInfo.Instance.getBoxList of the last clicked box; the unlock, wait, open
    /// and gem-price code all read it.
    /// </summary>
    int SelectboxID = 0;
    /// <summary>
    /// While true, ShowBox keeps the waiting panel open and its countdown refreshed each frame.
    /// </summary>
    bool isShowWaitBox = false;
	/// <summary>
	/// Set while an online match request is pending, so repeated taps on the online button send no
	/// second request.
	/// </summary>
	bool isNetWorking = false;
	/// <summary>
	/// Stays false until ShowGuideView runs; guarded handlers return early until then.
	/// </summary>
	bool isCanOperate = false;

    void OnEnable() {
        // ResetView runs first so panels left open from the previous visit start hidden.
        ResetView();
        AudioManager.Main.PlayBackgroundMusic();
        GameManager.Instance.ResetStartCamera();
		// The mode goes back to Sandbox whenever the menu appears; onGameButton overwrites it when
		// a mode is picked.
		GameManager.Instance.gameModel = GameModel.Sandbox;
        // Paired with StopListening in OnDisable so a hidden menu gets no user info callbacks.
        EventManager.StartListening(EventManager.UserInfoEvent, OnUserInfoChanged);
    }

    void OnDisable() {
        EventManager.StopListening(EventManager.UserInfoEvent, OnUserInfoChanged);
    }

    void Start() {
        // Start runs once, after the first OnEnable; SetButtonSprite loads the saved music and
        // sound flags from PlayerPrefs.
        SetButtonSprite();
        AudioManager.Main.PlayBackgroundMusic();
        transform.GetComponent<Animator>().SetTrigger("OnShow");
    }

    void OnUserInfoChanged() {
        for (int i = 0; i < Flag.Length; i++) {
            // Only the flag whose index equals PlayerBoxWin is shown; a value outside the array
            // hides all flags.
            Flag[i].SetActive(i == GameManager.Instance.PlayerBoxWin);
        }
    }

    void Update() {
        // Everything is polled every frame, so any change to GameManager or PlayerInfo values
        // shows on the next frame without an event.
        ResetMoney();
        ResetRank();
        RefreshBox();
        ShowBox();
    }

	/// <summary>
	/// 从新开始后，重置界面内容
	/// </summary>
    void ResetView() {
        SetName.SetActive( false);
        Setting.SetActive(false);
        waitOpenBox.SetActive( false);
        OpenBox.SetActive( false);
        UnlockBox.SetActive( false);
        // Hides three box slots; RefreshBox then turns on one slot per entry in getBoxList, using
        // the same index.
        for (int i = 0; i < 3; i++) {
            Box[i].SetActive( false);
        }
        // Called directly so the flags are right before any UserInfoEvent arrives.
        OnUserInfoChanged();
    }

    /// <summary>
    /// 点击弹出商铺页面
    /// </summary>
    public void onShopView() {

		// Ignored until ShowGuideView has enabled interaction.
		if (!isCanOperate) {
			return;
		}

		// With an expired session, message00 is shown and UserInit starts a new login instead of
		// opening the view; the same guard recurs in the other handlers.
		if (IsSessionRetired ()) {
			GameManager.Instance.gameMessageContent = "message00";
			GameManager.Instance.viewManager.ShowMessageView ();
			NetworkManager.Instance.UserInit ();
			return;
		}
			

        AudioManager.Main.PlayButtonSound();
        StartCoroutine(GameManager.Instance.viewManager.ShowView("ShopView"));
    }

    /// <summary>
    /// 点击弹出排行榜页面
    /// </summary>
    public void onRankView() {

		if (!isCanOperate) {
			return;
		}

		if (IsSessionRetired ()) {
			GameManager.Instance.gameMessageContent = "message00";
			GameManager.Instance.viewManager.ShowMessageView ();
			NetworkManager.Instance.UserInit ();
			return;
		}

        AudioManager.Main.PlayButtonSound();
        StartCoroutine(GameManager.Instance.viewManager.ShowView("RankView"));
    }

    /// <summary>
    /// 点击弹出兵营页面
    /// </summary>
    public void onBarracksView() {

		if (!isCanOperate) {
			return;
		}

		if (IsSessionRetired ()) {
			GameManager.Instance.gameMessageContent = "message00";
			GameManager.Instance.viewManager.ShowMessageView ();
			NetworkManager.Instance.UserInit ();
			return;
		}

        AudioManager.Main.PlayButtonSound();
        StartCoroutine(GameManager.Instance.viewManager.ShowView("BarracksView"));
    }

    /// <summary>
    /// 点击选择游戏模式
    /// </summary>
    /// <param name="model">0为练习模式,1为多人对战模式,2为单机玩家对战模式</param>
    public void onGameButton(int model) {

		if (!isCanOperate) {
			return;
		}

		if (IsSessionRetired ()) {
			GameManager.Instance.gameMessageContent = "message00";
			GameManager.Instance.viewManager.ShowMessageView ();
			NetworkManager.Instance.UserInit ();
			return;
		}
			

        AudioManager.Main.PlayButtonSound();
        // The int is cast to GameModel before branching, so the mode is set even when a pending
        // online request makes the handler return.
        GameManager.Instance.gameModel = (GameModel)model;
        // Online mode (1) waits for the server: Fight sends the request, and newChallenge opens
        // the battle when OnlineFight fires.
        if (model == 1) {
			if (isNetWorking) {
				return;
            }
			NetworkManager.Instance.Fight();			
            EventManager.StartListening(EventManager.OnlineFight, newChallenge);
            isNetWorking = true;
            GameManager.Instance.viewManager.ShowRefreshView(true);
        } else if (model == 0) {
            // Modes 0 and 2 open the same BattleView; they differ only in the gameModel set above.
            StartCoroutine(GameManager.Instance.viewManager.ShowView("BattleView"));
        } else if (model == 2) {
            StartCoroutine(GameManager.Instance.viewManager.ShowView("BattleView"));
        }
    }

    /// <summary>
    /// Handles OnlineFight: unsubscribes so a later event opens no second battle, and clears
    /// isNetWorking so a new request can be made.
    /// </summary>
    void newChallenge() {
        GameManager.Instance.viewManager.ShowRefreshView(false);
        EventManager.StopListening(EventManager.OnlineFight, newChallenge);
        isNetWorking = false;
        StartCoroutine(GameManager.Instance.viewManager.ShowView("BattleView"));
    }

    /// <summary>
    /// 点击宝箱监听
    /// </summary>
    /// <param name="id">0为左边，2为右边。</param>
    public void onShowBox(int id) {

		if (!isCanOperate) {
			return;
		}

		if (IsSessionRetired ()) {
			GameManager.Instance.gameMessageContent = "message00";
			GameManager.Instance.viewManager.ShowMessageView ();
			NetworkManager.Instance.UserInit ();
			return;
		}

        AudioManager.Main.PlayButtonSound();
        // Stored before the checks, so the unlock and open handlers that follow act on this box.
        SelectboxID = id;
        // A locked box may start unlocking only if no other box is already unlocked; otherwise
        // message10 is shown.
        if (!PlayerInfo.Instance.getBoxList[SelectboxID].isUnlock) {
            foreach (var item in PlayerInfo.Instance.getBoxList) {
                if (item.isUnlock) {
                    GameManager.Instance.gameMessageContent = "message10";//只能解锁一个宝箱。
                    GameManager.Instance.viewManager.ShowMessageView();
                    return;
                }
            }
            UnlockBox.SetActive(true);
            // CountDown is held in minutes, so the dialog shows the full duration: 180 minutes
            // gives 10800 seconds, shown as "03:00:00".
            UnlockBox.transform.Find("base/Time").GetComponent<Text>().text = CountDown(PlayerInfo.Instance.getBoxList[SelectboxID].CountDown * 60);
        } else {
            // An already unlocked box needs no dialog; ShowBox picks it up on the next frame and
            // shows either the waiting panel or OpenBox.
            isShowWaitBox = true;
        }
    }

    /// <summary>
    /// 点击解锁宝箱按钮方法
    /// </summary>
    public void onUnlockButton() {
        AudioManager.Main.PlayButtonSound();
        GameManager.Instance.viewManager.ShowRefreshView(true);
        // The request goes out before the listener is added; onUnlock handles the reply.
        NetworkManager.Instance.unLockBox(PlayerInfo.Instance.getBoxList[SelectboxID].id);
        EventManager.StartListening(EventManager.unLockBoxEvent, onUnlock);
    }

    void onUnlock() {
        GameManager.Instance.viewManager.ShowRefreshView(false);
        EventManager.StopListening(EventManager.unLockBoxEvent, onUnlock);
        // The local copy is marked unlocked, and UnlockTime is stamped with the current UTC time;
        // every remaining-time calculation counts from this stamp.
        PlayerInfo.Instance.getBoxList[SelectboxID].isUnlock = true;
        PlayerInfo.Instance.getBoxList[SelectboxID].UnlockTime = DateTime.UtcNow;
        UnlockBox.SetActive(false);
        isShowWaitBox = true;
    }

    /// <summary>
    /// 点击解锁宝箱界面关闭按钮方法
    /// </summary>
    public void onUnlockViewClose() {
        AudioManager.Main.PlayButtonSound();
        UnlockBox.SetActive(false);
    }

    /// <summary>
    /// 关闭宝箱
    /// </summary>
    public void onShowBoxClose() {
        AudioManager.Main.PlayButtonSound();
        // The flag is cleared as well as the panel, or ShowBox would reopen the panel on the next
        // frame.
        isShowWaitBox = false;
        waitOpenBox.SetActive(isShowWaitBox);
    }

    /// <summary>
    /// 打开宝箱
    /// </summary>
    /// <param name="way">0为金币，1为宝石，2为看广告</param>
    public void onOpenBox(int way) {
        AudioManager.Main.PlayButtonSound();
        // way 0 calls OpenedBox directly, way 1 checks diamonds first, and way 2 goes ahead only
        // when ShowRewardAd returns true.
        if (way == 0) OpenedBox();
        if (way == 1) OpenBoxByGem();
        if (way == 2 && AdManager.Instance.ShowRewardAd()) {
            GameManager.Instance.viewManager.ShowRefreshView(true);
            NetworkManager.Instance.OnlineAd(PlayerInfo.Instance.getBoxList[SelectboxID].id);
            EventManager.StartListening(EventManager.OpenBoxByADEvent, OpenBoxByAD);
        }
    }

    public void onOpenBoxClose() {
        AudioManager.Main.PlayButtonSound();
        OpenBox.SetActive(false);
    }

    /// <summary>
    /// 点击音乐开关按钮
    /// </summary>
    /// <param name="isON">true为开，false为关</param>
    public void onMusicButton(bool isON) {
        AudioManager.Main.PlayButtonSound();
        GameManager.Instance.MusicOn = isON;
        // Stored as 1 or 0 under "isMusic", which SetButtonSprite reads back straight away.
        PlayerPrefs.SetInt("isMusic", isON ? 1 : 0);
        AudioManager.Main.PlayBackgroundMusic();
        SetButtonSprite();
    }

    /// <summary>
    /// 点击声音开关按钮
    /// </summary>
    /// <param name="isON">true为开，false为关</param>
    public void onSoundButton(bool isON) {
        AudioManager.Main.PlayButtonSound();
        GameManager.Instance.MusicOn = isON;
        PlayerPrefs.SetInt("isSound", isON ? 1 : 0);
        // SetButtonSprite reloads both MusicOn and SoundOn from PlayerPrefs, so SoundOn ends up
        // with the value just saved under "isSound".
        SetButtonSprite();
    }

    /// <summary>
    /// 点击设置按钮
    /// </summary>
    /// <param name="show">true为显示界面，false为关闭界面</param>
    public void onSettngButton(bool show) {

		if (!isCanOperate) {
			return;
		}

        // Only isCanOperate guards the settings panel; there is no session check.
        AudioManager.Main.PlayButtonSound();
        Setting.SetActive(show);
    }

    /// <summary>
    /// 点击玩家头像
    /// </summary>
    public void onSetNameButton() {

		if (!isCanOperate) {
			return;
		}

		if (IsSessionRetired ()) {
			GameManager.Instance.gameMessageContent = "message00";
			GameManager.Instance.viewManager.ShowMessageView ();
			NetworkManager.Instance.UserInit ();
			return;
		}


        AudioManager.Main.PlayButtonSound();
        // The input is filled with the current name before the dialog opens.
        transform.Find("SetName/Base/InputField").GetComponent<InputField>().text = GameManager.Instance.PlayerName;
        SetName.SetActive(true);
    }

    /// <summary>
    /// 点击保存玩家名字按钮
    /// </summary>
    public void onSaveNameButton() {
        string name = transform.Find("SetName/Base/InputField").GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(name)) {
            return;
        }
        // The name "Player" is rejected and nothing is saved or shown.
        if (name.Equals("Player") || name.Length == 0) {
            return;
        }
        // At least one non-whitespace character is needed, so a name made only of spaces is
        // ignored without a message.
        if (System.Text.RegularExpressions.Regex.IsMatch(name, @"\S+")) {
            GameManager.Instance.PlayerName = name;
            NetworkManager.Instance.ChangeName(name);
            SetName.SetActive(false);
            // New players go on to the guide panel once they have a name.
            if (GameManager.Instance.isNewPlayer) {
                GuidePanelView.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 设置声音和音乐开关按钮的图片
    /// </summary>
    void SetButtonSprite() {
        // PlayerPrefs defaults to 1, so music and sound are on until the player turns them off.
        GameManager.Instance.MusicOn = PlayerPrefs.GetInt("isMusic", 1) == 1 ? true : false;
        GameManager.Instance.SoundOn = PlayerPrefs.GetInt("isSound", 1) == 1 ? true : false;
        // Element 1 of each button array is the off indicator, shown only while that setting is
        // off.
        SoundButton[1].SetActive( !GameManager.Instance.SoundOn);
        MusicButton[1].SetActive( !GameManager.Instance.MusicOn);
    }

    /// <summary>
    /// 刷新宝箱UI
    /// </summary>
    void RefreshBox() {
        for (int i = 0; i < 3; i++) {
            // All three slots are cleared first, so a slot with no matching box stays hidden.
            Box[i].transform.Find("Time").GetComponent<Text>().text = string.Empty;
            Box[i].SetActive( false);
        }
        for (int i = 0; i < PlayerInfo.Instance.getBoxList.Count; i++) {
            if (PlayerInfo.Instance.getBoxList[i].isUnlock) {
                // Remaining seconds = CountDown × 60 minus the seconds since UnlockTime. At zero
                // or below, CountDown returns an empty string and the label stays blank.
                Box[i].transform.Find("Time").GetComponent<Text>().text = CountDown(PlayerInfo.Instance.getBoxList[i].CountDown * 60 - (int)(System.DateTime.UtcNow - PlayerInfo.Instance.getBoxList[i].UnlockTime).TotalSeconds);
            } else {
                Box[i].transform.Find("Time").GetComponent<Text>().text = string.Empty;
            }
            // The box image is picked by rarity from the "UI/Sprites/08_" series and reloaded
            // every frame.
            Sprite s = Resources.Load("UI/Sprites/08_" + PlayerInfo.Instance.getBoxList[i].Rarity, typeof(Sprite)) as Sprite;
            Box[i].transform.Find("Image").GetComponent<Image>().sprite = s;
            Box[i].SetActive( true);
        }
    }

    /// <summary>
    /// 监听宝箱打开等待时间
    /// </summary>
    void ShowBox() {
        if (isShowWaitBox) {
            waitOpenBox.SetActive( isShowWaitBox);
            // Remaining seconds for the selected box, worked out the same way as in RefreshBox.
            string time = CountDown(PlayerInfo.Instance.getBoxList[SelectboxID].CountDown * 60 - (int)(System.DateTime.UtcNow - PlayerInfo.Instance.getBoxList[SelectboxID].UnlockTime).TotalSeconds);
            // While time remains, the timer and gem price are refreshed; once CountDown returns
            // empty, the waiting panel gives way to the OpenBox panel.
            if (!string.IsNullOrEmpty(time)) {
                waitOpenBox.transform.Find("base/Time").GetComponent<Text>().text = time;
                int gem = CountGemByTime();
                transform.Find("WaitOpenBox/base/openByGem/GemPay").GetComponent<Text>().text = gem.ToString();
            } else {
                isShowWaitBox = false;
                waitOpenBox.SetActive( isShowWaitBox);
                OpenBox.SetActive( !isShowWaitBox);
            }
        }
    }

    /// <summary>
    /// 打开宝箱
    /// </summary>
    void OpenedBox() {
        GameManager.Instance.viewManager.ShowRefreshView(true);
        // The current gem price is sent with the request; onOpenedBox runs when OpenBoxEvent
        // fires.
        NetworkManager.Instance.OpenBox(PlayerInfo.Instance.getBoxList[SelectboxID].id, CountGemByTime());
        EventManager.StartListening(EventManager.OpenBoxEvent, onOpenedBox);
    }

    void onOpenedBox() {
        isShowWaitBox = false;
        waitOpenBox.SetActive(false);
        OpenBox.SetActive(false);
        GameManager.Instance.viewManager.ShowRefreshView(false);
        EventManager.StopListening(EventManager.OpenBoxEvent, onOpenedBox);
        // Removing the box moves the later boxes down one index, so RefreshBox shows them one slot
        // to the left.
        PlayerInfo.Instance.getBoxList.RemoveAt(SelectboxID);
        // OpenBoxView shows the equipment queued in boxGetEquipmentList when it is enabled.
        OpenBoxView.SetActive(true);
    }

    /// <summary>
    /// 倒计时生成方法
    /// </summary>
    /// <param name="second">最大计时秒数</param>
    /// <returns>返回秒数转换成计时格式：时:分:秒</returns>
    string CountDown(int second) {
        int h = 0;
        int m = 0;
        // Zero or negative input returns an empty string, which callers read as "time is up".
        if (second > 0) {
            // For example, 3725 seconds becomes m = 62 and second = 5, then h = 1 and m = 2,
            // giving "01:02:05".
            if (second > 59) {
                m = second / 60;
                second = second % 60;
            }
            if (m > 59) {
                h = m / 60;
                m = m % 60;
            }
            return h.ToString("00") + ":" + m.ToString("00") + ":" + second.ToString("00");
        }
        return string.Empty;
    }



    void ResetMoney() {
        goldText.text = GameManager.Instance.PlayerGolds.ToString();
        diamondText.text = GameManager.Instance.PlayerDiamonds.ToString();
    }

    void ResetRank() {
        CupsCountText.text = GameManager.Instance.PlayerCups.ToString();
        for (int i = 0; i < RankImage.Length; i++) {
            // The image whose index equals the integer value of PlayerRankName is shown.
            if ((int)GameManager.Instance.PlayerRankName == i) {
                RankImage[i].SetActive( true);
            } else {
                RankImage[i].SetActive( false);
            }
        }
        for (int i = 0; i < StarImage.Length; i++) {
            // Stars count from 1: star n shows StarImage[n - 1] alone, and 0 shows none.
            if (GameManager.Instance.PlayerRankStar == (i + 1)) {
                StarImage[i].SetActive( true);
            } else {
                StarImage[i].SetActive( false);
            }
        }
    }

    /// <summary>
    /// 用宝石打开宝箱
    /// </summary>
	void OpenBoxByGem() {
        int gem = CountGemByTime();
        // The price is worked out again and written to the label so it matches the amount checked.
        transform.Find("WaitOpenBox/base/openByGem/GemPay").GetComponent<Text>().text = gem.ToString();
        if (GameManager.Instance.PlayerDiamonds >= gem) {
            OpenedBox();
        } else {
            // Not enough diamonds shows message09, and no request is sent.
            GameManager.Instance.gameMessageContent = "message09";
            GameManager.Instance.viewManager.ShowMessageView();
        }
    }

    int CountGemByTime() {
        // Remaining whole minutes: CountDown minus the minutes since UnlockTime.
        int minutes = PlayerInfo.Instance.getBoxList[SelectboxID].CountDown - (int)(System.DateTime.UtcNow - PlayerInfo.Instance.getBoxList[SelectboxID].UnlockTime).TotalMinutes;
        // The price is 4 gems per started 15-minute block. For example, 40 minutes is 2 blocks
        // plus a part block, so 3 blocks cost 12 gems, and 0 minutes costs 0.
        return (minutes / 15 + (minutes % 15 > 0 ? 1 : 0)) * 4;
    }

    void OpenBoxByAD() {
        GameManager.Instance.viewManager.ShowRefreshView(false);
        EventManager.StopListening(EventManager.OpenBoxByADEvent, OpenBoxByAD);
        // Each ad cuts 30 minutes, with a floor of 0; for example, 20 becomes 0. UnlockTime is
        // unchanged, so the remaining time drops by the same amount.
        PlayerInfo.Instance.getBoxList[SelectboxID].CountDown -= 30;
        if (PlayerInfo.Instance.getBoxList[SelectboxID].CountDown < 1)
            PlayerInfo.Instance.getBoxList[SelectboxID].CountDown = 0;
    }

    bool IsSessionRetired() {
		return NetworkManager.Instance.IsSessionRetired ();
	}

	public void ShowGuideView() {
		// Interaction is enabled before ResetView. The steps then run in order: session check,
		// rate-us prompt, defense report, and the name dialog for new players.
		isCanOperate = true;
		ResetView ();

		if (IsSessionRetired ()) {
			GameManager.Instance.gameMessageContent = "message00";
			GameManager.Instance.viewManager.ShowMessageView ();
			NetworkManager.Instance.UserInit ();
			return;
		}

		GameManager.Instance.ShowRateUs ();

		ShowDefenseInfo (); 

		if (GameManager.Instance.isNewPlayer) {
			onSetNameButton ();
		}
	}

	private void ShowDefenseInfo() {
		// No cup change means no report.
		if (GameManager.Instance.PlayerDefenseCups == 0)
			return;


		string cups;
		// A gain gets a "+" prefix; a loss already carries its own minus sign.
		if (GameManager.Instance.PlayerDefenseCups > 0) {
			cups = "+" + GameManager.Instance.PlayerDefenseCups;
		} else {
			cups = "" + GameManager.Instance.PlayerDefenseCups;
		}
		// Chinese system languages get the Chinese text; every other language gets English.
		if (Application.systemLanguage.ToString ().Contains ("Chinese")) {
			GameManager.Instance.gameMessageContent = "防守成功" + GameManager.Instance.PlayerDefenseWin + "次；防守失败" + GameManager.Instance.PlayerDefenseLose + "次；奖杯变化为" + cups;
		} else {
			GameManager.Instance.gameMessageContent = "DefenseWin:" + GameManager.Instance.PlayerDefenseWin + ";" +
				"DefenseLose:" + GameManager.Instance.PlayerDefenseLose + ";" +
				"Cups:" + cups;
		}
		GameManager.Instance.viewManager.ShowMessageView ();
		// The counters are cleared after the message is shown, so each report appears only once.
		GameManager.Instance.PlayerDefenseCups = 0;
		GameManager.Instance.PlayerDefenseWin = 0;
		GameManager.Instance.PlayerDefenseLose = 0;
	}
}
