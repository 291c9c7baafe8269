/*
 * Splits the battle's units into this team's living attackers and the living units of other teams,
 * and answers nearest-target queries through a KD tree built over target positions. StartGame
 * takes the unit list from BattleManager.Active, fills both lists, builds the tree, and if it was
 * built, gives each attacker its nearest target. During Fight, Update repeats the rebuild every
 * 0.6 seconds. Building the tree is also where a battle ends: if no target has isHurt set, this
 * team's id becomes the victor and GameOver is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class Team : MonoBehaviour
{
    /// <summary>
    /// Units whose team equals this value become attackers, and all other living units become
    /// targets.
    /// </summary>
    public int teamid;
    public List<GameUnit> attackers = new List<GameUnit>();
    public List<GameUnit> targets = new List<GameUnit>();
    /// <summary>
    /// Assigned in StartGame as a reference to BattleManager's list, so StartGame must run before
    /// Rebuild, ResetAttackers or ResetTargets.
    /// </summary>
    [HideInInspector]
    public List<GameUnit> allUnits;

    public bool isRunning;
    /// <summary>
    /// Stays null when no target has isHurt set; GetTargetK checks for this.
    /// </summary>
    [HideInInspector]
    public KDTree targetsKD;
    void Start()
    {
 
    }

    /// <summary>
    /// Accumulates only during Fight, and only Rebuild resets it.
    /// </summary>
    private float buildTime=0;

    /// <summary>
    /// 多少秒重新构建kd树
    /// </summary>
    private float buildLimitTime = 0.6f;


    // Update is called once per frame
    void Update()
    {
        if(UnitySingleton<GameManager>.Instance.gameState == GameState.Fight)
        {
            buildTime += Time.deltaTime;
            // The rebuild runs on the first frame the total passes 0.6 s. Rebuild then sets the
            // total to zero, so the leftover time is dropped.
            if(buildTime>buildLimitTime)
            {
                Rebuild();
            }
        }
    }
    public void StartGame()
    {
        allUnits = BattleManager.Active.AllUnits;
        ResetAttackers();
        ResetTargets();
        RebuildTargetsKD();
        // 开战: 每个单位取最近的目标 (targetsKD 为空时 RebuildTargetsKD 已结束战斗)
        if (targetsKD != null)
            FindTargets();
    }
    
    /// <summary>
    /// 重新构建一遍数据结构kd树
    /// </summary>
    public void Rebuild()
    {
        ResetAttackers();
        ResetTargets();
        RebuildTargetsKD();
        buildTime = 0;
    }
    #region "Target Methods"
    public void RebuildTargetsKD()
    {
        // Cleared first, so a build that ends the game leaves null instead of a tree for an
        // outdated list.
        targetsKD = null;
        int hurtCount = 0;
        foreach(var u in targets)
        {
            if(u.isHurt)
            {
                hurtCount++;
            }
        }
        // The tree is built only if at least one target has isHurt set; otherwise this team is
        // declared the winner.
        if (hurtCount>0)
        {
            // Points share their indices with targets, so an index from the tree can be used
            // directly in targets.
            Vector3[] m_points = new Vector3[targets.Count];
            for (int i = 0; i < targets.Count; i++)
            {
                m_points[i] = targets[i].transform.position;
            }
            targetsKD = KDTree.MakeFromPoints(m_points);
        }
        else
        {
            UnitySingleton<GameManager>.Instance.victorTeam = teamid;
            // In PVP, if no attacker has isHurt set either, victorTeam is overwritten with 1.
            if (UnitySingleton<GameManager>.Instance.gameModel == GameModel.PVP)
            {
                int attackHurtCount = 0;
                foreach(var at in attackers)
                {
                    if (at.isHurt)
                    {
                        attackHurtCount++;
                    }
                }
                if (attackHurtCount == 0&& hurtCount == 0)
                {
                    UnitySingleton<GameManager>.Instance.victorTeam = 1;
                }
            }
            
            UnitySingleton<GameManager>.Instance.GameOver();
        }
    }

    /// <summary>
    /// 重新检查目标数组
    /// </summary>
    public void ResetTargets()
    {
        // The list is rebuilt from scratch with units of other teams that are not dead.
        targets.Clear();
        for (int i = 0; i < allUnits.Count; i++)
        {
            GameUnit unit = allUnits[i];
			// 索引其他队伍的没有死亡的单位
			if (unit.team != teamid && !unit.IsDead ())
            {
                targets.Add(unit);
            }
        }
    }

    /// <summary>
    /// 添加目标
    /// </summary>
    /// <param name="target"></param>
    public void AddTarget(GameUnit target)
    {
        // Null is ignored. A unit already in the list is added again, because there is no
        // membership check.
        if (target != null)
        {
            targets.Add(target);
            RebuildTargetsKD();
        }
    }

    /// <summary>
    /// 移除目标
    /// </summary>
    /// <param name="tg"></param>
    public void RemoveTarget(GameUnit tg)
    {
        if (tg != null)
        {
            // List.Remove drops only the first occurrence. The tree is rebuilt afterwards so its
            // indices match the list again.
            targets.Remove(tg);
            RebuildTargetsKD();
        }
    }
    #endregion
    #region "Attacker Methods"
    public void ResetAttackers()
    {
        attackers.Clear();
        for (int i = 0; i < allUnits.Count; i++)
        {
            GameUnit unit = allUnits[i];
			// 同队，未死亡的才索引
			if (unit.team == teamid && !unit.IsDead ())
                attackers.Add(unit);
        }
    }
    #endregion

    #region "Calculations"
    /// <summary>
    /// 重要函数，设置索引单位的目标
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="target"></param>
    public void SetTarget(GameUnit unit, GameUnit target)
    {
        unit.SetTarget(target);
    }


    /// <summary>
    /// 核心重要函数
    /// 每创建新的索引，或增加删除索引，或目标受损，都得调用rebuildKD的接口，重新构造KDTree树
    /// 代码逻辑是：参数（声明士兵单位的位置，逐步增加递增序号寻找其他士兵的位置；若和参数一样，且士兵处于战斗状态，则没找到最近的目标）
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public GameUnit GetTarget(Vector3 pos)
    {
        GameUnit unit = null;
        // Once the game is Over, the method returns null before any lookup.
        if (UnitySingleton<GameManager>.Instance.gameState == GameState.Over)
        {
            return null;
        }
        if (targets.Count > 0)
        {
            // The returned index is used directly in targets, which relies on the tree having been
            // built from this same list.
            int i = targetsKD.FindNearest(pos);
            unit = targets[i];
        }

        if (unit == null) 
		{
			return null;
		}
		
		// 如果目标单位处于死亡状态也算没有找到目标
		if (unit.IsDead ())
		{
			return null;
		}
		
        return unit;
    }

    /// <summary>
    /// 查找第K近的单位，第k近得重载，参数变化直接计算
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="k"></param>
    /// <returns></returns>
    public GameUnit GetTargetK(Vector3 pos, int k)
    {
        if (targetsKD == null)
        {
            return null;
        }
        int i = targetsKD.FindNearestK(pos, k);
        // A negative index means there is no k-th nearest point.
        if(i>=0)
        {
            return targets[i];
        }
        return null;
    }

    /// <summary>
    /// 针对远程攻击限制的可索引的单位的数量
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public GameUnit GetTargetForRange(Vector3 pos)
    {
        // k starts at 0 and increases as candidates are rejected.
        int k = 0;
        GameUnit newTarget = GetTargetK(pos, k);
        if (newTarget == null)
        {
            return null;
        }

        // Searches outward while the candidate has more ranged attackers than it allows. For
        // example, if the k=0 unit is full and the k=1 unit is under its limit, the k=1 unit is
        // returned. If the candidates run out, the last one checked is returned even though it is
        // over the limit.
        while (newTarget.GetRangeAttackCount() > newTarget.MaxRangeAttacker)
        {
            k++;
            GameUnit tg = GetTargetK(pos,k);
            if (tg != null)
            {
                newTarget = tg;
            }
            else
            {
                break;
            }
        }
        return newTarget;
    }

    /// <summary>
    /// 多个属性，且末尾促发setTarget
    /// </summary>
    /// <param name="i"></param>
    /// <param name="k"></param>
    public void AssignTargetMaxCheck(int i, int k)
    {
        // i indexes attackers and k indexes targets. Bounds are not checked here; FindTargets
        // checks k before calling.
        SetTarget(attackers[i], targets[k]);
    }

    /// <summary>
    /// 开始战斗的方法，查找的基本过程（进行同队的单位循环内容获得位置，KDTree索引位置查找最近缓存target）
    /// </summary>
    public void FindTargets()
    {
        // An empty target list during Fight sets the state to Over directly, without calling
        // GameOver.
        if (targets.Count == 0 && UnitySingleton<GameManager>.Instance.gameState == GameState.Fight)
        {
            UnitySingleton<GameManager>.Instance.gameState = GameState.Over;
            return;
        }
        if (targets.Count > 0 && targetsKD != null)
        {
            for (int i = 0; i < attackers.Count; i++)
            {
                int k = targetsKD.FindNearest(attackers[i].transform.position);
                // Guards against an index from the tree that falls outside the current targets
                // list.
                if (k >= 0 && k < targets.Count)
                {
                    AssignTargetMaxCheck(i, k);
                }
            }
        }
    }
    #endregion
}
