/*
 * Ranged unit whose attack starts a coroutine that, half a second later, loads a projectile prefab
 * from Resources, spawns it under GameManager's Weapons object at the unit's position plus
 * arrowOffset, and gives its FireBall component this unit as attacker and the current target.
 */
using System.Collections;
using UnityEngine;

public class NinjaUnit : GameUnit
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

    private void LaunchBullet(GameUnit target, Vector3 launchPoint, bool isCosmetic)
    {
        var prefabPath = "Prefabs/ammunition/MatrixPars";
        var prefab = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
        var arrowStartPoint = launchPoint + arrowOffset;
        var weapon = Instantiate(prefab, arrowStartPoint, Quaternion.identity, GameManager.Instance.Weapons.transform);
        var missile = weapon.GetComponent<FireBall>();
        missile.attacker = this;
        missile.target = target;
    }


    /// <summary>
    /// The target field is read after the delay, so the projectile goes to whatever target is set
    /// at that moment.
    /// </summary>
    public IEnumerator WaitAction()
    {
        yield return new WaitForSeconds(0.5f);
        LaunchBullet(target, transform.position, false); //launch!
    }
}
