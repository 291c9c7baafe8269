/*
 * Support unit that picks a random ally from its team's attackers and, each time its attack timer
 * runs out, adds a random amount, multiplied on a crit, to that ally's ShieldValue instead of
 * Life, then refinds a target.
 */
using UnityEngine;

public class PriestessUnit : GameUnit
{
    private void Awake()
    {
        isHurt = false;
    }

    protected override GameUnit FindTarget()
    {
        GameUnit target = this.target;
        // Redraws while the pick is dead, but only during Fight; outside Fight a single draw is
        // returned even if dead, and an empty list gives null.
        do
        {
            if (BattleManager.Active.GetTeam(team).attackers.Count > 0)
                target = BattleManager.Active.GetTeam(team).attackers[
                    UnityEngine.Random.Range(0, BattleManager.Active.GetTeam(team).attackers.Count)];
            else return null;
        } while (target.state == UnitState.Dead &&
                 GameManager.Instance.gameState == GameState.Fight);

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
            mAttackTime += AttackInterval;
            mAnimator.SetTrigger("OnAttack");
            PlayAttackSound();

            var damage = UnityEngine.Random.Range(AttackForceMin, AttackForceMax);
            if (UnityEngine.Random.value < Crit) damage *= CritTimes;
            // Unlike the priest, nothing caps the shield, so repeated casts keep adding to it.
            target.ShieldValue += damage;

            if (target.IsDead()) // 目标死亡则进行补位
                BattleManager.Active.GetTeam(team).Rebuild();

            RefindTarget();
        }
    }
}
