/*
 * Chooses a random unit from its team's targets list, redrawing while the pick is dead during
 * Fight and returning null when the list is empty.
 */
using UnityEngine;

public class RaiderUnit : GameUnit
{
    protected override GameUnit FindTarget()
    {
        GameUnit target = this.target;
        do
        {
            if (BattleManager.Active.GetTeam(team).targets.Count > 0)
                target = BattleManager.Active.GetTeam(team).targets[
                    UnityEngine.Random.Range(0, BattleManager.Active.GetTeam(team).targets.Count)];
            else return null;
        } while (target.state == UnitState.Dead && GameManager.Instance.gameState == GameState.Fight);

        return target;
    }
}
