/*
 * Sets up a fixed scene and brings it to life after a short delay. When CoreScript's Start calls
 * StartHandler, the handler looks up the crew, bots, drones and both Gundian objects by label. It
 * attaches the bird to the left Gundian's head, sets poses and turns characters, creates the board
 * computer and places the camera, then starts UpdateRoutine. One second later the coroutine loops
 * the clean bot's watch animation, shows the computer and switches drone3 into green mode.
 */
using UnityEngine;
using System.Collections;

public class Artwork : CoreScript {

	Drone drony;
	Drone drone3;
	Gundian gundian;
	Gundian gundianLeft;
	GameObject bird;
		
	override public void StartHandler () {

		captain = Gunchar.FindByLabel ("Crew_Captain");
		commander = Gunchar.FindByLabel ("Crew_Commander");
		lady = Gunchar.FindByLabel ("Crew_Lady");
		cleanBot = GunUtils.I.FindByLabel ("CleanBot").GetComponent<CleanBot> ();
		drony = GunUtils.I.FindByLabel ("Drony").GetComponent<Drone> ();
		drone3 = GunUtils.I.FindByLabel ("Drone3").GetComponent<Drone> ();
		wutzi = GunUtils.I.FindByLabel ("Crew_Wutzi").GetComponent<Wutzi> ();
		gundian = GunUtils.I.FindByLabel ("Gundian").GetComponent<Gundian> ();
		gundianLeft = GunUtils.I.FindByLabel ("GundianLeft").GetComponent<Gundian> ();
		mechanic = Gunchar.FindByLabel ("Crew_Mechanic");
		// "(Clone)" is the suffix Unity appends to an instantiated prefab's name, so this finds
		// the spawned bird by its runtime name.
		bird = GameObject.Find ("Bird(Clone)");

		// Parenting makes the bird follow the head's transform; the Main and Head children must
		// exist under the left Gundian.
		bird.transform.parent = gundianLeft.transform.FindChild ("Main").FindChild ("Head").transform;

		gundian.Activate (false);
		gundianLeft.Activate (false);

		wutzi.PlayAniEatLoop();
		captain.g.TurnLeft ();
		lady.g.TurnLeft ();
		cleanBot.g.TurnLeft ();
		drony.Activate (false);

		computer = BoardComputer.Create ();

		Camera.main.transform.position = new Vector3 (23.5f, 8.61f, -10.4f);
		Camera.main.orthographicSize = 5.62f;
		// Started by name, so it can also be stopped by the string "UpdateRoutine".
		StartCoroutine ("UpdateRoutine");

	}
		
	IEnumerator UpdateRoutine () {
	
		yield return new WaitForSeconds (1f); 		
		// The handler restarts the watch animation each time it runs, so the animation repeats for
		// as long as the clean bot calls it.
		cleanBot.OnAniComplete = delegate() {
			cleanBot.PlayWatchAni ();
		};

		cleanBot.PlayWatchAni ();


		computer.Activate ();
		computer.SetPos (22, 12);
		computer.LookAt (BoardComputer.EYEPOS.RIGHT);
		computer.SetMood (BoardComputer.MOOD.HAPPY);



		// Cleared before Activate and StartGreenMode so drone3 is already marked non-enemy when
		// those calls run.
		drone3.g.isEnemy = false;
		drone3.Activate (false);
		drone3.StartGreenMode ();


		yield return null;

	}
}
