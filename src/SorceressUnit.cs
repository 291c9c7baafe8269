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

    /// <summary>
    /// A null target gives no fireball.
    /// </summary>
    private void LaunchArrow(GameUnit targPars, Vector3 launchPoint1, bool isCosmetic)
    {
        if (targPars == null) return;
        var path = "Prefabs/ammunition/Fireball";
        var o = Resources.Load(path, typeof(GameObject)) as GameObject;
        var quaternion = Quaternion.identity;
        // The x offset is mirrored for teams other than 0, and z is dropped. An arrowOffset of
        // (0.5, 1, 2) on team 1 gives (-0.5, 1, 0).
        var launchPoint = new Vector3(team == 0 ? arrowOffset.x : -arrowOffset.x, arrowOffset.y, 0) + launchPoint1;
        var GO = Instantiate(o, launchPoint, quaternion, GameManager.Instance.Weapons.transform);
        var fab = GO.GetComponent<FireBall>();
        fab.attPars = this;
        fab.targPars = targPars;
    }

    /// <summary>
    /// The fireball is aimed at the target current after 0.3 s.
    /// </summary>
    public IEnumerator WaitAction()
    {
        yield return new WaitForSeconds(0.3f);
        LaunchArrow(target, transform.position, false); //launch!
    }
}
