/*
 * Healer that targets its own team's attackers rather than enemies: it picks the ally with the
 * lowest Life to MaxLife ratio and, each time its timer runs out, adds a random heal to that
 * ally's Life, capped at MaxLife, then looks for a new target.
 */
using UnityEngine;

public class PriestUnit : GameUnit
{
    private void Awake()
    {
        isHurt = false;
    }

    protected override GameUnit FindTarget()
    {
        // Indexing element 0 requires the attackers list to hold at least one unit.
        var target = BattleManager.Active.GetTeam(team).attackers[0];
        foreach (var ally in BattleManager.Active.GetTeam(team).attackers)
        {
            var targetRatio = target.Life / target.MaxLife;
            var allyRatio = ally.Life / ally.MaxLife;
            // Strict greater-than keeps the earliest of tied allies; for example, ratios 0.5, 0.3,
            // 0.3 select the second ally.
            if (targetRatio > allyRatio)
                target = ally;
        }

        return target;
    }

    protected override void Attack(float dt)
    {
        if (GameManager.Instance.gameState == GameState.Over)
        {
            this.state = UnitState.Idle;
            return;
        }

        if (state != UnitState.Attack) return;

        if (target == null)
        {
            RefindTarget();
            return;
        }

        transform.LookAt(target.transform);

        mAttackTime -= dt;

        if (mAttackTime < 0)
        {
            state = UnitState.Approach;
            // Adding the interval instead of resetting keeps leftover time, so a timer at -0.1
            // with interval 2 becomes 1.9.
            mAttackTime += AttackInterval;
            mAnimator.SetTrigger("OnAttack");
            PlayAttackSound();

            var damage = UnityEngine.Random.Range(AttackForceMin, AttackForceMax);
            if (UnityEngine.Random.value < Crit) damage *= CritTimes;
            target.Life += damage;
            target.ShowHpUpParticle();
            // The clamp comes after the heal and particle, so a crit can overshoot only briefly.
            if (target.Life > target.MaxLife) target.Life = target.MaxLife;

            if (target.IsDead()) // 目标死亡则进行补位
                BattleManager.Active.GetTeam(team).Rebuild();

            RefindTarget();
        }
    }
}
