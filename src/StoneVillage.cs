/*
 * Places the camera at the level's camera position and starts the level after 0.1 s. Five seconds
 * later it sends two bird swarms under the field object.
 */
using UnityEngine;
using System.Collections;

public class StoneVillage : CoreScript {

	public override void AwakeHandler () {
	}
	
	public override void StartHandler () {
		camCheckpoints = new Vector3[]{BlockLevel.cameraPos + new Vector3(0,0,0)};
		Camera.main.transform.position = camCheckpoints[0];

		StartCoroutine ("UpdateRoutine");
	}

	IEnumerator UpdateRoutine(){
		yield return new WaitForSeconds (0.1f);

		StartLevel ();

		yield return new WaitForSeconds (5);
		Bird.CreateSwarm(new Vector3 (-50, 30, 35),BlockField.I.gameObject,1, 20);
		Bird.CreateSwarm(new Vector3 (-60, 30, 35),BlockField.I.gameObject,1, 20);

		
	}

}
