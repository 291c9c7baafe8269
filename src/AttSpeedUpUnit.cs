using UnityEngine;


/// <summary>
/// Attack interval shrinks each attack by one percent of the interval held at the first attack,
/// floored at 0.5.
/// </summary>
public class AttSpeedUpUnit: GameUnit {
	private int attackCounts;
	private float oldAttackInterval;

	protected override void Attack(float dt)
    {
        if (state != UnitState.Attack) return;
        if (target == null)
        {
            RefindTarget();
            return;
        }

        if (!IsTargetInRange())
        {
            RefindTarget();
            return;
        }

        this.transform.LookAt(target.transform);
        mAttackTime -= dt;
        if (mAttackTime < 0)
        {
			// The base is captured at the first attack, so steps stay equal: base 2.0 loses 0.02 per
			// attack and reaches the 0.5 floor after 75 attacks.
			if(++attackCounts ==1)
			{
				oldAttackInterval=this.AttackInterval;
			}
			this.AttackInterval-=oldAttackInterval*0.01f;
			if(this.AttackInterval<0.5)
			{
				this.AttackInterval=0.5f;
			}
            // Adding the interval keeps any overshoot below zero, so the average attack rate holds
            // across frames.
            mAttackTime += AttackInterval;

            mAnimator.SetTrigger("OnAttack");

            PlayAttackSound();
			if(!IsFarAttack())
			{
				target.ApplyDamage(this);
			}
            if (target.IsDead())
            {
                BattleManager.Active.GetTeam(team).Rebuild();
                RefindTarget();
            }
        }
    }
}
