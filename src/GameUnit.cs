using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗单位的基类. BattleManager.CreateUnit sets team and unitID right after Instantiate; the
/// stats are read in Start from GameManager.UnitInfoMap with the worn equipment applied as
/// BarracksView.ShowUnitAttribute shows it. Subclasses declare their own Awake, so nothing here
/// depends on one.
/// During Fight a unit finds a target through its Team (Idle), walks to it at Speed until it is
/// in range (Approach) and attacks it every AttackInterval seconds (Attack) until it dies (Dead).
/// </summary>
public class GameUnit : MonoBehaviour
{
    #region 单位信息
    [HideInInspector]
    public int team;                    //队伍 0 左边(红) 1 右边(蓝)
    [HideInInspector]
    public UnitType unitID;             //兵种
    [HideInInspector]
    public int level;                   //等级
    [HideInInspector]
    public UnitState state = UnitState.Idle;
    [HideInInspector]
    public GameUnit target;             //当前目标 (敌人，治疗/辅助单位是友军)
    #endregion

    #region 属性 (Start 时从 units.json 和装备计算)
    [HideInInspector]
    public float Life;
    [HideInInspector]
    public float MaxLife;
    [HideInInspector]
    public float ShieldValue;           //防御，每次伤害减去该值
    [HideInInspector]
    public float Speed;                 //移动速度 (每秒)
    [HideInInspector]
    public float AttackForceMin;
    [HideInInspector]
    public float AttackForceMax;
    [HideInInspector]
    public float AttackInterval;        //攻击间隔 (秒)
    [HideInInspector]
    public float AttackRange;           //攻击距离 (两个单位半径之外)
    [HideInInspector]
    public float DamageRange;           //范围伤害半径，0 只伤害目标
    [HideInInspector]
    public float Crit;                  //暴击几率 0-1
    [HideInInspector]
    public float CritTimes;             //暴击伤害倍数
    [HideInInspector]
    public float Dodge;                 //闪避几率 0-1
    [HideInInspector]
    public int MaxRangeAttacker;        //同时以它为目标的远程单位上限
    #endregion

    /// <summary>
    /// False for the units that do no harm (Priest, Priestess, Shaman: they heal, shield or buff
    /// their own side). They can still be hit, but a team whose enemies are all such units has
    /// won (Team.RebuildTargetsKD), and they pick their targets among their allies.
    /// </summary>
    [HideInInspector]
    public bool isHurt = true;
    /// <summary>
    /// 增益/减益时间: a Shaman's buff on an ally and a Witch's curse on an enemy last this long.
    /// </summary>
    [HideInInspector]
    public float buffTime;

    /// <summary>
    /// 攻速减慢 (DryadUnit). Setting it from false to true raises AttackInterval by 1 and starts
    /// AtkSpeedDownTime from 0; after SlowTime seconds Update lowers it again. Setting it to false
    /// restores nothing: the caller undoes the +1 itself, as DryadUnit does when it renews a slow.
    /// </summary>
    public bool isAtkSpeedDown
    {
        get { return mAtkSpeedDown; }
        set
        {
            if (value && !mAtkSpeedDown)
            {
                AttackInterval += 1;
                AtkSpeedDownTime = 0;
            }
            mAtkSpeedDown = value;
        }
    }
    [HideInInspector]
    public float AtkSpeedDownTime;      //已减速的时间

    /// <summary>
    /// 移动减慢 (DryadUnit). Setting it from false to true lowers Speed by 1 and starts
    /// SpeedDownTime from 0; after SlowTime seconds Update gives the 1 back. Setting it to false
    /// restores nothing (the caller does).
    /// </summary>
    public bool isSpeedDown
    {
        get { return mSpeedDown; }
        set
        {
            if (value && !mSpeedDown)
            {
                Speed -= 1;
                SpeedDownTime = 0;
            }
            mSpeedDown = value;
        }
    }
    [HideInInspector]
    public float SpeedDownTime;

    public Vector3 aimOffset;           //被瞄准点 (相对位置)，投射物飞向这里
    public Vector3 arrowOffset;         //投射物发射点 (相对位置)

    protected float mAttackTime;        //距下次攻击的时间
    protected Animator mAnimator;

    /// <summary>
    /// Dryad 减速持续的秒数
    /// </summary>
    public const float SlowTime = 3f;
    private const float BuffRate = 0.2f;        //Shaman: 攻击和移动速度 +20%
    private const float DefenceDownRate = 0.5f; //Witch: 防御减半
    private const float PoisonRate = 0.2f;      //Witch: 每秒中毒伤害 = 最小攻击力 * 0.2
    private const float MinDamage = 1f;         //防御再高，每次命中至少 1 点伤害

    private bool mAtkSpeedDown;
    private bool mSpeedDown;
    private float mBuffTime;                    //Shaman 增益剩余时间
    private float mBuffAttackMin, mBuffAttackMax, mBuffSpeed;
    private float mCurseTime;                   //Witch 减益剩余时间
    private float mCurseShield, mPoison;

    private void Start()
    {
        mAnimator = GetComponent<Animator>();
        InitStats();
    }

    /// <summary>
    /// 读取兵种数据并加上装备加成 (same rules as BarracksView.ShowUnitAttribute). Team 0 wears the
    /// player's equipment, team 1 in a PVP fight the opponent's.
    /// </summary>
    private void InitStats()
    {
        UnitInfo info;
        if (!GameManager.Instance.UnitInfoMap.TryGetValue((int)unitID, out info))
        {
            Debug.Log("No info for unit:" + unitID);
            return;
        }

        float attackForceMin = info.AttackForceMin;
        float attackForceMax = info.AttackForceMax;
        float life = info.Life;
        float defense = info.ShieldValue;
        float moveSpeed = info.Speed;
        float crit = info.Crit;
        float dodge = info.Dodge;

        Dictionary<UnitType, Equipment[]> wearMaps = null;
        if (team == 0)
        {
            wearMaps = PlayerInfo.Instance.UnitsWearMaps;
        }
        else if (GameManager.Instance.gameModel == GameModel.PVP)
        {
            wearMaps = PlayerInfo.Instance.otherUnitsWearMaps;
        }

        if (wearMaps != null && wearMaps.ContainsKey(unitID))
        {
            foreach (Equipment eq in wearMaps[unitID])
            {
                if (eq == null)
                {
                    continue;
                }
                attackForceMin *= (1 + eq.Attack);
                attackForceMax *= (1 + eq.Attack);
                life *= (1 + eq.Health);
                defense += eq.Defense;
                moveSpeed *= (1 + eq.MoveSpeed);
                crit += eq.Crit;
                dodge += eq.Dodge;
            }
        }

        AttackForceMin = attackForceMin;
        AttackForceMax = attackForceMax;
        MaxLife = life;
        Life = life;
        ShieldValue = defense;
        Speed = moveSpeed;
        Crit = crit;
        Dodge = dodge;
        CritTimes = info.CritTimes;
        AttackInterval = info.AttackInterval;
        AttackRange = info.AttackRange;
        DamageRange = info.DamageRange;
        MaxRangeAttacker = info.MaxRangeAttacker;
    }

    /// <summary>
    /// Nothing happens while placing units. In Fight the timed effects run first, then the state:
    /// Idle looks for a target, Approach walks to it, Attack calls Attack. At Over every living
    /// unit stands still.
    /// </summary>
    protected virtual void Update()
    {
        GameState gameState = GameManager.Instance.gameState;
        if (state == UnitState.Dead || gameState == GameState.Plot)
        {
            return;
        }
        if (gameState == GameState.Over)
        {
            state = UnitState.Idle;
            return;
        }

        float dt = Time.deltaTime;
        UpdateEffects(dt);
        switch (state)
        {
            case UnitState.Idle:
                RefindTarget();
                break;
            case UnitState.Approach:
                Approach(dt);
                break;
            case UnitState.Attack:
                Attack(dt);
                break;
        }
    }

    /// <summary>
    /// 减速、增益、减益到时恢复; 中毒扣血.
    /// </summary>
    private void UpdateEffects(float dt)
    {
        if (isAtkSpeedDown)
        {
            AtkSpeedDownTime += dt;
            if (AtkSpeedDownTime >= SlowTime)
            {
                isAtkSpeedDown = false;
                AttackInterval -= 1;
                AtkSpeedDownTime = 0;
            }
        }
        if (isSpeedDown)
        {
            SpeedDownTime += dt;
            if (SpeedDownTime >= SlowTime)
            {
                isSpeedDown = false;
                Speed += 1;
                SpeedDownTime = 0;
            }
        }
        if (mBuffTime > 0)
        {
            mBuffTime -= dt;
            if (mBuffTime <= 0)
            {
                AttackForceMin -= mBuffAttackMin;
                AttackForceMax -= mBuffAttackMax;
                Speed -= mBuffSpeed;
            }
        }
        if (mCurseTime > 0)
        {
            mCurseTime -= dt;
            Life -= mPoison * dt;
            if (mCurseTime <= 0)
            {
                ShieldValue += mCurseShield;
            }
            if (Life <= 0)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// 走向目标 on the ground plane until it is in range, then attack. A slowed unit whose Speed
    /// fell to 0 or below stands still.
    /// </summary>
    private void Approach(float dt)
    {
        if (target == null || target.IsDead())
        {
            RefindTarget();
            if (target == null || target.IsDead())
            {
                return;
            }
        }
        if (IsTargetInRange())
        {
            state = UnitState.Attack;
            return;
        }
        Vector3 dest = target.transform.position;
        dest.y = transform.position.y;
        transform.LookAt(target.transform);
        transform.position = Vector3.MoveTowards(transform.position, dest, Mathf.Max(Speed, 0) * dt);
    }

    /// <summary>
    /// 攻击: every AttackInterval seconds a far attacker launches its projectile (AttackAction),
    /// the others hit the target at once (ApplyDamage, with the splash around it). A lost, dead or
    /// out-of-range target makes the unit look for another.
    /// </summary>
    protected virtual void Attack(float dt)
    {
        if (state != UnitState.Attack) return;
        if (target == null || target.IsDead())
        {
            RefindTarget();
            return;
        }
        if (!IsTargetInRange())
        {
            RefindTarget();
            return;
        }

        transform.LookAt(target.transform);
        mAttackTime -= dt;
        if (mAttackTime < 0)
        {
            mAttackTime += AttackInterval;
            mAnimator.SetTrigger("OnAttack");
            PlayAttackSound();
            if (IsFarAttack())
            {
                AttackAction();
            }
            else
            {
                target.ApplyDamage(this);
            }
            if (target.IsDead()) // 目标死亡则进行补位
            {
                BattleManager.Active.GetTeam(team).Rebuild();
                RefindTarget();
            }
        }
    }

    /// <summary>
    /// 远程攻击的发射 (projectile units override it). Nothing for the others.
    /// </summary>
    protected virtual void AttackAction()
    {
    }

    /// <summary>
    /// 查找目标: the nearest enemy through the Team's KD tree; a range unit skips enemies that
    /// already have more than MaxRangeAttacker range units on them. Null when there is none or
    /// the fight is over.
    /// </summary>
    protected virtual GameUnit FindTarget()
    {
        Team myTeam = BattleManager.Active.GetTeam(team);
        if (IsRangeUnit())
        {
            return myTeam.GetTargetForRange(transform.position);
        }
        return myTeam.GetTarget(transform.position);
    }

    /// <summary>
    /// 远程攻击 (the damage comes with a projectile).
    /// </summary>
    public virtual bool IsFarAttack()
    {
        return false;
    }

    /// <summary>
    /// 远程单位, limited by each target's MaxRangeAttacker.
    /// </summary>
    public virtual bool IsRangeUnit()
    {
        return false;
    }

    /// <summary>
    /// Team.FindTargets hands every unit its nearest enemy at the start of the fight. Units that
    /// choose their own targets (the harmless ones, which pick allies, and range units, which keep
    /// the MaxRangeAttacker limit) look for one themselves instead.
    /// </summary>
    public void SetTarget(GameUnit newTarget)
    {
        if (state == UnitState.Dead) return;
        if (!isHurt || IsRangeUnit())
        {
            RefindTarget();
            return;
        }
        target = newTarget;
        state = (target == null) ? UnitState.Idle : UnitState.Approach;
    }

    /// <summary>
    /// 重新查找目标. Without one the unit waits (Idle); an attacking unit keeps attacking when the
    /// new target is in range, else it walks to it.
    /// </summary>
    public void RefindTarget()
    {
        if (state == UnitState.Dead) return;
        target = FindTarget();
        if (target == null)
        {
            state = UnitState.Idle;
        }
        else if (state != UnitState.Attack || !IsTargetInRange())
        {
            state = UnitState.Approach;
        }
    }

    /// <summary>
    /// The target is in range when the distance on the ground between the two is at most
    /// AttackRange plus both radii.
    /// </summary>
    public bool IsTargetInRange()
    {
        if (target == null || target.IsDead())
        {
            return false;
        }
        Vector3 d = target.transform.position - transform.position;
        d.y = 0;
        return d.magnitude <= AttackRange + GetRadius() + target.GetRadius();
    }

    /// <summary>
    /// 攻击音效 Audios/&lt;UnitType&gt; (AudioManager plays it only while SoundOn).
    /// </summary>
    public void PlayAttackSound()
    {
        if (AudioManager.Main != null)
        {
            AudioManager.Main.PlayNewSound("Audios/" + unitID, 0.6f);
        }
    }

    public bool IsDead()
    {
        return state == UnitState.Dead;
    }

    /// <summary>
    /// 半径: half the larger side of the unit's footprint (cells of 0.5).
    /// </summary>
    public float GetRadius()
    {
        UnitInfo info;
        if (GameManager.Instance.UnitInfoMap.TryGetValue((int)unitID, out info))
        {
            return Mathf.Max(info.ModelSizeX, info.ModelSizeY) * 0.25f;
        }
        return 0.25f;
    }

    /// <summary>
    /// 回血特效 GameManager.unitParticlePrefab[0] on the unit for a second, if there is one.
    /// </summary>
    public void ShowHpUpParticle()
    {
        GameObject[] prefabs = GameManager.Instance.unitParticlePrefab;
        if (IsDead() || prefabs == null || prefabs.Length == 0 || prefabs[0] == null)
        {
            return;
        }
        GameObject particle = Instantiate(prefabs[0], transform.position, transform.rotation, transform);
        Destroy(particle, 1f);
    }

    /// <summary>
    /// 移除单位: out of BattleManager.AllUnits, and the game object destroyed (at the end of the
    /// frame). Its cells on the grid stay claimed; GameManager keeps the board.
    /// </summary>
    public void DestroyUnit()
    {
        if (BattleManager.Active != null)
        {
            BattleManager.Active.AllUnits.Remove(this);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// 受到攻击. From an ally (the Shaman) it is a buff: attack and speed +20% for the attacker's
    /// buffTime. From an enemy: a Dodge roll avoids it; else the damage is a random attack force
    /// of the attacker, times CritTimes on a Crit roll, minus ShieldValue, at least 1. An attacker
    /// with a buffTime (the Witch) also halves the shield and poisons for that time. Enemies
    /// within the attacker's DamageRange of this unit are hit too. Life at 0 or below kills.
    /// </summary>
    public void ApplyDamage(GameUnit attacker)
    {
        if (IsDead() || ReferenceEquals(attacker, null))
        {
            return;
        }
        if (attacker.team == team)
        {
            Buff(attacker.buffTime);
            return;
        }
        TakeHit(attacker);
        if (attacker.DamageRange > 0 && BattleManager.Active != null)
        {
            List<GameUnit> inRange = BattleManager.Active.GetTargetInRange(team, transform.position, attacker.DamageRange);
            foreach (GameUnit unit in inRange)
            {
                if (unit != this)
                {
                    unit.TakeHit(attacker);
                }
            }
        }
    }

    private void TakeHit(GameUnit attacker)
    {
        if (IsDead() || Random.value < Dodge)
        {
            return;
        }
        float damage = Random.Range(attacker.AttackForceMin, attacker.AttackForceMax);
        if (Random.value < attacker.Crit)
        {
            damage *= attacker.CritTimes;
        }
        damage -= ShieldValue;
        if (damage < MinDamage)
        {
            damage = MinDamage;
        }
        if (attacker.buffTime > 0)
        {
            Curse(attacker.buffTime, attacker.AttackForceMin * PoisonRate);
        }
        Life -= damage;
        if (Life <= 0)
        {
            Die();
        }
    }

    private void Buff(float time)
    {
        if (time <= 0)
        {
            return;
        }
        if (mBuffTime <= 0)
        {
            mBuffAttackMin = AttackForceMin * BuffRate;
            mBuffAttackMax = AttackForceMax * BuffRate;
            mBuffSpeed = Mathf.Max(Speed, 0) * BuffRate;
            AttackForceMin += mBuffAttackMin;
            AttackForceMax += mBuffAttackMax;
            Speed += mBuffSpeed;
        }
        mBuffTime = time;   //再次增益只刷新时间
    }

    private void Curse(float time, float poisonPerSecond)
    {
        if (mCurseTime <= 0)
        {
            mCurseShield = ShieldValue > 0 ? ShieldValue * DefenceDownRate : 0;
            ShieldValue -= mCurseShield;
        }
        mCurseTime = time;
        mPoison = poisonPerSecond;
    }

    /// <summary>
    /// 死亡: out of the fight (the enemy team's targets are rebuilt, which ends the fight when
    /// none that can hurt is left) and destroyed.
    /// </summary>
    private void Die()
    {
        state = UnitState.Dead;
        target = null;
        BattleManager.Active.RemoveUnit(this);
        DestroyUnit();
    }

    /// <summary>
    /// 以它为目标的敌方远程单位数
    /// </summary>
    public int GetRangeAttackCount()
    {
        int count = 0;
        foreach (GameUnit unit in BattleManager.Active.AllUnits)
        {
            if (unit.team != team && unit.target == this && unit.IsRangeUnit() && !unit.IsDead())
            {
                count++;
            }
        }
        return count;
    }
}
