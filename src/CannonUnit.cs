/*
 * Fires bullets: each attack action starts a coroutine that waits 0.6 seconds, then spawns a
 * bullet prefab near the unit. Its FireBall component gets this unit and its current target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CannonUnit: GameUnit {
	
	protected override void AttackAction(){
		this.StartCoroutine(WaitAction());
	}
	
	
	public override bool IsFarAttack()
	{
		return true;
	}
	
	private void LaunchBullet(GameUnit target,Vector3 launchPoint,bool isCosmetic){
		string prefabPath="Prefabs/ammunition/Bullet";
		GameObject prefab =  Resources.Load(prefabPath,  typeof(GameObject)) as GameObject;
		
		float targetLP=target.transform.position.x-this.transform.position.x; 
        // Team 0 uses arrowOffset as is and other teams flip its x. A unit at x 10 with offset (1,
        // 2) on team 1 launches from x 9, two units higher.
        var offset=new Vector3(team==0?arrowOffset.x:-arrowOffset.x,arrowOffset.y,0);	
        var arrowStartPoint=launchPoint+offset;	
		GameObject weapon = GameObject.Instantiate(prefab, arrowStartPoint ,Quaternion.identity, GameManager.Instance.Weapons.transform);
		FireBall missile = weapon.GetComponent<FireBall>();
		missile.attacker=this;
		missile.target=target;
	}
	
	public   IEnumerator WaitAction ()
	{
		yield return new WaitForSeconds(0.6f);
		LaunchBullet(target,this.transform.position,false);
	}
}
