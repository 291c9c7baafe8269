/*
 * Holds the shared player, level and map-editing state and drives the game from placing units on a
 * grid, through battle, to game over. Camera touch callbacks are filtered by game state and by UI
 * hits. They are projected onto the ground collider, turned into grid cells by WorldToMap, and
 * passed to AddOrDestroyUnit or AddUnit, which reserve cells through TerrainGrid and spawn units
 * through BattleManager. MapUnits, keyed by grid cell, is the record that the save, load, budget
 * and scoring code read. Loaders clear both sides and replay each saved entry through
 * AddOrDestroyUnit, so they place units only while gameState is Plot. LoadLights has to run before
 * LoadMap, which reads its presets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using SimpleJSON;
using UnityStandardAssets.CrossPlatformInput;
using UIFrameWork;
using UnityEngine.Events;
public class GameManager : UnitySingleton<GameManager> {

    //gameManager
    #region gameManager,游戏状态控制strat
    [HideInInspector]
    public Camera mainCamera;
    /// <summary>
    /// Taken from this object in Start; GetVolume and SetVolume dereference it, so they need Start
    /// to have run first.
    /// </summary>
    private AudioSource _audioSource;
    /// <summary>
    /// Ground object tagged "Ground", looked up lazily by ScreenToWorld through FindMap; its
    /// BoxCollider is the only surface that screen touches are cast against.
    /// </summary>
    private GameObject mapObject;

    [HideInInspector]
    public GameObject Weapons;
    public ViewManager viewManager;
    #endregion 游戏状态控制end

    /// <summary>
    /// Unit id chosen for placement. While it is 0, the touch handlers place nothing and
    /// BudgetUnitsMoney re-allows placement.
    /// </summary>
    [HideInInspector]
    public int CurrentUnit = 0;//当前放置单位
    /// <summary>
    /// Set by LoadMap to the rank-based map index and overwritten by the loaders; written into
    /// every saved map JSON.
    /// </summary>
    public int MapID = 0;//地图ID
    [HideInInspector]
    public int OnlinePlayerMap = 0; //如果使用玩家配置地图，记录地图ID
    #region 关卡配置
    public int Level = 0;       //关卡
    public int MoneyLimit = 0;  //金钱限制
    public int SoliderCountLimit = 0;    //炮管个数限制
    public int OneStarCondintion = 0;
    public int TwoStarCondintion = 0;
    public int ThreeStarCondintion = 0;
    #endregion 关卡配置

    #region 宝箱菜单控制
    [HideInInspector]
    public int GameSceneId;
    #endregion

    #region 游戏模式 StartView
    [HideInInspector]
    public GameModel gameModel;
    [HideInInspector]
    public GameState gameState;
    #endregion 游戏模式 end

    #region 游戏信息
    [HideInInspector]
    public int RedMoneyCount;   //胜利时点数
    [HideInInspector]
    public int RedSoliderCount;   //胜利时存活单位
    #endregion 游戏信息

    #region 玩家信息

    [HideInInspector]
    public int RewardGolds = 0;
    [HideInInspector]
    public int RewardStars = 0;  //剩余时间换算的星星
    [HideInInspector]
    public int BestRewardStars = 0;  //最佳关卡星星
    [HideInInspector]
    public int BestRedMoneyCounts = 0;//最佳关卡点数
    [HideInInspector]
    public bool isCompletedLevel = false;//是否通关

    [HideInInspector]
    public int PlayerGolds = 0; //金币
    [HideInInspector]
    public int PlayerDiamonds = 0;//钻石

    [HideInInspector]
    public int PlayerDefenseWin; //防守胜利
    [HideInInspector]
    public int PlayerDefenseLose;//防守失败
    [HideInInspector]
    public int PlayerDefenseCups;//防守奖杯

    [HideInInspector]
    public int PlayerCups;  //奖杯
    [HideInInspector]
    public int PlayerOldStars; //原奖杯
    [HideInInspector]
    public int PlayerBoxWin;//打开宝箱胜利
    [HideInInspector]
    public RankName PlayerRankName;//段位
    [HideInInspector]
    public int PlayerPrize;//总共获得的物品
    [HideInInspector]
    public int PlayerMapLike;//地图被赞次数
    
    [HideInInspector]
    public int PlayerAttackWin; //进攻胜利
    [HideInInspector]
    public int PlayerAttackLose;//进攻失败

    [HideInInspector]
    public bool SoundOn = true;
    [HideInInspector] 
    public bool MusicOn = true; 

    [HideInInspector]
    public int PlayerID = 999;
    [HideInInspector]
    public string PlayerName = string.Empty;
    public bool isNewPlayer = true;
    [HideInInspector]
    public int PlayerRankStar = 1;
    #endregion 玩家信息

    private int[,] LevelStarsValue = new int[,] { { 50, 100, 150 }, { 80, 120, 200 }, { 100, 200, 300 }, { 100, 200, 300 } };
    /// <summary>
    /// Per-side placement gates set by BudgetUnitsMoney and reset to true by StartPlot; they are
    /// checked only when a unit is about to be spawned, not when one is removed.
    /// </summary>
    [HideInInspector]
    public bool isAllowRedPutUnit = true;
    [HideInInspector]
    public bool isAllowBluePutUnit = true;
    /// <summary>
    /// Used by GameOver and GameOverRemain as a team index: 0 reports a win, and any other value
    /// reports a loss.
    /// </summary>
    [HideInInspector]
    public int victorTeam = -1;
    /// <summary>
    /// Key is the grid cell (x 0..118, y 0..64) returned as shiftXY by TerrainGrid. Columns below
    /// 60 count as team 0 and columns above 58 as the other side.
    /// </summary>
    [HideInInspector]
    public Dictionary<Vector2, GameUnit> MapUnits = new Dictionary<Vector2, GameUnit>();
    [HideInInspector]
    public string gameMessageTitle = string.Empty;
    [HideInInspector]
    public string gameMessageContent = string.Empty;

    /// <summary>
    /// Source of the map JSON that LoadMapJson replays in PVP mode.
    /// </summary>
    public OnlineFightMap fightMap;
    public Dictionary<int, int> BuyBoxContent = new Dictionary<int, int>();
    public List<UserLevels> userLevels = new List<UserLevels>();
    public List<int> Exsoldier = new List<int>();
    public int noGift = 1;

    private TouchInputController touchInputController;
    /// <summary>
    /// Set only after Start has subscribed the touch handlers, so OnDestroy unsubscribes only from
    /// a controller that was actually found.
    /// </summary>
    private bool isStarted;


    #region 单位信息
    /// <summary>
    /// Filled by LoadUnitInfo; MapToWorld and BudgetUnitsMoney index it directly, so any unit id
    /// they receive must already be present.
    /// </summary>
    public Dictionary<int, UnitInfo> UnitInfoMap = new Dictionary<int, UnitInfo>();
    public Dictionary<int, int> UnitLevelMap = new Dictionary<int, int>();
    #endregion
    
    #region 本地地图
    public Dictionary<int, OnlineMap> OnlineMaps = new Dictionary<int, OnlineMap>();
    public OnlineMap OnlineMap = new OnlineMap();
    #endregion
    
    private void Start()
    {
        // The main camera must carry a TouchInputController; the four handlers attached here are
        // detached again in OnDestroy.
        touchInputController = Camera.main.GetComponent<TouchInputController>();
        touchInputController.OnInputClick += InputControllerOnInputClick;
        touchInputController.OnDragStart += InputControllerOnDragStart;
        touchInputController.OnDragUpdate += InputControllerOnDragUpdate;
        touchInputController.OnDragStop += InputControllerOnDragStop;
        _audioSource = GetComponent<AudioSource>();
        //炸弹炮弹效果
        Weapons = new GameObject("Weapons");
        // Sends the user initialisation request; OnUserInit later reloads the map once the rank is
        // known.
        NetworkManager.Instance.UserInit();
        //场景光照效果,片头/第一关 ...
        LoadLights();
        //载入地图
        LoadMap();
        isStarted = true;

        //KeyboardAxes: Applies WASD style axes
        m_yawVirtualAxis = CrossPlatformInputManager.GetVirtualAxis("TYaw");
        // Each axis uses get-or-register: an axis already registered under the same name is reused
        // rather than registered a second time.
        if (m_yawVirtualAxis == null)
        {
            m_yawVirtualAxis = new CrossPlatformInputManager.VirtualAxis("TYaw"); 
            CrossPlatformInputManager.RegisterVirtualAxis(m_yawVirtualAxis);
        }

        m_pitchVirtualAxis = CrossPlatformInputManager.GetVirtualAxis("TPitch");
        if (m_pitchVirtualAxis == null)
        {
            m_pitchVirtualAxis = new CrossPlatformInputManager.VirtualAxis("TPitch");
            CrossPlatformInputManager.RegisterVirtualAxis(m_pitchVirtualAxis);
        }

        m_HorizontalVirtualAxis = CrossPlatformInputManager.GetVirtualAxis(horizontalAxisName); 
        if (m_HorizontalVirtualAxis == null)
        {
            m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        }

        m_VerticalVirtualAxis = CrossPlatformInputManager.GetVirtualAxis(verticalAxisName); 
        if (m_VerticalVirtualAxis == null)
        {
            m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
        }
        
        // Records local time at startup.
        GameManager.Instance.date = DateTime.Now;
    }
    public void OnDestroy()
    {
        // Without this guard, a destroy before Start ran would dereference a null
        // touchInputController.
        if (isStarted)
        {
            touchInputController.OnInputClick -= InputControllerOnInputClick;
            touchInputController.OnDragStart -= InputControllerOnDragStart;
            touchInputController.OnDragUpdate -= InputControllerOnDragUpdate;
            touchInputController.OnDragStop -= InputControllerOnDragStop;
        }
    }
    private GameObject gameMapObject;
    [HideInInspector]
    public string[] mapPrefabs = {"Grass", "Island", "Desert", "Snow"};
    [HideInInspector]
    public int mapCount = 6; //地图格数
    //载入背景地图
    public void LoadMap() {
        // Map index is rank + 1. For example, enum value 2 gives index 3: prefab
        // "Prefabs/Maps/scene03", with skybox and light preset at element 2. lightList holds six
        // presets for indices 1..6, and skyboxList needs at least index materials.
        int index = (int)PlayerRankName + 1;

        // Indices above mapCount (6) are rejected, so the preset lists are read no further than
        // element 5.
        if (index < 0 || index > mapCount)
            return;
        string path = "Prefabs/Maps/scene0"+index;

        // The old map is destroyed before the new prefab loads. If loading then fails, no map
        // remains, and MapID, sky and light keep their previous values.
        if (gameMapObject != null)
            Destroy(gameMapObject);

        GameObject gameMapPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        if (gameMapPrefab == null)
            return;

        MapID = index;
        gameMapObject = Instantiate(gameMapPrefab);
        Camera.main.gameObject.GetComponent<Skybox>().material = skyboxList[index - 1];

        // Every field of the chosen preset is copied onto the Light of the sun object, which must
        // be assigned in the inspector.
        LightData ld = lightList[index - 1];
        
        sun.transform.position = ld.position;
        sun.transform.eulerAngles = ld.rotation;
        
        Light l = sun.GetComponent<Light>();
        l.color = ld.color;
        l.intensity = ld.intensity;
        l.bounceIntensity = ld.bounceIntensity;
        l.shadowStrength = ld.shadowStrength; //阴影强度
        l.shadowBias = ld.shadowBias;
        l.shadowNormalBias = ld.shadowNormalBias;
        l.shadowNearPlane = ld.shadowNearPlane;
        
        // The same skybox goes to the camera's Skybox component and to RenderSettings, and the
        // ambient colour and reflection mode come from the same preset.
        RenderSettings.skybox = skyboxList[index - 1];
        RenderSettings.ambientSkyColor = ld.ambientColor;
        RenderSettings.defaultReflectionMode = ld.ReflectionMode;
    }

    public List<Material> skyboxList = new List<Material>();
    public List<LightData> lightList = new List<LightData>();
    public GameObject sun;

    /// <summary>
    /// Builds six lighting presets in map order, one per map index 1..6. The list is cleared first,
    /// so repeated calls rebuild it instead of appending and shifting the indices LoadMap relies
    /// on.
    /// </summary>
    private void LoadLights() {
        lightList.Clear();
        LightData ld = new LightData();
        ld.position = new Vector3(0, 0, 0);
        ld.rotation = new Vector3(41.6f, 57.493f, -84.137f);
        ld.color = new Color(1, 0.95686275f, 0.8392157f, 1);
        ld.intensity = 1.2f;
        ld.bounceIntensity = 1.0f;
        ld.shadowStrength = 1f;
        ld.shadowBias = 0.05f;
        ld.shadowNormalBias = 0.4f;
        ld.shadowNearPlane = 0.2f;
        ld.ambientColor = new Color(0.949f, 0.7529f, 0.6f);
        ld.ReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Custom;
        lightList.Add(ld);

        ld = new LightData();
        ld.position = new Vector3(0, 0, 0);
        ld.rotation = new Vector3(41.6f, 57.493f, -84.137f);
        ld.color = new Color(1, 0.95686275f, 0.8392157f, 1);
        ld.intensity = 1.3f;
        ld.bounceIntensity = 1.0f;
        ld.shadowStrength = 1f;
        ld.shadowBias = 0.05f;
        ld.shadowNormalBias = 0.4f;
        ld.shadowNearPlane = 0.2f;
        ld.ambientColor = new Color(0.9843137f, 0.9254902f, 0.7333333f);
        ld.ReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Custom;
        lightList.Add(ld);

        ld = new LightData();
        ld.position = new Vector3(0, 0, 0);
        ld.rotation = new Vector3(30f, 190f, -84.137f);
        ld.color = new Color(1, 0.95686275f, 0.8392157f, 1);
        ld.intensity = 1.5f;
        ld.bounceIntensity = 0.9f;
        ld.shadowStrength = 1f;
        ld.shadowBias = 0.05f;
        ld.shadowNormalBias = 0.4f;
        ld.shadowNearPlane = 0.2f;
        ld.ambientColor = new Color(0.4196078f, 0.2745098f, 0.1647059f);
        ld.ReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Skybox;
        lightList.Add(ld);

        ld = new LightData();
        ld.position = new Vector3(0, 0, 0);
        ld.rotation = new Vector3(41.6f, 57.493f, -84.137f);
        ld.color = new Color(1, 0.95686275f, 0.8392157f, 1);
        ld.intensity = 1.2f;
        ld.bounceIntensity = 0.9f;
        ld.shadowStrength = 1f;
        ld.shadowBias = 0.05f;
        ld.shadowNormalBias = 0.4f;
        ld.shadowNearPlane = 0.2f;
        ld.ambientColor = new Color(0.8f, 0.6117f, 0.4705f);
        ld.ReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Skybox;
        lightList.Add(ld);

        ld = new LightData();
        ld.position = new Vector3(0, 0, 0);
        ld.rotation = new Vector3(41.6f, 57.493f, -84.137f);
        ld.color = new Color(1, 0.98039216f, 0.8745098f, 1);
        ld.intensity = 1.0f;
        ld.bounceIntensity = 0.9f;
        ld.shadowStrength = 1f;
        ld.shadowBias = 0.05f;
        ld.shadowNormalBias = 0.4f;
        ld.shadowNearPlane = 0.2f;
        ld.ambientColor = new Color(0.345098f, 0.454902f, 0.5647059f);
        ld.ReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Skybox;
        lightList.Add(ld);

        ld = new LightData();
        ld.position = new Vector3(0, 0, 0);
        ld.rotation = new Vector3(41.6f, 57.493f, -84.137f);
        ld.color = new Color(1, 0.9372549f, 0.8392157f, 1);
        ld.intensity = 1.2f;
        ld.bounceIntensity = 0.9f;
        ld.shadowStrength = 1f;
        ld.shadowBias = 0.05f;
        ld.shadowNormalBias = 0.4f;
        ld.shadowNearPlane = 0.2f;
        ld.ambientColor = new Color(0.427451f, 0.2470588f, 0.1137255f);
        ld.ReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Skybox;
        lightList.Add(ld);

    }
    #region gameManager  touch event
    private void InputControllerOnFingerDown(Vector3 pos)
    {
    }

    /// <summary>
    /// Tap placement. A touch over any UI element is ignored; otherwise it must hit the ground
    /// inside the map bounds with a unit selected.
    /// </summary>
    private void touchGamepad(Vector3 pos)
    {
        Vector3 mpos = Vector3.zero;
        if (IsPointerOverUIObject(pos))
        {
            return;
        }
        if (ScreenToWorld(pos, ref mpos) && IsGamemapCoord(mpos) && CurrentUnit != 0) { 
            // Units placed by touch always get level 0.
            int level = 0;
            
            // Level and PVP reject world x > 0 and Upload rejects x < 0, so placement is held to
            // one half of the board per mode; x exactly 0 passes in all three modes.
            if ((gameModel == GameModel.Level && mpos.x > 0)
                || (gameModel == GameModel.Upload && mpos.x < 0)
                || (gameModel == GameModel.PVP && mpos.x > 0))
            {
                return;
            }
            // Taps go through the toggle path, so tapping a cell already holding the same unit
            // removes it.
            AddOrDestroyUnit(mpos, CurrentUnit, level);
        }
    }

    /// <summary>
    /// Drag placement: same filters as a tap, but it can only add units, never remove them.
    /// </summary>
    private void dragGamepad(Vector3 pos)
    {
        Vector3 mpos = Vector3.zero;
        if (IsPointerOverUIObject(pos))
        {
            return;
        }
        if (ScreenToWorld(pos, ref mpos) && IsGamemapCoord(mpos) && CurrentUnit != 0)
        {
            int level = 0;
            // Grid cell of the touch, used for a quick occupancy check before AddUnit checks the
            // whole footprint.
            Vector2 grids = this.WorldToMap(mpos);

            if ((gameModel == GameModel.Level && mpos.x > 0)
                || (gameModel == GameModel.Upload && mpos.x < 0)
                || (gameModel == GameModel.PVP && mpos.x > 0))
            {
                return;
            }

            if (!MapUnits.ContainsKey(grids))
            {
                AddUnit(mpos, CurrentUnit, level);
            }
        }
    }

    /// <summary>
    /// Casts against every raycaster of the current EventSystem; any single result counts as a UI
    /// hit. EventSystem.current must exist.
    /// </summary>
    public bool IsPointerOverUIObject(Vector2 screenPosition)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(screenPosition.x, screenPosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    private void InputControllerOnFingerUp()
    {

    }

    private void InputControllerOnInputClick(Vector3 pos, bool isDoubleClick)
    {
        // Clicks place units only during Plot; in other states they are dropped.
        if (gameState != GameState.Plot)
            return;
        touchGamepad(pos);
    }

    private void InputControllerOnDragStart(Vector3 dragPosStart)
    {
        
        // The anchor is stored before the state check, so a drag that starts during Fight already
        // has a reference point.
        dragLastPosition = dragPosStart;
        if (gameState != GameState.Plot)
            return;
        dragGamepad(dragPosStart);
    }

    private Vector3 dragLastPosition;
    /// <summary>
    /// Horizontal plane through the origin with its normal pointing up (y = 0).
    /// </summary>
    private Plane refPlane = new Plane(new Vector3(0, 1, 0), 0);
    /// <summary>
    /// Plane.Raycast returns false when the ray is parallel to the plane or points away from it; in
    /// that case the method logs and returns Vector3.zero.
    /// </summary>
    public Vector3 GetIntersectionPoint(Ray ray)
    {
        float distanceToIntersection;
        bool isSignedDistanceComputed = refPlane.Raycast(ray, out distanceToIntersection);
        if (!isSignedDistanceComputed)
        {
            Debug.Log("Failed to compute intersection between camera ray and reference plane. Make sure the camera Axes are set up correctly.");
            return Vector3.zero;
        }

        // Example: origin (2, 10, 3) with direction (0, -1, 0) gives distance 10 and the point (2,
        // 0, 3).
        return ray.origin + ray.direction * distanceToIntersection;
    }
    /// <summary>
    /// Uses only x and y of the two positions and clamps the result to length 1. For example, a
    /// difference of (3, 4) becomes (0.6, 0.8), while (0.3, 0.4) is returned unchanged.
    /// </summary>
    private Vector2 GetDragVector(Vector3 dragPosStart, Vector3 dragPosCurrent)
    {
        var dragVector = new Vector2(dragPosCurrent.x - dragPosStart.x, dragPosCurrent.y - dragPosStart.y);
        if (dragVector.sqrMagnitude > 1.0f)
        {
            dragVector.Normalize();
        }

        return dragVector;
    }

    /// <summary>
    /// Written only by the Fight-state drag handlers. Its length is at most 1.5, and it returns to
    /// zero when a drag stops.
    /// </summary>
    public Vector2 RotationVector = Vector2.zero;

    /// <summary>
    /// In Plot, each drag step tries a placement. In Fight, the drag acts like a virtual stick
    /// measured from an anchor point.
    /// </summary>
    private void InputControllerOnDragUpdate(Vector3 dragPosStart, Vector3 dragPosCurrent, Vector3 correctionOffset)
    {
        switch (gameState)
        {
            case GameState.Plot:
            {
                dragGamepad(dragPosCurrent);
                break;
            }
            case GameState.Fight:
            {

                Vector2 direction = GetDragVector(dragLastPosition, dragPosCurrent + correctionOffset);
                // The anchor moves only while RotationVector is still zero, normally on the first
                // update after a stop, so later updates measure from that fixed point. Example:
                // 100 px to the right of the anchor gives (1, 0) * 1.5 = (1.5, 0).
                if (RotationVector == Vector2.zero)
                {
                    dragLastPosition = dragPosCurrent + correctionOffset;
                }
                RotationVector = direction * 1.5f;
                break;
            }
        }
    }

    /// <summary>
    /// In Plot, one last placement is tried at the release point. In Fight, the rotation is cleared
    /// so the next drag re-anchors.
    /// </summary>
    private void InputControllerOnDragStop(Vector3 dragStopPos, Vector3 dragFinalMomentum)
    {

        switch (gameState)
        {
            case GameState.Plot:
            {
                dragGamepad(dragStopPos);
                break;
            }
            case GameState.Fight:
            {
                RotationVector = Vector2.zero;
                break;
            }

        }
    }

    #endregion gameManager  touch event

    /// <summary>
    /// Reads the "units" JSON resource, an object keyed by unit id strings. Each key must parse as
    /// an integer, or Int32.Parse throws. The map is cleared first so a second call does not Add
    /// duplicate ids.
    /// </summary>
    public void LoadUnitInfo()
    {
        UnitInfoMap.Clear();
        TextAsset textAsset = Resources.Load("units") as TextAsset;
        JSONNode parse = JSON.Parse(textAsset.text);
        foreach (var key in parse.Keys)
        {
            var info = new UnitInfo();
            info.id = Int32.Parse(key);
            info.Name = parse[key]["Name"];
            info.ModelSizeY = parse[key]["ModelSizeX"].AsInt;
            info.ModelSizeX = parse[key]["ModelSizeY"].AsInt;
            info.Price = parse[key]["Price"].AsInt;
            info.AttackRange = parse[key]["AttackRange"].AsFloat;
            info.DamageRange = parse[key]["DamageRange"].AsFloat;
            info.ShieldValue = parse[key]["ShieldValue"].AsFloat;
            info.MaxRangeAttacker = parse[key]["MaxRangeAttacker"].AsInt;
            info.Life = parse[key]["Life"].AsInt;
            info.Dodge = parse[key]["Dodge"].AsFloat;
            info.Crit = parse[key]["Crit"].AsFloat;
            info.CritTimes = parse[key]["CritTimes"].AsFloat;
            info.AttackForceMin = parse[key]["AttackForceMin"].AsFloat;
            info.AttackForceMax = parse[key]["AttackForceMax"].AsFloat;
            info.AttackInterval = parse[key]["AttackInterval"].AsFloat;
            info.Speed = parse[key]["Speed"].AsFloat;
            UnitInfoMap.Add(info.id, info);
        }
    }

    /// <summary>
    /// Returns false while UIManager's isBlackTrans flag is set.
    /// </summary>
    public bool CanOperate()
    {
        if (UIManager.Instance.isBlackTrans)
            return false;
        return true;
    }


    public float GetVolume()
    {
        return _audioSource.volume;
    }

    public void SetVolume(float f)
    {
        _audioSource.volume = f;
    }

    void Update()
    {
    }

    //坐标转换
    //地图到世界的转换 单个方块是0.5*0.5 单位 坐标是以网格为单位的
    public Vector3 MapToWorld(int x, int y, int unitID)
    {
        // Converts a grid cell to a world position using 0.5-unit cells. Unit id 0 returns the
        // origin whatever x and y are, because the size lookup needs a real unit.
        if(unitID == 0)
        {
            return new Vector3(0, 0, 0);
        }
        // Example with a 1x1 unit at x = 10, y = 4: worldX = 5 - (29.5 - 0.25) = -24.25 and worldZ
        // = 16 - 2 - 0.25 = 13.75.
        float worldX = x * 0.5f;
        float worldZ = y * 0.5f;
        int modelSizeX = UnitySingleton<GameManager>.Instance.UnitInfoMap[unitID].ModelSizeX;
        int modelSizeZ = UnitySingleton<GameManager>.Instance.UnitInfoMap[unitID].ModelSizeY;

        // Odd footprint sizes shift by half a cell (0.25), +0.25 in x and -0.25 in z, so the model
        // centre lands mid-cell; even sizes sit on a cell border.
        worldX = worldX - (29.5f - ((modelSizeX % 2 == 0) ? 0 : 1) * 0.25f);
        worldZ = 16.0f - worldZ - ((modelSizeZ % 2 == 0) ? 0 : 1) * 0.25f;

        return new Vector3(worldX, 0.0f, worldZ);
    }

    /// <summary>
    /// Inclusive board bounds: 59 by 32 world units, which WorldToMap maps to columns 0..118 and
    /// rows 0..64.
    /// </summary>
    public bool IsGamemapCoord(Vector3 pos)
    {
        return (pos.x >= -29.5f && pos.x <= 29.5f && pos.z >= -16.0f && pos.z <= 16.0f);
    }

    /// <summary>
    /// Inverse of MapToWorld. Example: (-24.25, 13.75) gives fX = 10.5 and fY = 4.5, truncated to
    /// cell (10, 4). Inside the board both values are non-negative, so truncation behaves like
    /// floor.
    /// </summary>
    public Vector2 WorldToMap(Vector3 wpos)
    {
        float fX = wpos.x + 29.5f;
        float fY = 16.0f - wpos.z;
        fX *= 2;
        fY *= 2;
        Vector2 pos;
        pos.x = (int)fX;
        pos.y = (int)fY;
        return pos;
    }
    
    /// <summary>
    /// Returns false, leaving mpos unchanged, when no Ground object exists or the ray misses its
    /// collider. A hit is flattened to y = 0.
    /// </summary>
    public bool ScreenToWorld(Vector2 spos, ref Vector3 mpos)
    {
        if (mapObject == null)
            FindMap();

        if (mapObject == null)
            return false;  //未找到对象

        BoxCollider boxCollider = mapObject.GetComponent<BoxCollider>();
        Ray ray = Camera.main.ScreenPointToRay(spos);
        RaycastHit hit = new RaycastHit();
        if (boxCollider.Raycast(ray, out hit, Mathf.Infinity))
        {
            Vector3 pos = hit.point;
            pos.y = 0.0f;
            mpos = pos;
            return true;
        }
        return false;
    }

    public void FindMap()
    {
        mapObject = GameObject.FindGameObjectWithTag("Ground");
    }


    //地图上添加物体
    public void AddOrDestroyUnit(Vector3 mpos, int unitID, int level)
    {
        // Only Plot accepts changes, which also means the loaders that replay saved maps place
        // nothing in other states.
        if (gameState != GameState.Plot) return;
        Vector2 pos = WorldToMap(mpos);
        // The result picks the branch: -1 aborts, 0 spawns a unit keyed at shiftXY, and a value
        // equal to unitID removes the unit stored under shiftXY.
        Vector2 shiftXY;
        //添加单位
        int resultUnitID = TerrainGrid.Active.UpdateGridMesh(pos, unitID, out shiftXY);

        if (resultUnitID == -1)
        {
            return;
        }

        if (resultUnitID == 0)
        {
            // Side check by grid column: columns below 60 are tested against the red flag and
            // columns above 58 against the blue flag, so column 59 is tested against both.
            if ((!isAllowRedPutUnit && pos.x < 60) ||
                (!isAllowBluePutUnit && pos.x > 58))
            {
                // 不允许放置: 释放刚占用的格子, 否则格子被占却没有单位
                TerrainGrid.Active.UpdateGridMesh(pos, unitID, out shiftXY);
                return;
            }
            
            // Team 0 for columns below 60, otherwise team 1.
            BattleManager.Active.AddUnits(unitID, (pos.x < 60) ? 0 : 1, shiftXY, level);
        }
        
        if (resultUnitID == unitID)
        {
            // MapUnits must already hold an entry at shiftXY for this removal.
            MapUnits[shiftXY].DestroyUnit();
            MapUnits.Remove(shiftXY);
        }
    }

    public void AddUnit(Vector3 mpos, int unitID, int level)
    {
        if (gameState != GameState.Plot) return;
        //加载单位
        Vector2 pos = WorldToMap(mpos);
        // Unlike AddOrDestroyUnit, this rejects any footprint that overlaps used cells, so a drag
        // across existing units never toggles them off.
        Vector2 shiftXY;
        //首先 检查是否有空间放建筑
        if (TerrainGrid.Active.IsCellsUsed(pos, unitID, out shiftXY))
        {
            return;
        }
        //添加单位
        int resultUnitID = TerrainGrid.Active.UpdateGridMesh(pos, unitID, out shiftXY);

        if (resultUnitID == -1)
        {
            return;
        }

        if (resultUnitID == 0)
        {
            if ((!isAllowRedPutUnit && pos.x < 60) ||
                (!isAllowBluePutUnit && pos.x > 58))
            {
                // 不允许放置: 释放刚占用的格子, 否则格子被占却没有单位
                TerrainGrid.Active.UpdateGridMesh(pos, unitID, out shiftXY);
                return;
            }
            BattleManager.Active.AddUnits(unitID, (pos.x < 60) ? 0 : 1, shiftXY, level);
        }
    }



    /// <summary>
    /// Removes the placed units of one side: id 0 clears columns below 60 and id 1 clears columns
    /// above 58. Any other id clears nothing, and nothing is cleared during Fight.
    /// </summary>
    public void ClearMapUnits(int id) {
        if (gameState == GameState.Fight)
            return;
        // Keys are copied first because entries are removed inside the loop, and a Dictionary
        // cannot be changed while its keys are enumerated.
        List<Vector2> goList = new List<Vector2>(MapUnits.Keys);

        for (int i = 0; i < goList.Count; i++)
        {
            if (id == 0)
            {
                if (goList[i].x >= 60)
                    continue;
            }
            else if (id == 1)
            {
                if (goList[i].x <= 58)
                    continue;
            }
            else
            {
                continue;
            }
            // Unity's object truth test skips DestroyUnit for a unit already destroyed, but its
            // key is still removed.
            if(MapUnits[goList[i]])
                MapUnits[goList[i]].DestroyUnit();
            MapUnits.Remove(goList[i]);
        }
    }
    
    
    /// <summary>
    /// Unknown indices are ignored. Otherwise the local fight and win counters are zeroed and the
    /// server is told to clear the map.
    /// </summary>
    public void ClearOnlineMap(int index)
    {
        if (!OnlineMaps.ContainsKey(index))
        {
            return;
        }
        OnlineMaps[index].fight = 0;
        OnlineMaps[index].win = 0;
        NetworkManager.Instance.ClearMap(index);
    }
    
    
    public void LoadOnlineMap()
    {
        // Both sides' cells and units are cleared before any content check, so an empty map still
        // leaves an empty board.
        for (int i = 0; i < 2; i++)
        {
            TerrainGrid.Active.ClearCellsUsed(i);
            ClearMapUnits(i);
        }

        string content = OnlineMap.content;
        if (string.IsNullOrEmpty(content))
            return;

        MapUnits.Clear();
        MapJson json = JsonUtility.FromJson<MapJson>(content);
        MapID = json.mapID;
        // Each saved entry is replayed through the normal placement path, so cell reservation and
        // spawning work just as they do for a tap.
        for (int i = 0; i < json.map.Count; i++)
        {
            int unitID = json.map[i].id;
            int level = json.map[i].level;
            Vector3 mpos = MapToWorld(json.map[i].x, json.map[i].y, unitID);
            AddOrDestroyUnit(mpos, unitID, level);
        }
    }

    public void SaveOnlineMap(int money, int soldierCount)
    {
        MapJson json = new MapJson();
        json.mapID = MapID;
        json.moneyLimit = MoneyLimit;
        json.soliderCountLimit = SoliderCountLimit;
        // With no units, nothing is stored or uploaded, and OnlineMap keeps its previous content.
        if (MapUnits.Count == 0)
            return;
        // The grid key becomes x and y, and the unit's id and level are stored with it, matching
        // what the loaders replay.
        foreach (Vector2 key in MapUnits.Keys) {
            Maps maps = new Maps();
            maps.x = (int)key.x;
            maps.y = (int)key.y;
            maps.id = (int)MapUnits[key].unitID;
            maps.level = MapUnits[key].level;
            json.map.Add(maps);
        }
        string content = JsonUtility.ToJson(json);
        OnlineMap.content = content;
        OnlineMap.money = money;
        OnlineMap.soldierCount = soldierCount;
        OnlineMaps[0] = OnlineMap; // 玩家的防守地图, ClearOnlineMap(0) 清除它
        NetworkManager.Instance.UploadMap(content,money,soldierCount);
    }

    /// <summary>
    /// Writes under Application.dataPath/Resources: Upload mode with a player map id set goes to
    /// OnlinePlayerMap{id}.json, and every other case to Level JSON/Level{Level}.json. Star
    /// thresholds and limits are saved with the units.
    /// </summary>
    public void SaveMapJson() {
        MapJson json = new MapJson();
        json.mapID = MapID;
        json.moneyLimit = MoneyLimit;
        json.soliderCountLimit = SoliderCountLimit;
        json.oneStar = OneStarCondintion;
        json.twoStar = TwoStarCondintion;
        json.threeStar = ThreeStarCondintion;
        foreach (Vector2 key in MapUnits.Keys) {
            Maps maps = new Maps();
            maps.x = (int)key.x;
            maps.y = (int)key.y;
            maps.id = (int)MapUnits[key].unitID;
            maps.level = MapUnits[key].level;
            json.map.Add(maps);
        }
        string content = JsonUtility.ToJson(json);
        if (gameModel == GameModel.Upload && OnlinePlayerMap != 0) {
            File.WriteAllText(Application.dataPath + "/Resources/OnlinePlayerMap" + OnlinePlayerMap + ".json", content);
        } else {
            File.WriteAllText(Application.dataPath + "/Resources/Level JSON/Level" + Level + ".json", content);
        }
    }

    public void LoadMapJson() {
        // Clears both sides before reading, as the other loaders do.
        for (int i = 0; i < 2; i++) {
            TerrainGrid.Active.ClearCellsUsed(i);
            ClearMapUnits(i);
        }
        
        // PVP replays fightMap content and takes its map id; no limits or star values are read.
        if (gameModel == GameModel.PVP) {
            MapUnits.Clear();
            MapJson json = JsonUtility.FromJson<MapJson>(fightMap.content);
            MapID = json.mapID;
            for (int i = 0; i < json.map.Count; i++)
            {
                int unitID = json.map[i].id;
                int level = json.map[i].level;
                Vector3 mpos = MapToWorld(json.map[i].x, json.map[i].y, unitID);
                AddOrDestroyUnit(mpos, unitID, level);
            }
            return;
        }

        // The disk path is built from Level in every non-PVP mode, including Upload.
        string path = Application.dataPath + "/Resources/Level JSON/Level" + Level + ".json";

        if (File.Exists(path)) {
            string content = File.ReadAllText(path);
            MapUnits.Clear();
            MapJson json = JsonUtility.FromJson<MapJson>(content);
            // Only Upload mode adopts the file's map id; other modes keep the background chosen by
            // LoadMap.
            MapID = gameModel == GameModel.Upload ? json.mapID : MapID;
            OneStarCondintion = json.oneStar;
            TwoStarCondintion = json.twoStar;
            ThreeStarCondintion = json.threeStar;
            MoneyLimit = json.moneyLimit;
            SoliderCountLimit = json.soliderCountLimit;
            for (int i = 0; i < json.map.Count; i++) {
                int unitID = json.map[i].id;
                int level = json.map[i].level;
                Vector3 mpos = MapToWorld(json.map[i].x, json.map[i].y, unitID);
                AddOrDestroyUnit(mpos, unitID, level);
            }
        }
        else
        {
            // A missing file leaves the board empty and resets MapID to 0.
            MapID = 0;
            print("未找到文件"+path);
        }
    }

    public void LoadLevelMapJson(int lv) {
        for (int i = 0; i < 2; i++) {
            TerrainGrid.Active.ClearCellsUsed(i);
            ClearMapUnits(i);
        }
        // 查找文件，每次读取地图需要读取level number对应的地图文件
        // 地图信息
        TextAsset textAsset = Resources.Load("Level JSON/Level" + lv) as TextAsset;
        MapUnits.Clear();
        MapJson json = JsonUtility.FromJson<MapJson>(textAsset.ToString());
        MoneyLimit = json.moneyLimit;
        SoliderCountLimit = json.soliderCountLimit;
        OneStarCondintion = json.oneStar;
        TwoStarCondintion = json.twoStar;
        ThreeStarCondintion = json.threeStar;
        for (int i = 0; i < json.map.Count; i++)
        {
            int unitID = json.map[i].id;
            int level = json.map[i].level;
            Vector3 mpos = MapToWorld(json.map[i].x, json.map[i].y, unitID);
            AddOrDestroyUnit(mpos, unitID, level);
        }
    }

    /// <summary>
    /// Linear search; the first record with a matching levelID sets stars and returns true. With no
    /// match, stars stays 0.
    /// </summary>
    public bool IsCompletedLevel(int lv, out int stars) {
        stars = 0;
        if (userLevels.Count==0)
            return false;

        for (int i = 0; i < userLevels.Count; i++) {
            if (userLevels[i].levelID == lv) {
                stars = userLevels[i].bestRewardStars;
                return true;
            }
        }
        return false;
    }

    public void SaveUserInfos() {
    }

    public void LoadUserInfos() {
    }



    /// <summary>
    /// Battle can start only in Plot. PVP skips the count check; other modes need at least one unit
    /// in columns below 60 and one in columns above 58.
    /// </summary>
    public bool IsUnitExist()
    {
        if (gameState != GameState.Plot)
        {
            return false;
        }

        if (gameModel == GameModel.PVP)
        {
            return true;
        }
        
        //那边都没有部队则游戏不开始
        if (MapUnits.Count == 0)
            return false;

        List<Vector2> goList = new List<Vector2>(MapUnits.Keys);
        int blue = 0;
        int red = 0;
        for (int i = 0; i < goList.Count; i++)
        {
            if (goList[i].x < 60)
            {
                blue++;
            }
            if (goList[i].x > 58)
            {
                red++;
            }
        }
        if (blue == 0 || red == 0)
        {
            return false;
        }
        return true;
    }


    public void StartGame() {
        // State is reset in order: pinch flag, fight music, Fight state (which stops further
        // placement), battle start, then camera reset.
        IsPinching = false;
        AudioManager.Main.PlayBGM("Fight1", true, true, 0.6f, 0);

        gameState = GameState.Fight;
        BattleManager.Active.StartGame();

        Character ch = Camera.main.GetComponent<Character>();
        ch.ResetCamera2();
    }
    
        /// <summary>
        /// Delegates to the Character component on the main camera.
        /// </summary>
        public void ResetStartCamera()
        {
            Character ch = Camera.main.GetComponent<Character>();
            ch.ResetStartCamera();
        }
    


    //游戏结束了
    public void GameOver() {
        // Repeat calls return early, so results are reported and the ad is shown once per game.
        if (gameState == GameState.Over)
            return;
        gameState = GameState.Over;
        // Level mode shows the result view at once. PVP first shows the refresh view, reports the
        // score, and waits for GameOverEvent before showing the result view.
        if (gameModel == GameModel.Level)
        {
            viewManager.ShowViewNow("GameOverView");
        }//显示GameOverView界面
        else if (gameModel == GameModel.PVP) {
            viewManager.ShowRefreshView(true);
            if (victorTeam == 0)
            {
                NetworkManager.Instance.OnlineWin(GameOverRemain());

                EventManager.StartListening(EventManager.GameOverEvent, onGameOver);
            }
            else
            {
                NetworkManager.Instance.OnlineLose(GameOverRemain());

                EventManager.StartListening(EventManager.GameOverEvent, onGameOver);
            }
        }
        // The ad runs in every mode, and the movement axes are zeroed so no input carries over.
        AdManager.Instance.ShowAd();
        m_HorizontalVirtualAxis.Update(0f);
        m_VerticalVirtualAxis.Update(0f);
    }

    /// <summary>
    /// Score from the share of the victor team's remaining attackers compared with its placed
    /// units. Example: 10 units placed for team 0 and 3 left gives 30; 5 left gives 50, which is
    /// capped to 35.
    /// </summary>
    private int GameOverRemain() {
        float remain = 0f;

        // Units are counted per side from MapUnits, using the same overlapping column tests as
        // elsewhere.
        List<Vector2> goList = new List<Vector2>(MapUnits.Keys);
        int[] counts = new int[2];
        for (int i = 0; i < goList.Count; i++)
        {
            if (goList[i].x < 60)
            {
                counts[0]++;
            }
            if (goList[i].x > 58)
            {
                counts[1]++;
            }
        }

        remain = (float)BattleManager.Active.GetTeam(victorTeam).attackers.Count / counts[victorTeam] * 100;

        if(victorTeam == 0)
        {
            // Team 0 scores are capped at 35 and team 1 scores at 30.
            if (remain > 35)
            {
                remain = 35;
            }
        }else if(remain > 30)
        {
            remain = 30;
        }

        return (int)remain;
    }

    /// <summary>
    /// The listener removes itself, so the view appears once per GameOverEvent. New players then
    /// get the next guide step.
    /// </summary>
    private void onGameOver() {
        viewManager.ShowRefreshView(false);
        EventManager.StopListening(EventManager.GameOverEvent, onGameOver);
        viewManager.ShowViewNow("GameOverView");
        if (GameManager.Instance.isNewPlayer)
        {
            GuideManager.Instance.Init("Battle2Progress3");
        }
    }

    //开始游戏
    public void StartPlot() {
        // Going back to Plot clears the selected unit, re-allows both sides and rebuilds units
        // from MapUnits, so a finished battle's board returns to its placed layout. Camera and
        // axes are reset too.
        gameState = GameState.Plot;
        GameManager.Instance.CurrentUnit = 0;
        AudioManager.Main.PlayBGM("Plot1-1", true, true, 0.6f, 0);

        isAllowRedPutUnit = true;
        isAllowBluePutUnit = true;
        ResetGameSceneUnits();
        Character ch = Camera.main.GetComponent<Character>();
        ch.ResetCamera();
        m_yawVirtualAxis.Update(0f);
        m_pitchVirtualAxis.Update(0f);
        m_HorizontalVirtualAxis.Update(0f);
        m_VerticalVirtualAxis.Update(0f);
        IsPinching = false;
    }

    public void ResetGameSceneUnits() {
        if (MapUnits.Count == 0)
            return;

        // A snapshot is taken because ClearMapUnits destroys and removes the live entries that the
        // rebuild still needs.
        Dictionary<Vector2, GameUnit> dic = new Dictionary<Vector2, GameUnit>(MapUnits);

        for (int i = 0; i < 2; i++) {
            TerrainGrid.Active.ClearCellsUsed(i);
            ClearMapUnits(i);
        }
        MapUnits.Clear();

        foreach (Vector2 key in dic.Keys) {
            // Each unit is replayed at its stored cell with its id and level, producing fresh
            // units.
            AddOrDestroyUnit(MapToWorld((int)key.x, (int)key.y, (int)dic[key].unitID), (int)dic[key].unitID, dic[key].level);
        }
    }
    
    
    public List<TopUser> Toplist = new List<TopUser>();



    public List<TopUser> likeToplist = new List<TopUser>();
    public List<TopUser> winToplist = new List<TopUser>();
    
    public void ShowRefresh(Boolean show) {
    }
    
    /// <summary>
    /// Countdown kept in PlayerPrefs: with no key stored the first call goes 3 → 2, then 2 → 1, and
    /// the third call reaches 0 and shows the rate view. After that the value keeps falling and the
    /// view shows on every call, until RateApp sets isRateUsState.
    /// </summary>
    public void ShowRateUs()
    {
        int rateUs = 0;
        if (!PlayerPrefs.HasKey("isRateUsState"))
        { 
            if (!PlayerPrefs.HasKey("rateUs"))
            {
                rateUs = 3;
            }
            else
            {
                rateUs = PlayerPrefs.GetInt("rateUs");
            }
            rateUs = rateUs - 1;
            if (rateUs <= 0) {
                viewManager.ShowRateView();

            }
            PlayerPrefs.SetInt("rateUs", rateUs);
        }
    }

    //预算金钱数据
    public void BudgetUnitsMoney(int MoneyCount, int SoliderCount, int MoneyLimit, int SoliderCountLimit, int GridID) {
        // Outside Plot, or with no unit selected, the given side is simply re-allowed. GridID 0 is
        // the red side and any other value the blue side.
        if (UnitySingleton<GameManager>.Instance.gameState != GameState.Plot || CurrentUnit == 0)
        {
            if (GridID == 0)
            {
                isAllowRedPutUnit = true;
            }
            else {
                isAllowBluePutUnit = true;
            }
            return;
        }//非游戏状态

        // Cost after placing the selected unit. Example: limit 1000, spent 900, price 150 gives
        // 1050, which is over the limit, so that side is blocked.
        int money = MoneyCount + UnitySingleton<GameManager>.Instance.UnitInfoMap[CurrentUnit].Price;//即将使用的金额
        int solider = SoliderCount + 1;


        // The money test uses the unit's price, but the soldier test adds 1 unit whatever the
        // price.
        if (solider > SoliderCountLimit || money > MoneyLimit) {
            if (GridID == 0)
            {
                isAllowRedPutUnit = false;
            }
            else {
                isAllowBluePutUnit = false;
            }
        }//现在的金钱不够购买这次要买的单位 不允许放置货币单位
        else {
            if (GridID == 0)
            {
                isAllowRedPutUnit = true;
            }
            else {
                isAllowBluePutUnit = true;
            }
        }


        // When counts already exceed a limit, the entry at the end of the MapUnits key enumeration
        // is replayed through the toggle path, which removes it.
        if (SoliderCount > SoliderCountLimit || MoneyCount > MoneyLimit) {
            List<Vector2> goList = new List<Vector2>(MapUnits.Keys);
            AddOrDestroyUnit(MapToWorld((int)goList[goList.Count - 1].x, (int)goList[goList.Count - 1].y, (int)MapUnits[goList[goList.Count - 1]].unitID),
            (int)MapUnits[goList[goList.Count - 1]].unitID, MapUnits[goList[goList.Count - 1]].level);
        }

        // Reaching a limit exactly also blocks further placement on that side, even after the
        // re-allow above.
        if (SoliderCount == SoliderCountLimit || MoneyCount == MoneyLimit)
        {
			if (GridID == 0)
			{
				isAllowRedPutUnit = false;
			}
			else {
				isAllowBluePutUnit = false;
			}
		}
    }

    public void calculatePlayerRankName()
    {
//        青铜 0-150
//        白银 151-480
//        黄金 481-1000
//        铂金 1001-1800
//        钻石 1801-2500
//        宗师 2501-5000
        RankName rn = RankName.Bronze;
        // Thresholds are checked from the top down; negative cup counts keep the default Bronze.
        if (PlayerCups >= 2501) //宗师  2501-5000
        {
            rn = RankName.Challenger;
        }
        else if (PlayerCups >= 1801)//钻石 1801-2500
        {
            rn = RankName.Diamond;
        }
        else if (PlayerCups >= 1001)//铂金 1001-1800
        {
            rn = RankName.Platnum;
        }
        else if (PlayerCups >= 481)//黄金 481-1000
        {
            rn = RankName.Gold;
        }
        else if (PlayerCups >= 151)//白银 151-480
        {
            rn = RankName.Silver;
        }
        else if (PlayerCups >= 0)//青铜 0-150
        {
            rn = RankName.Bronze;
        }
        PlayerRankName = rn;
    }

    /// <summary>
    /// Stars are the ceiling of (cups - rank base) / rank span, clamped to 1..5. Example: Silver
    /// with 300 cups gives 150 / 66 = 2 remainder 18, so 3 stars; Bronze with 0 cups gives 0,
    /// clamped to 1.
    /// </summary>
    public int calculatePlayerRankStar(RankName rn, int cups)
    {
        int star = 1;
        switch (rn){
            case RankName.Bronze:
                star = cups / 30 + (((cups % 30) == 0) ? 0 : 1);
                break;
            case RankName.Silver:
                cups = cups - 150;
                star = cups / 66 + (((cups % 66) == 0) ? 0 : 1);
                break;
            case RankName.Gold:
                cups = cups - 480;
                star = cups / 104 + (((cups % 104) == 0) ? 0 : 1);
                break;
            case RankName.Platnum:
                cups = cups - 1000;
                star = cups / 160 + (((cups % 160) == 0) ? 0 : 1);
                break;
            case RankName.Diamond:
                cups = cups - 1800;
                star = cups / 140 + (((cups % 140) == 0) ? 0 : 1);
                break;
            case RankName.Challenger:
                cups = cups - 2500;
                star = cups / 500 + (((cups % 500) == 0) ? 0 : 1);
                break;

            default:
                break;
        }
        // Cups beyond a rank's range, or a rank/cups mismatch, are held within 1..5 here.
        if (star > 5)
        {
            star = 5;
        }
        if (star < 1)
        {
            star = 1;
        }
        return star;
    }
    

    public void OnUserInit(bool success)
    {
        if (success)
        {
            //初始化成功，触发 UserInfoEvent 事件
            EventManager.TriggerEvent(EventManager.UserInfoEvent);
            // Rank is computed before LoadMap because LoadMap picks the background from
            // PlayerRankName. On failure, none of this runs.
            calculatePlayerRankName();
            PlayerRankStar = calculatePlayerRankStar(PlayerRankName,PlayerCups);
            LoadMap();
            LoadUnitInfo();
        }
    }
    /// <summary>
    /// Opens the app's store page and sets the flag that stops ShowRateUs from counting down.
    /// </summary>
    public static void RateApp()
    {
        String appURL = "market://details?id=com.sybetia.battle";
        
        Application.OpenURL(appURL);
        PlayerPrefs.SetInt("isRateUsState", 1);
    }
    
    /// <summary>
    /// Serialized with JsonUtility, so only these public fields are saved. The list starts non-null
    /// so the save methods can Add to it directly.
    /// </summary>
    [System.Serializable]
    public class MapJson {
        public int mapID;
        public int moneyLimit;
        public int soliderCountLimit;
        public int oneStar;
        public int twoStar;
        public int threeStar;
        public List<Maps> map = new List<Maps>();
    }
    [System.Serializable]
    public class Maps {
        public int x;
        public int y;
        public int id;
        public int level;
    }
    /// <summary>
    /// Registered in Start and zeroed in StartPlot and GameOver.
    /// </summary>
    private UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis m_yawVirtualAxis; // Reference to the joystick in the input manager
    private UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis m_pitchVirtualAxis; // Reference to the joystick in the input manager
    private UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;
    private UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;

    /// <summary>
    /// Cleared in StartGame and StartPlot.
    /// </summary>
    public bool IsPinching = false;

    public int AdCount = 0;
    
    public int AdFree = 0;
    #region 广告和奖励相关
    //关卡宝箱配置 musk  免费为0
    [HideInInspector]
    public int GiftboxDue = 0;
    //宝箱剩余冷却时间
    public float GiftboxTime = 0;    //秒数 ,app外的时间
    //宝箱剩余冷却时间，恢复本地状态时使用
    public int tempGiftboxTime;
    //金币奖励
    public int GiftGold = 0;
    //钻石奖励
    public int GiftDiamond = 0;

    /// <summary>
    /// Looked up or registered under this name in Start.
    /// </summary>
    private string horizontalAxisName = "THorizontal"; // The name given to the horizontal axis for the cross platform input
    private string verticalAxisName = "TVertical";

    /// <summary>
    /// Set to local time in Start.
    /// </summary>
    public System.DateTime date;
    [HideInInspector]
    public bool isLoad = false; //打卡关卡菜单只会创建一次

    public int theNowSelectBoxId; //玩家当前选择的宝箱

    public GameObject[] unitParticlePrefab; //单位特效

    #endregion 广告和奖励相关
}
