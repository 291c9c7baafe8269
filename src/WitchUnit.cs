/*
 * Unit with a 3 second buffTime that, when its attack timer runs out, calls ApplyDamage on its
 * target, switches to Approach, resets the timer, animates and refinds a target; it skips the
 * game-over check the other units make.
 */
using UnityEngine;

public class WitchUnit : GameUnit
{
    // Use this for initialization
    private void Awake()
    {
        buffTime = 3f;
    }

    protected override void Attack(float dt)
    {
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
            // Damage is applied first, so the IsDead check below sees its result.
            target.ApplyDamage(this);
            state = UnitState.Approach;
            mAttackTime += AttackInterval;
            mAnimator.SetTrigger("OnAttack");
            PlayAttackSound();

            if (target.IsDead()) // 目标死亡则进行补位
                BattleManager.Active.GetTeam(team).Rebuild();

            RefindTarget();
        }
    }
}
