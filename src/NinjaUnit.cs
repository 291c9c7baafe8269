using System.Collections;
using UnityEngine;

public class NinjaUnit : GameUnit
{
    /// <summary>
    /// The projectile spawns 0.5 s after the attack fires, through WaitAction.
    /// </summary>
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

    private void LaunchBullet(GameUnit targPars, Vector3 launchPoint1, bool isCosmetic)
    {
        var path = "Prefabs/ammunition/MatrixPars";
        var o = Resources.Load(path, typeof(GameObject)) as GameObject;
        var quaternion = Quaternion.identity;
        var launchPoint = launchPoint1 + arrowOffset;
        var GO = Instantiate(o, launchPoint, quaternion, GameManager.Instance.Weapons.transform);
        var npars = GO.GetComponent<FireBall>();
        npars.attPars = this;
        npars.targPars = targPars;
    }


    /// <summary>
    /// The target is read only when the delay ends, so it can differ from the one attacked or be
    /// gone.
    /// </summary>
    public IEnumerator WaitAction()
    {
        yield return new WaitForSeconds(0.5f);
        LaunchBullet(target, transform.position, false); //launch!
    }
}
