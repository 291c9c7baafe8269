/*
 * Runs a unit's timed attack that, on each swing, flags its target's isAtkSpeedDown and
 * isSpeedDown; where a flag is already set, it first takes 1 off the target's AttackInterval or
 * adds 1 to its Speed and zeroes that flag's timer.
 */
using UnityEngine;

public class DryadUnit : GameUnit{
    protected override void Attack(float dt)
    {
        if (state != UnitState.Attack) { return; }
        if (target == null) { RefindTarget(); return; }
        if (!IsTargetInRange()) { RefindTarget(); return; }
        transform.LookAt(target.transform);
        mAttackTime -= dt;
        // Overshoot carries over, so mAttackTime -0.1 with AttackInterval 2 leaves 1.9 until the
        // next swing.
        if (mAttackTime < 0)
        {
            state = UnitState.Approach;
            mAttackTime += AttackInterval;
            mAnimator.SetTrigger("OnAttack");
            PlayAttackSound();

            if (target.isAtkSpeedDown)
            {
                target.isAtkSpeedDown = false;
                target.AttackInterval -= 1;
                target.AtkSpeedDownTime = 0;
            }
            target.isAtkSpeedDown = true;
            if (target.isSpeedDown)
            {
                target.isSpeedDown = false;
                target.Speed += 1;
                target.SpeedDownTime = 0;
            }
            target.isSpeedDown = true;
            if (target.IsDead()) { BattleManager.Active.GetTeam(team).Rebuild(); }
            RefindTarget();
        }
    }
}
