/*
 * Support unit with a 3 second buffTime that targets random allies from its own attackers list;
 * when its timer elapses it runs AttackAction and, unless IsFarAttack is true, calls ApplyDamage
 * on that ally with itself as the source, then refinds a target.
 */
using UnityEngine;

public class ShamanUnit : GameUnit
{
    void Awake()
    {
        isHurt = false;
        buffTime = 3f;
    }

    protected override GameUnit FindTarget()
    {
        GameUnit target = this.target;
        do
        {
            if (BattleManager.Active.GetTeam(team).attackers.Count > 0)
                target = BattleManager.Active.GetTeam(team).attackers[
                    UnityEngine.Random.Range(0, BattleManager.Active.GetTeam(team).attackers.Count)];
            else return null;
        } while (target.state == UnitState.Dead && GameManager.Instance.gameState == GameState.Fight);

        return target;
    }


    protected override void Attack(float dt)
    {
        // There is no return here, but setting Idle makes the state check below return anyway.
        if (GameManager.Instance.gameState == GameState.Over)
        {
            this.state = UnitState.Idle;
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
            // State stays Attack instead of switching to Approach, so the shaman keeps acting
            // every interval on the new target.
            mAttackTime += AttackInterval;
            mAnimator.SetTrigger("OnAttack");
            PlayAttackSound();
            AttackAction();

            if (!IsFarAttack())
                target.ApplyDamage(this); // 魔法类英雄发射魔法弹，其他单位直接近身

            if (target.IsDead()) // 目标死亡则进行补位
                BattleManager.Active.GetTeam(team).Rebuild();

            RefindTarget();
        }
    }
}
