/*
 * Routes named events between scene objects through one shared string-keyed table of UnityEvents.
 * Listeners register with StartListening, fire with TriggerEvent and unregister with
 * StopListening, and each call goes through the lazily found scene instance, which builds the
 * table on first access. The static strings at the end are the names used as keys, and
 * IsBlockEvent reports whether a joystick holds the UI selection.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


public class EventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    /// <summary>
    /// Cached scene instance; it stays null until the instance property first finds one, which lets
    /// StopListening test it without searching.
    /// </summary>
    private static EventManager eventManager;

    public static EventManager instance
    {
        get
        {
            // Unity's bool test on the object, so a destroyed instance also starts a new search;
            // Init runs only on the instance found here.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(EventManager)) as EventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be one active EventManger script on a GameObject in your scene.");
                }
                else
                {
                    eventManager.Init();
                }
            }

            return eventManager;
        }
    }

    private void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        // The first listener for a name creates its UnityEvent and later ones are appended, so
        // each name maps to one event.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Tests the field rather than the property so that unregistering before the manager was
        // found does no scene search and logs nothing.
        if (eventManager == null) return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        // A name that never had a listener registered is silently ignored.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }


    //判断是否屏蔽事件  
    //如果是屏蔽事件为 为【true】
    public static bool IsBlockEvent()
    {
        bool isBlock = false;
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
        {
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.tag == "Joystick")//如果选中的是摇杆  屏蔽事件
            {
                // True only while the selected UI object is tagged Joystick; with no selection
                // nothing is blocked.
                isBlock = true;
            }
        }
        return isBlock;
    }

    public static string UserInfoEvent = "UserInfo";                //用户信息更新

    public static string BuyBoxEvent = "BuyBox";

    public static string MapUpdated = "MapUpdated";

    public static string MapEvaled = "MapEvaled";

    public static string OnlineFight = "OnlineFight";

    public static string YesEvent = "YES";				            //【UIView.cs】

    public static string NoEvent = "NO";				            //【UIView.cs】

    public static string ClearMapEvent = "ClearMap";				//清除副本


    public static string TopListEvent = "TopList";                          //排行榜


    public static string unLockBoxEvent = "unLockBoxEvent";                 //解开钥匙开宝箱

    public static string OpenBoxByADEvent = "OpenBoxByAD";                //看广告钥匙开宝箱

	public static string OpenBoxEvent = "OpenBoxBy";

	public static string SaleEquipmentEvent = "SaleEquipment";              //出售装备

    public static string EquipmentLvUpEvent = "EquipmentLvUp";              //装备升级

    public static string GameOverEvent = "GameOverEvent";
}
