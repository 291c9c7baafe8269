using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BallistaUnit: GameUnit {
	
	/// <summary>
	/// Starts a coroutine so the arrow launches after a delay without blocking the caller.
	/// </summary>
	protected override void AttackAction(){
		this.StartCoroutine(WaitAction());
	}
	
	public override bool IsFarAttack()
	{
		return true;
	}
	private void LaunchArrow(GameUnit targPars,Vector3 launchPoint1,bool isCosmetic){
		string prefilepath="Prefabs/ammunition/BallistaArrow";
		GameObject beam =  Resources.Load(prefilepath,  typeof(GameObject)) as GameObject;
		Quaternion quat = Quaternion.identity;
        // The x offset is mirrored for teams other than 0, y is kept and z is zeroed.
        var vector=new Vector3(team==0?arrowOffset.x:-arrowOffset.x,arrowOffset.y,0);	
        var arrowStartPoint=launchPoint1+vector;	
		GameObject weapon = (GameObject)GameObject.Instantiate(beam, arrowStartPoint ,quat, GameManager.Instance.Weapons.transform);
		FireBall missile = weapon.GetComponent<FireBall>();
		missile.attPars=this;
		missile.targPars=targPars;
	}
	
	public   IEnumerator WaitAction ()
	{
		// The target is read after the wait, so the arrow goes to whatever the target is by then.
		yield return new WaitForSeconds(1.1f);
		LaunchArrow(target,this.transform.position,false);
	}
}
