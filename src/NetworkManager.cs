/*
 * Wraps every call the game makes to its HTTP backend and applies each JSON reply to the shared
 * GameManager and PlayerInfo singletons. Each public request method builds a WWWForm, usually
 * holding the session token, POSTs it with UniRx's ObservableWWW to ServerBaseUrl plus an endpoint
 * path, and records the send time. The matching private handler parses the reply with SimpleJSON
 * inside Observable.Start, hops back with ObserveOnMainThread, checks the "status" field and, on
 * 0, overwrites game state and raises an EventManager event. UserInit must succeed first: it
 * stores the session and may replace ServerBaseUrl, so later requests depend on it. Some request
 * methods return early without a session; the rest post regardless.
 */
using UnityEngine;
using System;
using UniRx;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.UI;

/// <summary>
/// Single client-side gateway to the backend; the session token and last-send timestamp held here
/// are shared by every request method.
/// </summary>
public class NetworkManager : Singleton<NetworkManager> {

	/// <summary>
	/// Endpoint paths are appended directly, so this value must end with a slash; a successful
	/// UserInit replaces it with the server_url from the reply.
	/// </summary>
	public string ServerBaseUrl = "https://bt2.game.example/";

	/// <summary>
	/// Sent as the "version" field of UserInit; a status 2 reply to that call is reported to
	/// GameManager as a failed init.
	/// </summary>
	public const int CLIENT_VERSION = 1;

	/// <summary>
	/// Null until OnUserInit receives status 0; HasSession and IsSessionRetired both key off this
	/// being null.
	/// </summary>
	private string _session;

	/// <summary>
	/// Local clock time of the most recent request dispatch, read by IsSessionRetired to judge
	/// idleness.
	/// </summary>
	private DateTime _lastSendTime;
    
	/// <summary>
	/// Starts the idle clock at construction, so elapsed time alone cannot retire the session
	/// before any request has been sent.
	/// </summary>
	public NetworkManager() {
		_lastSendTime = DateTime.Now;
	}

    /// <summary>
    /// Retired means no session yet, or more than 7200 seconds since the last request was sent; for
    /// example 7201 elapsed seconds returns true, while exactly 7200 still counts as live.
    /// </summary>
    public bool IsSessionRetired()
    {
        // Uses local DateTime.Now on both sides, matching how UpdateSentTime stamps the field.
        if (_session == null || (System.DateTime.Now - this._lastSendTime).TotalSeconds > 7200.0)
        {
            return true;
        }
        return false;
    }

    // ------------------------------- helpers -------------------------------

    private void UpdateSentTime() {
		// Called right after each POST is dispatched, not when the reply arrives, so the idle
		// window counts from the send.
		_lastSendTime = DateTime.Now;
	}

    /// <summary>
    /// Only checks for a stored token; it says nothing about age, which IsSessionRetired covers.
    /// </summary>
    public bool HasSession()
    {
        return !(this._session == null);
    }

    // ------------------------------- API Calls -------------------------------

	/// <summary>
	/// 初始化和用户登录
	/// </summary>
	public void UserInit() {
		// Login carries no session field; the server identifies the player by device ID and
		// returns the session token in the reply.
		var postData = new WWWForm();
		postData.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
		// The platform value is a fixed string, sent whatever platform the build actually runs on.
		postData.AddField("platform", "ANDROID");
		postData.AddField("os", SystemInfo.operatingSystem);
		// Sends the enum name of the system language, such as "English", as the country field.
		postData.AddField("country", Application.systemLanguage.ToString());

        //增加版本号
        postData.AddField("version", CLIENT_VERSION.ToString());

        // Built from ServerBaseUrl as it is at call time, before any server_url in the reply can
        // change it.
        var url = ServerBaseUrl + "user/init";

        // On transport failure the error branch both notifies GameManager of a failed init and
        // logs the URL and exception.
        ObservableWWW.Post(url, postData).Subscribe(
            text => { OnUserInit(text); }, 
            ex => {
                // An Observable.Start that does no work, used only so the
                // GameManager.OnUserInit(false) call runs through ObserveOnMainThread on Unity's
                // main thread.
                Observable.Start(() =>
                {
                    return 0;
                }).ObserveOnMainThread().Subscribe(data =>
                {
                    UnitySingleton<GameManager>.Instance.OnUserInit(false);
                });
                // Logging runs immediately, while the GameManager notification above is queued
                // onto the main thread.
                OnError(url, ex);
            }
		);
        // Stamped even though no session exists yet; IsSessionRetired still reports retired until
        // the reply stores one.
        this.UpdateSentTime();
    }

	/// <summary>
	/// Applies the full login snapshot: session, server URL, currencies, win and loss stats,
	/// equipment, boxes, worn-equipment assignments and the saved map, then reports the outcome to
	/// GameManager.
	/// </summary>
	private void OnUserInit(string text) {

		// This try only covers setting up the pipeline; a parse failure inside Observable.Start
		// arrives through the error callback below, which reports the init as failed.
		try{
		Observable.Start(() => {
				//这是后台线程
			return JSONNode.Parse(text);

		}).ObserveOnMainThread().Subscribe(data => {
				//这是UI线程
			int status = data["status"].AsInt;
			// Only statuses 0, 1 and 2 are handled; any other value leaves GameManager without an
			// OnUserInit call at all.
			switch (status)
			{
			case 0://成功

				// From here on HasSession is true and every request method attaches this token.
				this._session = data["session"].Value;//通信的唯一标识
				UnitySingleton<GameManager>.Instance.PlayerName = data["name"].Value;
				// All later requests go to this server, so an empty or malformed server_url breaks
				// every call after login.
				ServerBaseUrl = data["server_url"].Value;
				UnitySingleton<GameManager>.Instance.PlayerName = data["name"].Value;
				UnitySingleton<GameManager>.Instance.PlayerGolds = data["gold"].AsInt;
				UnitySingleton<GameManager>.Instance.PlayerDiamonds = data["diamond"].AsInt;
				UnitySingleton<GameManager>.Instance.PlayerCups = data["cups"].AsInt;//玩家杯数

				UnitySingleton<GameManager>.Instance.PlayerDefenseWin = data["defensewin"].AsInt;
				UnitySingleton<GameManager>.Instance.PlayerDefenseLose = data["defenselose"].AsInt;
				UnitySingleton<GameManager>.Instance.PlayerDefenseCups = data["defensecups"].AsInt;

				UnitySingleton<GameManager>.Instance.PlayerAttackWin = data["attackwin"].AsInt;
				UnitySingleton<GameManager>.Instance.PlayerAttackLose = data["attacklose"].AsInt;

				//获取宝箱情况
				UnitySingleton<GameManager>.Instance.PlayerBoxWin = data["boxwin"].AsInt;

				//广告
				UnitySingleton<GameManager>.Instance.AdFree = data["adfree"].AsInt;
				// newbox == 1 also forces every loaded box open in the loop further down.
				UnitySingleton<GameManager>.Instance.isNewPlayer = data["newbox"].AsInt == 1;// 是否为新玩家，新玩家增加一个免费宝箱
				// Both lists are cleared before refilling, so a repeated init replaces the
				// player's equipment and boxes instead of appending duplicates.
				UnitySingleton<PlayerInfo>.Instance.ownedEquipmentList.Clear();
				UnitySingleton<PlayerInfo>.Instance.getBoxList.Clear();

				//获取玩家装备
				JSONNode equips = data["equips"];
				// With SimpleJSON, a missing key yields a lazy node that compares equal to null,
				// so this check skips the block when the reply has no "equips".
				if (equips != null) {
					// Every entry becomes a new Equipment with the same field set that OnBuyBox,
					// OnFight and OnOpenBox read; keys are not used here.
					foreach (KeyValuePair<string, JSONNode> pair in equips.AllChilds) {
						Equipment targetEquip = new Equipment ();
						targetEquip.Id = pair.Value ["id"].AsInt;
						// The numeric "type" is cast straight to EquipmentType; UpgradeSoldier and
						// OnFight later use the same number as a slot index 0 to 3.
						targetEquip.equipmentType = (EquipmentType)pair.Value ["type"].AsInt;
						targetEquip.Rarity = pair.Value ["Rarity"].AsInt;
						targetEquip.StarLv = pair.Value ["StarLv"].AsInt;
						targetEquip.Lv = pair.Value ["Lv"].AsInt;
						targetEquip.Health = pair.Value ["Health"].AsFloat;
						targetEquip.Attack = pair.Value ["Attack"].AsFloat;
						targetEquip.Defense = pair.Value ["Defense"].AsFloat;
						targetEquip.Crit = pair.Value ["Crit"].AsFloat;
						targetEquip.MoveSpeed = pair.Value ["MoveSpeed"].AsFloat;
						targetEquip.Dodge = pair.Value ["Dodge"].AsFloat;
						targetEquip.AttributeID = pair.Value ["AttributeID"].AsInt;
						targetEquip.Exp = pair.Value ["Exp"].AsInt;
						UnitySingleton<PlayerInfo>.Instance.ownedEquipmentList.Add (targetEquip);

					}
				}
				// Boxes are decoded the same way in OnOnlineWin, apart from the newbox override
				// below.
				JSONNode boxes = data["boxes"];
				if (boxes != null) {
					foreach (KeyValuePair<string, JSONNode> pair in boxes.AllChilds) {
						BoxInfo targetBox = new BoxInfo ();
						targetBox.id = pair.Value ["id"].AsInt;
						// Server box types are zero-based and Rarity is one-based; for example
						// type 2 gives Rarity 3.
						targetBox.Rarity = pair.Value ["type"].AsInt + 1;
						targetBox.timeOver = pair.Value ["time"].AsInt;
						// CountDown scales with rarity, 30 per level, so Rarity 3 gives 90.
						targetBox.CountDown = 30 * targetBox.Rarity;
						// A non-negative "time" means the box's unlock timer has started; a
						// negative value such as -1 leaves it locked.
						targetBox.isUnlock = targetBox.timeOver >= 0;
                        if (targetBox.isUnlock)
						{
							// "time" is read as seconds already elapsed, so the start moment is
							// reconstructed in UTC; with time 45 the UnlockTime lands 45 seconds
							// before now.
							targetBox.UnlockTime = DateTime.UtcNow.AddSeconds(-targetBox.timeOver);
							Debug.Log(targetBox.UnlockTime + " " + DateTime.UtcNow + " " + targetBox.timeOver);
						}
						// For a new player every box is marked open with a zero countdown,
						// overriding the values computed above.
						if (data ["newbox"].AsInt == 1) {
							targetBox.isUnlock = true;
							targetBox.CountDown = 0;
						}
						UnitySingleton<PlayerInfo> .Instance.getBoxList.Add (targetBox);

                    }
				}

                //为单位佩戴装备
                JSONNode soldiers = data ["soldiers"];
				// Keys of "soldiers" are unit IDs as strings, and each entry lists up to four
				// equipped item IDs under equip0 to equip3.
				if (soldiers != null) {
					foreach (KeyValuePair<string, JSONNode> pair in soldiers.AllChilds) {
						// int.Parse throws on a non-numeric key, which aborts the rest of this
						// handler inside the subscription.
						int unitID = int.Parse (pair.Key);
						foreach (Equipment ownedEquip in UnitySingleton<PlayerInfo>.Instance.ownedEquipmentList) {
							// Every owned item whose Id equals any of the four slot IDs is marked
							// as worn by this unit; if a later soldier lists the same ID, the
							// later unit wins.
							if (ownedEquip.Id == pair.Value ["equip0"].AsInt || ownedEquip.Id == pair.Value ["equip1"].AsInt || ownedEquip.Id == pair.Value ["equip2"].AsInt || ownedEquip.Id == pair.Value ["equip3"].AsInt) {
								ownedEquip.isWearing = true;
								ownedEquip.wearUnit = (UnitType)unitID;
							}
						}
					}

				}
				// Runs only after every wear flag is set, so the player's units see the complete
				// assignment from the reply.
				UnitySingleton<PlayerInfo>.Instance.UnitWearEquipment ();

                //重载存档地图
               JSONNode map = data["mapcontent"];
				// Same SimpleJSON null check as above; without "mapcontent", any map already held
				// by GameManager stays as it was.
				if (map != null) {
					OnlineMap onlineMap = new OnlineMap();
					onlineMap.content = map.Value;
					onlineMap.money = data ["mapmoney"].AsInt;
					onlineMap.soldierCount = data ["soldiercount"].AsInt;
					UnitySingleton<GameManager>.Instance.OnlineMap = onlineMap;
					// The same OnlineMap object is stored both as the current map and in slot 0 of
					// OnlineMaps, so a change through one is visible through the other.
					UnitySingleton<GameManager>.Instance.OnlineMaps[0] = onlineMap;
				}
               
                // Raised last, after all state above is written, so GameManager sees a fully
                // loaded player.
                UnitySingleton<GameManager>.Instance.OnUserInit(true);
                break;
			case 1://非法用户
				UnitySingleton<GameManager>.Instance.OnUserInit(false);
				break;
			case 2://client 版本低
				UnitySingleton<GameManager>.Instance.OnUserInit(false);
				break;
			}
		}, ex => {
			// Reached when the background parse fails; the raw reply text is logged and the init
			// is reported as failed.
			Debug.Log("user init error:"+text);
			UnitySingleton<GameManager>.Instance.OnUserInit(false);
		});
		} catch(Exception ) {
			// Catches only exceptions thrown while building the pipeline, not errors raised later
			// inside it.
			Debug.Log("user init error:"+text);
		}

	}

    /// <summary>
    /// Shared transport-error sink for every request; it only logs, so callers get no failure event
    /// from here.
    /// </summary>
    private void OnError(string url, Exception ex)
    {
        Debug.Log("Error fetching -> " + url + "\n exception:" + ex.ToString());
    }

    /// <summary>
    /// 上传地图,购买宝箱后是否更新地图
    /// </summary>
    /// <param name="map">Map.</param>
    /// <param name="money">Money.</param>
    /// <param name="solidercount">Solidercount.</param>
    public void UploadMap(string map,int money,int solidercount) {

		// Uploads the player's defense map with its money and soldier totals; the reply is handled
		// by OnMap.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("map", map);
		postData.AddField("money", money);
		postData.AddField("soldiercount", solidercount);
		var url = ServerBaseUrl + "map/update";
		// Same request pattern as every method below: POST, route the text to its handler, send
		// transport errors to OnError.
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnMap(text);},
			ex => {OnError(url, ex);}
		);
		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// On status 0 raises MapUpdated; any other status is silently ignored, like most handlers
	/// here.
	/// </summary>
	private void OnMap(string text) {

		// As in every handler here, this try covers only pipeline setup, not the parse or the
		// callback body.
		try {
			Observable.Start (() => {

				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				
				// Every handler reads "status" the same way; with SimpleJSON a missing field reads
				// as 0 through AsInt.
				int status = data ["status"].AsInt;
				if (status == 0) {
					OnlineFightMap fightMap = new OnlineFightMap ();
					fightMap.money = data ["moneylimit"].AsInt;
					fightMap.soldierCount = data ["soldierlimit"].AsInt;
					fightMap.time = data ["time"].AsInt;


					// Listeners receive no payload with the event; they read whatever state they
					// need themselves.
					EventManager.TriggerEvent (EventManager.MapUpdated);
                    
				}

			});
		} catch (Exception) {
			Debug.Log ("OnMap error:" + text);
		}

	}

    /// <summary>
    /// 评估地图
    /// </summary>
    /// <param name="money">Money.</param>
    /// <param name="solidercount">Solidercount.</param>
    public void EvalMap(int money,int solidercount) {

		// Asks the server to evaluate a map budget from money and soldier count; no map content is
		// sent.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("money", money);
		postData.AddField("soldiercount", solidercount);
		var url = ServerBaseUrl + "map/eval";
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnEvalMap(text);},
			ex => {OnError(url, ex);}
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Stores the returned limits and time in GameManager.fightMap before raising MapEvaled, so
	/// listeners read the new values.
	/// </summary>
	private void OnEvalMap(string text) {

		try {
			Observable.Start (() => {

				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {

				int status = data ["status"].AsInt;
				if (status == 0) {
					OnlineFightMap fightMap = new OnlineFightMap ();
					fightMap.money = data ["moneylimit"].AsInt;
					fightMap.soldierCount = data ["soldierlimit"].AsInt;
					fightMap.time = data ["time"].AsInt;
					// Replaces any fightMap previously stored, including one set by OnFight.
					UnitySingleton<GameManager>.Instance.fightMap = fightMap;
					EventManager.TriggerEvent (EventManager.MapEvaled);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnEvalMap error:" + text);
		}

	}

	///清除地图
	public void ClearMap(int mapindex) {

		// The map index travels in the URL path, not in the form; the form carries only the
		// session.
		var postData = new WWWForm();
		postData.AddField("session", _session);
        //发送要删除的地图
        var url = ServerBaseUrl + "map/clear/"+mapindex;
        ObservableWWW.Post(url, postData).Subscribe (
			text => {OnClearMap(text);},
			ex => {OnError(url, ex);}
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Raises ClearMapEvent only on status 0; local map state is not touched here.
	/// </summary>
	private void OnClearMap(string text) {

		try {
			Observable.Start (() => {

				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					EventManager.TriggerEvent (EventManager.ClearMapEvent);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnMap error:" + text);
		}

	}



	/// <summary>
	/// 购买钻石
	/// </summary>
	/// <param name="product">Product.</param>
	public void BuyProduct(string product) {

		// Sends the product identifier for a diamond purchase; the reply carries the new diamond
		// total.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("product", product);
		var url = ServerBaseUrl + "appstore/buy";
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnBuyProduct(text);},
			ex => {OnError(url, ex);}
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Overwrites the diamond count with the server's total rather than adding to it, then
	/// refreshes user info listeners.
	/// </summary>
	private void OnBuyProduct(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerDiamonds = data ["diamond"].AsInt;
                    EventManager.TriggerEvent(EventManager.UserInfoEvent);
                }

			});
		} catch (Exception) {
			Debug.Log ("OnBuyProduct error:" + text);
		}

	}


	/// <summary>
	/// 购买金币
	/// </summary>
	/// <param name="product">Product.</param>
	public void BuyGold(int product) {

		// The gold product number is sent in the URL path.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		var url = ServerBaseUrl+"store/buygold/"+product;
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnBuyGold(text);},
			ex => {OnError(url, ex);}
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Both currencies are replaced with server totals, since a gold purchase spends diamonds and
	/// grants gold.
	/// </summary>
	private void OnBuyGold(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerDiamonds = data ["diamond"].AsInt;
					UnitySingleton<GameManager>.Instance.PlayerGolds = data ["gold"].AsInt;
                    EventManager.TriggerEvent(EventManager.UserInfoEvent);
                }

			});
		} catch (Exception) {
			Debug.Log ("OnBuyGold error:" + text);
		}

	}





	/// <summary>
	/// 购买宝箱
	/// </summary>
	public void BuyBox(int product) {

		// The product number is sent twice: as a form field and in the URL path.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("product", product);

		var url = ServerBaseUrl + "store/buybox/"+product;

		ObservableWWW.Post(url, postData).Subscribe (
			text => { OnBuyBox(text); },
			ex => { OnError(url, ex); }
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Replaces diamonds and rebuilds boxGetEquipmentList from the reply, so the list holds only
	/// this purchase's items.
	/// </summary>
	private void OnBuyBox(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerDiamonds = data ["diamond"].AsInt;


					//获取到购买宝箱获得的装备
					UnitySingleton<PlayerInfo>.Instance.boxGetEquipmentList.Clear ();
					JSONNode equips = data ["equips"];
					if (equips != null) {
						// Iterates Childs, the values only, since this reply's equips are read
						// without keys, unlike the keyed loop in OnUserInit.
						foreach (JSONNode pair in equips.Childs) {
							Equipment targetEquip = new Equipment ();
							targetEquip.Id = pair ["id"].AsInt;
							targetEquip.equipmentType = (EquipmentType)pair ["type"].AsInt;
							targetEquip.Rarity = pair ["Rarity"].AsInt;
							targetEquip.StarLv = pair ["StarLv"].AsInt;
							targetEquip.Lv = pair ["Lv"].AsInt;
							targetEquip.Health = pair ["Health"].AsFloat;
							targetEquip.Attack = pair ["Attack"].AsFloat;
							targetEquip.Defense = pair ["Defense"].AsFloat;
							targetEquip.Crit = pair ["Crit"].AsFloat;
							targetEquip.MoveSpeed = pair ["MoveSpeed"].AsFloat;
							targetEquip.Dodge = pair ["Dodge"].AsFloat;
							targetEquip.AttributeID = pair ["AttributeID"].AsInt;
							targetEquip.Exp = pair ["Exp"].AsInt;
							UnitySingleton<PlayerInfo> .Instance.boxGetEquipmentList.Add (targetEquip);
						}
					}
					EventManager.TriggerEvent (EventManager.BuyBoxEvent);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnBuyGold error:" + text);
		}

	}







	/// <summary>
	/// 联机战斗
	/// </summary>
	public void Fight() {

		// Requests an opponent to attack; only the session is sent.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		var url = ServerBaseUrl + "map/fight";
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnFight(text);},
			ex => {OnError(url, ex);}
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Builds an OnlineFightMap for the opponent's base, dresses the opponent's units in
	/// otherUnitsWearMaps, stores the map and raises OnlineFight.
	/// </summary>
	private void OnFight(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					OnlineFightMap fightMap = new OnlineFightMap ();
					// Assigned through SimpleJSON's implicit conversion from JSONNode to string.
					fightMap.OtherName = data ["name"];
					fightMap.OtherCups = data ["cups"].AsInt;
					fightMap.money = data ["money"].AsInt;
					fightMap.content = data ["map"].Value;
					fightMap.soldierCount = data ["soldiercount"].AsInt;
					fightMap.time = data ["time"].AsInt;

					//获取装备
					List<Equipment> equipments = new List<Equipment > ();
					JSONNode equips = data ["equips"];
					if (equips != null) {
						foreach (KeyValuePair<string, JSONNode> pair in equips.AllChilds) {
							Equipment targetEquip = new Equipment ();
							targetEquip.Id = pair.Value ["id"].AsInt;
							targetEquip.equipmentType = (EquipmentType)pair.Value ["type"].AsInt;
							targetEquip.Rarity = pair.Value ["Rarity"].AsInt;
							targetEquip.StarLv = pair.Value ["StarLv"].AsInt;
							targetEquip.Lv = pair.Value ["Lv"].AsInt;
							targetEquip.Health = pair.Value ["Health"].AsFloat;
							targetEquip.Attack = pair.Value ["Attack"].AsFloat;
							targetEquip.Defense = pair.Value ["Defense"].AsFloat;
							targetEquip.Crit = pair.Value ["Crit"].AsFloat;
							targetEquip.MoveSpeed = pair.Value ["MoveSpeed"].AsFloat;
							targetEquip.Dodge = pair.Value ["Dodge"].AsFloat;
							targetEquip.AttributeID = pair.Value ["AttributeID"].AsInt;
							targetEquip.Exp = pair.Value ["Exp"].AsInt;
							equipments.Add (targetEquip);
						}
					}

					//为单位增加装备
					JSONNode soldiers = data ["soldiers"];
					// Same soldier decoding as OnUserInit, but the results land in
					// otherUnitsWearMaps instead of the player's own items.
					if (soldiers != null) {
						foreach (KeyValuePair<string, JSONNode> pair in soldiers.AllChilds) {
							int unitID = int.Parse (pair.Key);
							foreach (Equipment ownedEquip in equipments) {
								if (ownedEquip.Id == pair.Value ["equip0"].AsInt || ownedEquip.Id == pair.Value ["equip1"].AsInt || ownedEquip.Id == pair.Value ["equip2"].AsInt || ownedEquip.Id == pair.Value ["equip3"].AsInt) {
									ownedEquip.isWearing = true;
									ownedEquip.wearUnit = (UnitType)unitID;
									// Each unit gets a four-slot array on first use; the
									// dictionary is not cleared here, so arrays created by an
									// earlier fight are reused and only slots matched in this
									// reply are overwritten.
									if (!UnitySingleton<PlayerInfo>.Instance.otherUnitsWearMaps.ContainsKey (ownedEquip.wearUnit)) {
										UnitySingleton<PlayerInfo>.Instance.otherUnitsWearMaps.Add (ownedEquip.wearUnit, new Equipment[4]);
									}
									// The equipment type doubles as the slot index, so a type
									// outside 0 to 3 throws IndexOutOfRangeException and stops the
									// handler.
									UnitySingleton<PlayerInfo>.Instance .otherUnitsWearMaps [ownedEquip.wearUnit] [(int)ownedEquip.equipmentType] = ownedEquip;
								}
							}
						}

					}




					// Stored before the event fires so OnlineFight listeners read the new
					// opponent.
					UnitySingleton<GameManager>.Instance.fightMap = fightMap;
					EventManager.TriggerEvent (EventManager.OnlineFight);

				}

			});
		} catch (Exception) {
			Debug.Log ("OnBuyGold error:" + text);
		}

	}

	/// <summary>
	/// 关卡结算
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="gold">Gold.</param>
	/// <param name="money">Money.</param>
	/// <param name="star">Star.</param>
	public void SubmitScore(int level,int gold,int money,int star) {

		// Level results are sent as strings; the reply carries the new gold total.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("level", level.ToString());
		postData.AddField("gold", gold.ToString ());
		postData.AddField("money", money.ToString ());
		postData.AddField("star", star.ToString ());

		var url = ServerBaseUrl + "user/score";
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnScore(text);},
			ex => {OnError(url, ex);}
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Replaces gold with the server's total and refreshes user info listeners.
	/// </summary>
	private void OnScore(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerGolds = data ["gold"].AsInt;
                    EventManager.TriggerEvent(EventManager.UserInfoEvent);
                }

			});
		} catch (Exception) {
			Debug.Log ("OnScore error:" + text);
		}

	}

	/// <summary>
	/// 联机赢了
	/// </summary>
	public void OnlineWin(int remain) {

		// Reports a won online fight; "remain" is sent as a string.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("remain", remain.ToString ());
		var url = ServerBaseUrl+"map/win";
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnOnlineWin(text);},
			ex => {OnError(url, ex);}
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Updates prize, cups, box-win count and attack record, appends any awarded box, then raises
	/// GameOverEvent.
	/// </summary>
	private void OnOnlineWin(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerPrize = data ["prize"].AsInt;
					UnitySingleton<GameManager>.Instance.PlayerCups = data ["cups"].AsInt;
					UnitySingleton<GameManager>.Instance.PlayerBoxWin = data ["boxwin"].AsInt;

					UnitySingleton<GameManager>.Instance.PlayerAttackWin = data ["attackwin"].AsInt;
					UnitySingleton<GameManager>.Instance.PlayerAttackLose = data ["attacklose"].AsInt;

					// A missing "box" is skipped by SimpleJSON's null comparison, so a win need
					// not award a box.
					JSONNode box = data ["box"];
					if (box != null) {
						// Decoded as in OnUserInit: for example type 0 gives Rarity 1 and
						// CountDown 30, and a non-negative time marks the timer as running.
						BoxInfo targetBox = new BoxInfo ();
						targetBox.id = box ["id"].AsInt;
						targetBox.Rarity = box ["type"].AsInt + 1;
						targetBox.timeOver = box ["time"].AsInt;
						targetBox.CountDown = 30 * targetBox.Rarity;
						targetBox.isUnlock = targetBox.timeOver >= 0;
						if (targetBox.isUnlock)
						{
							targetBox.UnlockTime = DateTime.UtcNow.AddSeconds(-targetBox.timeOver);
							Debug.Log(targetBox.UnlockTime);
						}
						// Appended, not replaced, so the new box joins the boxes loaded at init.
						UnitySingleton<PlayerInfo> .Instance.getBoxList.Add (targetBox);
                        }

					EventManager.TriggerEvent (EventManager.GameOverEvent);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnOnlineWin error:" + text);
		}

	}

	/// <summary>
	/// 联机输
	/// </summary>
	public void OnlineLose(int remain) {

		// Mirrors OnlineWin for a lost fight against the "map/lose" endpoint.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("remain", remain.ToString ());
		var url = ServerBaseUrl+"map/lose";
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnOnlineLose(text);},
			ex => {OnError(url, ex);}
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Same stat updates as a win minus box-win count and box reward, then GameOverEvent.
	/// </summary>
	private void OnOnlineLose(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerPrize = data ["prize"].AsInt;
					UnitySingleton<GameManager>.Instance.PlayerCups = data ["cups"].AsInt;
					UnitySingleton<GameManager>.Instance.PlayerAttackWin = data ["attackwin"].AsInt;
					UnitySingleton<GameManager>.Instance.PlayerAttackLose = data ["attacklose"].AsInt;
					EventManager.TriggerEvent (EventManager.GameOverEvent);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnOnlineWin error:" + text);
		}

	}




    /// <summary>
    /// 广告看完了，宝箱减少的时间
    /// </summary>
    public void OnlineAd(int id)
    {
        // Reports that an ad was watched for the box with this id, which travels in the URL path.
        var postData = new WWWForm();
        postData.AddField("session", _session);
        Debug.Log(id);
        var url = ServerBaseUrl + "store/boxvideo/" + id;
        ObservableWWW.Post(url, postData).Subscribe(
            text => { OnOnlineAd(text); },
            ex => { OnError(url, ex); }
        );

        UpdateSentTime();//最后一次发送时间

    }

    /// <summary>
    /// Only raises OpenBoxByADEvent on status 0; no box state is changed here.
    /// </summary>
    private void OnOnlineAd(string text)
    {

        try
        {
            Observable.Start(() => {
				//这是后台线程
				return JSONNode.Parse(text);

            }).ObserveOnMainThread().Subscribe(data => {
				//这是UI线程
				int status = data ["status"].AsInt;
                if (status == 0)
                {
                    EventManager.TriggerEvent(EventManager.OpenBoxByADEvent);
                }

            });
        }
        catch (Exception)
        {
            Debug.Log("OnOnlineWin error:" + text);
        }
    }




    /// <summary>
    /// 分享送钻石
    /// </summary>
    public void LikeMap() {

		// Returns silently without a session, so nothing is sent and no event follows.
		if (!HasSession ()) {
			return;
		}

		var postData = new WWWForm();
		postData.AddField("session", _session);

		var url = ServerBaseUrl + "map/like";
		ObservableWWW.Post(url, postData).Subscribe (
			text => { OnLikeMap(text); },
			ex => { OnError(url, ex); }
		);
		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Parses the reply and reads status but acts on nothing, so callers get no completion event.
	/// </summary>
	private void OnLikeMap(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
			});
		} catch (Exception) {
			Debug.Log ("OnLikeMap error:" + text);
		}

	}


	/// <summary>
	/// 开启故事模式后 上传佩戴情况
	/// </summary>
	public void UpgradeSoldier(int soldierID) {

		// Without a session nothing is sent.
		if (!HasSession ()) {
			return;
		}

		var postData = new WWWForm();
		// One slot per equipment type; a slot with no worn item is sent as 0.
		int[] equipIDs = new int[4]{0,0,0,0};
		foreach (Equipment equip in UnitySingleton<PlayerInfo>.Instance.ownedEquipmentList) {
			// Collects items worn by this soldier and places each by its type; for example item 17
			// of type 1 on soldier 3 gives eq0 0, eq1 17, eq2 0, eq3 0, and if two items share a
			// type the later one in the list wins.
			if ((int)equip.wearUnit == soldierID && equip.isWearing == true) {
				equipIDs[(int)equip.equipmentType] = equip.Id;
			}
		}
		postData.AddField("session", _session);
		postData.AddField("id", soldierID.ToString());
		postData.AddField ("eq0", equipIDs [0].ToString());
		postData.AddField ("eq1", equipIDs [1].ToString());
		postData.AddField ("eq2", equipIDs [2].ToString());
		postData.AddField ("eq3", equipIDs [3].ToString());

		var url = ServerBaseUrl + "user/eqsoldier";
		ObservableWWW.Post(url, postData).Subscribe (
			text => { OnUpgradeSoldier(text); },
			ex => { OnError(url, ex); }
		);
		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Like OnLikeMap, reads status but changes no state and raises no event.
	/// </summary>
	private void OnUpgradeSoldier(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
			});
		} catch (Exception) {
			Debug.Log ("OnLikeMap error:" + text);
		}

	}



    /// <summary>
    /// 修改姓名
    /// </summary>
    /// <param name="name">Name.</param>
    public void ChangeName(string name) {

		// Without a session the rename is dropped silently.
		if (!HasSession ()) {
			return;
		}

		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("name", name);

		var url = ServerBaseUrl + "user/name";
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnChangeName(text);},
			ex => {OnError(url, ex);}
		);
		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// PlayerName is taken from the reply's name, not from the requested value, and no event is
	/// raised.
	/// </summary>
	private void OnChangeName(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerName = data ["name"].Value;
				}

			});
		} catch (Exception) {
			Debug.Log ("OnChangeName error:" + text);
		}
	}
	/// <summary>
	/// 排行榜
	/// </summary>
	/// <param name="index">Index.</param>
	public void Toplist(int index) {
		
		// Leaderboard page index travels in the URL path.
		var url = ServerBaseUrl+"user/toplist/"+index;

		var postData = new WWWForm();
		postData.AddField("session", _session);
		// No UpdateSentTime call follows, so fetching the leaderboard does not extend the window
		// checked by IsSessionRetired.
		ObservableWWW.Post(url, postData).Subscribe (
			text => {OnTopList(text);},
			ex => {OnError(url, ex);}
		);
	}

	/// <summary>
	/// On status 0 rebuilds GameManager.Toplist from the reply and raises TopListEvent; other
	/// statuses do nothing.
	/// </summary>
	private void OnTopList(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				switch (status)
				{
				case 0://成功
					JSONNode toplist = data["toplist"];
					// The list is cleared only when "toplist" exists, so a reply without it keeps
					// the old entries while the event below still fires.
					if (toplist != null) {
						UnitySingleton<GameManager>.Instance.Toplist.Clear ();
						foreach (JSONNode item in toplist.Childs) {
							TopUser user = new TopUser ();
							user.name = item ["name"];
							user.cups = item ["cups"].AsInt;
							UnitySingleton<GameManager>.Instance.Toplist.Add (user);
						}
					}
					EventManager.TriggerEvent (EventManager.TopListEvent);
					break;
				case 1://非法用户

					break;
				case 2://client 版本低

					break;
				}
			});
		} catch (Exception) {
			Debug.Log ("user init error:" + text);

		}

	}

	/// <summary>
	/// 拉取小礼包
	/// </summary>
	public void FetchGiftbox() {

		// Fetches the small gift box state; the reply carries timers, currency totals and prize
		// amounts.
		var postData = new WWWForm();
		postData.AddField("session", _session);

		var url = ServerBaseUrl + "user/giftbox";

		ObservableWWW.Post(url, postData).Subscribe(
			text => { OnFetchGiftbox(text); }, 
			ex => { OnError(url, ex); }
		);
		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Copies gift box timers, flags and prizes into GameManager and notifies listeners only when a
	/// gift is available.
	/// </summary>
	private void OnFetchGiftbox(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				switch (status)
				{
				case 0://成功
					UnitySingleton<GameManager>.Instance.GiftboxDue = data ["giftbox_due"].AsInt;
					UnitySingleton<GameManager>.Instance.GiftboxTime = data ["giftbox_time"].AsInt;
					// The same giftbox_time value seeds both GiftboxTime and tempGiftboxTime.
					UnitySingleton<GameManager>.Instance.tempGiftboxTime = data ["giftbox_time"].AsInt;
					int noGift = data ["nogift"].AsInt;
					UnitySingleton<GameManager>.Instance.noGift = noGift;
					UnitySingleton<GameManager>.Instance.PlayerGolds = data ["gold"].AsInt;
					UnitySingleton<GameManager>.Instance.PlayerDiamonds = data ["diamond"].AsInt;
					UnitySingleton<GameManager>.Instance.GiftGold = data ["prize_gold"].AsInt;
					UnitySingleton<GameManager>.Instance.GiftDiamond = data ["prize_diamond"].AsInt;
					// Currency and prize fields are written whatever nogift is, but the
					// UserInfoEvent only fires when nogift is 0.
					if (noGift == 0) {
						EventManager.TriggerEvent (EventManager.UserInfoEvent);
					}
					break;
				// Statuses 3 and 4 are accepted without any state change or event.
				case 3://小礼包时间未到

					break;
				case 4://手机系统上IP是否和真实游戏地区不同

					break;

				}

			});
		} catch (Exception) {
			Debug.Log ("OnBuyios error:" + text);
		}

     
    }
	/// <summary>
	/// 卖装备
	/// </summary>
	/// <param name="eId">装备ID.</param>
	public void SellEquipment(int eId) {
		// Without a session nothing is sent.
		if (!HasSession ()) {
			return;
		}
		var postData = new WWWForm();
		postData.AddField("session", _session);
		// The equipment ID travels in the URL path.
		var url = ServerBaseUrl + "equip/sell/" + eId;
		ObservableWWW.Post(url, postData).Subscribe (
			text => { OnSellEquipment(text); },
			ex => { OnError(url, ex); }
		);
		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Replaces gold with the server total and raises SaleEquipmentEvent; the item is not removed
	/// from any list here.
	/// </summary>
	private void OnSellEquipment(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerGolds = data ["gold"].AsInt;
					EventManager.TriggerEvent (EventManager.SaleEquipmentEvent);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnLikeMap error:" + text);
		}

	}

	/// <summary>
	/// 强化装备
	/// </summary>
	public void EquipmentLvUp(int eqId0, int eqId1, int exp) {

		if (!HasSession ()) {
			return;
		}

		// Sends the two equipment IDs and the experience value as form fields.
		var postData = new WWWForm();
		postData.AddField("session", _session);
		postData.AddField("eq0", eqId0);
		postData.AddField("eq1", eqId1);
		postData.AddField("exp", exp);

		var url = ServerBaseUrl + "equip/levelup";
		ObservableWWW.Post(url, postData).Subscribe (
			text => { OnEquipmentLvUp(text); },
			ex => { OnError(url, ex); }
		);
		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Replaces gold with the server total and raises EquipmentLvUpEvent; local equipment stats are
	/// not updated here.
	/// </summary>
	private void OnEquipmentLvUp(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerGolds = data ["gold"].AsInt;
					EventManager.TriggerEvent (EventManager.EquipmentLvUpEvent);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnLikeMap error:" + text);
		}

	}


	/// <summary>
	/// 开启宝箱
	/// </summary>
	/// 
	public void OpenBox(int boxId, int diamond) {

		// Without a session nothing is sent.
		if (!HasSession ()) {
			return;
		}

		var postData = new WWWForm();
		postData.AddField("session", _session);
		// The diamond amount goes in the form and the box ID in the URL path.
		postData.AddField("diamond", diamond);

		Debug.Log("OpenBox" + boxId+" "+diamond);
		var url = ServerBaseUrl +"store/openbox/" + boxId;
		ObservableWWW.Post(url, postData).Subscribe (
			text => { OnOpenBox(text); },
			ex => { OnError(url, ex); }
		);

		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Same decoding as OnBuyBox: replace diamonds, rebuild boxGetEquipmentList from the reply,
	/// then raise OpenBoxEvent.
	/// </summary>
	private void OnOpenBox(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					UnitySingleton<GameManager>.Instance.PlayerDiamonds = data ["diamond"].AsInt;

					//获取到购买宝箱获得的装备
					JSONNode equips = data ["equips"];
					Debug.Log("OpenBox"+UnitySingleton<GameManager>.Instance.PlayerDiamonds);
					// Cleared after reading the diamonds and before decoding, so the list shows
					// only this box's items, or nothing when "equips" is absent.
					UnitySingleton<PlayerInfo>.Instance.boxGetEquipmentList.Clear ();
					if (equips != null) {
						foreach (JSONNode pair in equips.Childs) {
							Equipment targetEquip = new Equipment ();
							targetEquip.Id = pair ["id"].AsInt;
							targetEquip.equipmentType = (EquipmentType)pair ["type"].AsInt;
							targetEquip.Rarity = pair ["Rarity"].AsInt;
							targetEquip.StarLv = pair ["StarLv"].AsInt;
							targetEquip.Lv = pair ["Lv"].AsInt;
							targetEquip.Health = pair ["Health"].AsFloat;
							targetEquip.Attack = pair ["Attack"].AsFloat;
							targetEquip.Defense = pair ["Defense"].AsFloat;
							targetEquip.Crit = pair ["Crit"].AsFloat;
							targetEquip.MoveSpeed = pair ["MoveSpeed"].AsFloat;
							targetEquip.Dodge = pair ["Dodge"].AsFloat;
							targetEquip.AttributeID = pair ["AttributeID"].AsInt;
							targetEquip.Exp = pair ["Exp"].AsInt;
							UnitySingleton<PlayerInfo> .Instance.boxGetEquipmentList.Add (targetEquip);
						}
					}

					EventManager.TriggerEvent (EventManager.OpenBoxEvent);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnLikeMap error:" + text);
		}

	}

	/// <summary>
	/// 宝箱时间
	/// </summary>
	public void unLockBox(int boxId) {

		// Without a session nothing is sent.
		if (!HasSession ()) {
			return;
		}

		var postData = new WWWForm();
		postData.AddField("session", _session);

		// Starts the unlock timer for the box whose ID is in the URL path.
		var url = ServerBaseUrl +"store/boxstart/"+boxId;
		ObservableWWW.Post(url, postData).Subscribe (
			text => { OnunLockBox(text); },
			ex => { OnError(url, ex); }
		);
		UpdateSentTime();//最后一次发送时间

	}

	/// <summary>
	/// Raises unLockBoxEvent on status 0; getBoxList entries are not changed here.
	/// </summary>
	private void OnunLockBox(string text) {

		try {
			Observable.Start (() => {
				//这是后台线程
				return JSONNode.Parse (text);

			}).ObserveOnMainThread ().Subscribe (data => {
				//这是UI线程
				int status = data ["status"].AsInt;
				if (status == 0) {
					EventManager.TriggerEvent (EventManager.unLockBoxEvent);
				}

			});
		} catch (Exception) {
			Debug.Log ("OnLikeMap error:" + text);
		}

	}
}
