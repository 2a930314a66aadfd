/*
 * World map controls, run from the base Update once the axis counters are current. Directions move
 * to a neighbouring map, Action triggers the map action, and keys rotate the world object and move
 * the camera. All of it is skipped while the game is paused.
 */
using UnityEngine;

public class InputWorldmap : InputManager {
	
	GameObject worldBase;
	public GameObject menu;
	
	public override void AwakeHandler() {
		// This is called from the base Awake, and the object named Worldmap is what the q, w, a
		// and s keys rotate.
		worldBase = GameObject.Find("Worldmap");
	}
	
	public override void UpdateHandler()
	{	
		if(GameManager.GM.Pause)
			return;
		
		// Only one direction is taken per frame, checked in the order left, right, up, down.
		if(InputManager.I.GetInputDown(INPUT.Left))
			Worldmap.gotoNextMap("left");
		else if(InputManager.I.GetInputDown(INPUT.Right))
			Worldmap.gotoNextMap("right");
		else if(InputManager.I.GetInputDown(INPUT.Up))
			Worldmap.gotoNextMap("top");
		else if(InputManager.I.GetInputDown(INPUT.Down))
			Worldmap.gotoNextMap("bottom");
		
		if(InputManager.I.GetInputDown(INPUT.Action))
			Worldmap.DoAction();

		Vector3 axis = new Vector3(0,0,0);
		float angle = 0f;
		float speed = 0.4f;
		bool rotateAround = false;
			if(Input.GetKey ("q")) {
			angle = speed * -1;
			axis.y = 1;
			rotateAround = true;
		} else if(Input.GetKey ("w")) {
			angle = speed * 1;
			axis.y = 1;
			rotateAround = true;
		}
		
		// The a and s keys set the angle after q and w do, so with w and a held the angle is -0.4
		// and the axis is (1, 1, 0).
		if(Input.GetKey ("a")) {
			angle = speed * -1;
			axis.x = 1;	
			rotateAround = true;
		} else if(Input.GetKey ("s")) {
			angle = speed * 1;
			axis.x = 1;	
			rotateAround = true;
		}
		
		if(Input.GetKey ("e")) {
			Vector3 pos = Camera.mainCamera.transform.localPosition;
			// The camera moves 5 units per second along local z.
			pos.z += 5f * Time.deltaTime;
			Camera.mainCamera.transform.localPosition = pos;
		} else if(Input.GetKey ("r")) {
			Vector3 pos = Camera.mainCamera.transform.localPosition;
			pos.z -= 5f * Time.deltaTime;
			Camera.mainCamera.transform.localPosition = pos;
		}
		
		if(rotateAround) {
			worldBase.transform.RotateAround(axis, angle * Time.deltaTime);
		}
	}
}
