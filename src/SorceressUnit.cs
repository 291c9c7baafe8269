/*
 * Ranged caster whose attack waits 0.3 seconds in a coroutine, then spawns a Fireball prefab under
 * GameManager's Weapons object and gives its FireBall component this unit as attacker and the
 * current target.
 */
using System.Collections;
using UnityEngine;

public class SorceressUnit : GameUnit
{
    protected override void AttackAction()
    {
        StartCoroutine(WaitAction());
    }

    public override bool IsFarAttack()
    {
        return true;
    }

    public override bool IsRangeUnit()
    {
        return true;
    }

    private void LaunchArrow(GameUnit target, Vector3 launchPoint, bool isCosmetic)
    {
        // The target is read after the delay and may be null by then, in which case nothing is
        // spawned.
        if (target == null) return;
        var prefabPath = "Prefabs/ammunition/Fireball";
        var prefab = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
        // The x offset is mirrored for teams other than 0 and z is dropped; offset (1,2,5) for
        // team 1 at (10,0,0) gives (9,2,0).
        var arrowStartPoint = new Vector3(team == 0 ? arrowOffset.x : -arrowOffset.x, arrowOffset.y, 0) + launchPoint;
        var weapon = Instantiate(prefab, arrowStartPoint, Quaternion.identity, GameManager.Instance.Weapons.transform);
        var missile = weapon.GetComponent<FireBall>();
        missile.attacker = this;
        missile.target = target;
    }

    public IEnumerator WaitAction()
    {
        yield return new WaitForSeconds(0.3f);
        LaunchArrow(target, transform.position, false); //launch!
    }
}
