/*
 * Fires ballista arrows: the attack action starts a coroutine that waits 1.1 seconds, then spawns
 * an arrow prefab under the shared weapons object. It gives the arrow this unit as attacker and
 * whatever target the unit holds when the wait ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BallistaUnit: GameUnit {
	
	protected override void AttackAction(){
		this.StartCoroutine(WaitAction());
	}
	
	public override bool IsFarAttack()
	{
		return true;
	}
	private void LaunchArrow(GameUnit target,Vector3 launchPoint,bool isCosmetic){
		string prefabPath="Prefabs/ammunition/BallistaArrow";
		GameObject prefab =  Resources.Load(prefabPath,  typeof(GameObject)) as GameObject;
        // The x offset is negated for any team other than 0, which mirrors the launch point
        // between the two teams.
        var offset=new Vector3(team==0?arrowOffset.x:-arrowOffset.x,arrowOffset.y,0);	
        var arrowStartPoint=launchPoint+offset;	
		GameObject weapon = GameObject.Instantiate(prefab, arrowStartPoint ,Quaternion.identity, GameManager.Instance.Weapons.transform);
		FireBall missile = weapon.GetComponent<FireBall>();
		missile.attacker=this;
		missile.target=target;
	}
	
	public   IEnumerator WaitAction ()
	{
		yield return new WaitForSeconds(1.1f);
		LaunchArrow(target,this.transform.position,false);
	}
}
