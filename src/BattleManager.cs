/*
 * Keeps the registry of every unit in the battle and creates units from prefabs. It places each
 * unit on the GameManager map and answers range queries by team. Units go into AllUnits through
 * AddUnits and leave through RemoveUnit. During a fight, RemoveUnit also drops the unit from the
 * opposing Team's targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    public static BattleManager Active;

    public GameObject myteam;
    public GameObject opteam;

    [HideInInspector]
    public List<GameUnit> AllUnits = new List<GameUnit>();

	// Use this for initialization
	void Awake ()
    {
        // Holds the most recently awakened BattleManager, so other scripts can reach it without a
        // scene search.
        Active = this;
	}

    public Team GetTeam(int team)
    {
        // Team 0 maps to myteam; every other value maps to opteam.
        if (team == 0)
            return myteam.GetComponent<Team>();
        else
            return opteam.GetComponent<Team>();
    }

    public List<GameUnit> GetTargetInRange(int team, Vector3 center, float range)
    {
        List<GameUnit> targetInRange = new List<GameUnit>();

        foreach (GameUnit unit in AllUnits)
        {
            if(unit.team == team)
            {
                // Uses full 3D distance with a strict comparison. A unit at (3,4,0) with center at
                // the origin is at distance 5, so a range of 5 excludes it.
                float distance = (unit.transform.position - center).magnitude;

                if(distance < range)
                {
                    targetInRange.Add(unit);
                }
            }
        }

        return targetInRange;
    }

    public void StartGame()
    {
        myteam.GetComponent<Team>().StartGame();
        opteam.GetComponent<Team>().StartGame();

    }

    public void StopGame()
    {
        
    }

    public GameObject CreateUnit(UnitType ut, int team, int level = 0)
    {
        // The prefab file name must match the UnitType enum name exactly, for example
        // Prefabs/Units/Archer for UnitType.Archer.
        string path = "Prefabs/Units/" + ut.ToString();
        GameObject obj = Resources.Load(path, typeof(GameObject)) as GameObject;

        if (obj == null)
            return null;

        GameObject retObj = Instantiate(obj);

        // These values are set on the new instance only; CreateUnit does not register it in
        // AllUnits, which AddUnits does.
        retObj.GetComponent<GameUnit>().team = team;
        retObj.GetComponent<GameUnit>().unitID = ut;
        retObj.GetComponent<GameUnit>().level = level;

        return retObj;
    }

	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        
    }

    public int GetEnemyTeam(int team)
    {
        // Swaps team 0 and team 1.
        return 1 - team;
    }

    public void RemoveUnit(GameUnit unit)
    {
        // Target lists are only updated during the Fight state, but the unit leaves AllUnits in
        // every state.
        if(UnitySingleton<GameManager>.Instance.gameState == GameState.Fight)
         GetTeam(GetEnemyTeam(unit.team)).RemoveTarget(unit);

        AllUnits.Remove(unit);
    }

    
    public bool AddUnits(int unitID, int team, Vector2 p, int level)
    {
        // An ID of 0 is rejected before any prefab lookup.
        if(unitID == 0)
        {
            return false;
        }


        GameObject retObj = CreateUnit((UnitType)unitID, team, level);
        if (retObj == null)
            return false;

        AllUnits.Add(retObj.GetComponent<GameUnit>());

        // The grid coordinates are cast to int, which truncates toward zero (2.7 becomes 2), while
        // the MapUnits key below keeps the original Vector2.
        retObj.transform.position = UnitySingleton<GameManager>.Instance.MapToWorld((int)p.x, (int)p.y, unitID);

        UnitySingleton<GameManager>.Instance.MapUnits.Add(p, retObj.GetComponent<GameUnit>());


        return true;
    }

    float[] timeloops = new float[7];
    float[] timeall = new float[7];
    float[] performance = new float[7];

    [HideInInspector]
    public string message1 = " ";
    [HideInInspector]
    public string message2 = " ";
}
