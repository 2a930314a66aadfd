/*
 * Routes player keys to one of two modes: falling-block control or gun aiming. Each Start method
 * stops all coroutines and launches one endless loop. That loop stores its name in mode and acts
 * at a fixed interval. UpdateHandler runs every frame and matches that name to call the per-frame
 * handler for single presses and hold-to-repeat timing. StopInput sets a name that neither branch
 * matches, so only the camera keys stay live.
 */
using System;
using System.Collections;
using UnityEngine;

public class InputGame : InputManager
{
	/// <summary>
	/// Action must be held 0.2 s before repeat drops start. After that, a drop fires each time more
	/// than 0.04 s has built up, so at 60 fps roughly every third frame.
	/// </summary>
	private const float DOWN_BOOST_START = 0.2f;
	private const float DOWN_BOOST_SPEED = 0.04f;

	/// <summary>
	/// Same scheme for Left and Right, with a 0.6 s delay and 0.2 s between moves; both directions
	/// share these timers.
	/// </summary>
	private const float SIDE_BOOST_START = 0.6f;
	private const float SIDE_BOOST_SPEED = 0.2f;
	
	public static InputGame I;

	public bool inputEnabled = true;
	public bool actionReleased;
	public bool leftRightLocked = false;
	public bool actionLocked = false;
	public bool action2Locked = false;
	public bool unsafeLocked = false;
	
	public bool cycleLeftLocked;
	public bool cycleRightLocked;
	
	private bool debug_left;
	private bool debug_right;
	private bool debug_up;
	private bool debug_down;
	private bool debug_forward;
	private bool debug_backward;
	
	private float downBoostStart;
	private float downBoostSpeed;
	private float sideBoostStart;
	private float sideBoostSpeed;

	/// <summary>
	/// Name of the running loop; UpdateHandler compares it as a string, so renaming a loop
	/// coroutine means changing both places.
	/// </summary>
	private string mode;
	private float boost;

	public void StartBlockFallInput()
	{
		// Both loops run forever, so stopping everything first leaves only one of them acting on
		// the keys.
		StopAllCoroutines();
		StartCoroutine("UpdateBlockFallInput");
	}

	public void StartGunAimInput()
	{
		StopAllCoroutines();
		StartCoroutine("UpdateGunAimInput");
	}

	public void StopInput()
	{
		StopAllCoroutines();
		mode = "None";
	}

	public override void AwakeHandler()
	{
		I = this;
	}

	/// <summary>
	/// Every 0.1 s this takes one step left or right, with Left winning if both are held. It takes
	/// one step down on Action only in block-fall mode. actionReleased still turns true on release
	/// in any mode.
	/// </summary>
	public IEnumerator UpdateBlockFallInput()
	{
		mode = "UpdateBlockFallInput";

		while (true)
		{
			if (inputEnabled)
			{
				if (!leftRightLocked)
				{
					if (InputManager.I.GetInput(INPUT.Left))
					{
						BlockField.BF.MoveLeft();
					}

					else if (InputManager.I.GetInput(INPUT.Right))
					{
						BlockField.BF.MoveRight();
					}
				}

				if (InputManager.I.GetInput(INPUT.Action) && GameSim.I.mode == MODE.MODE_BLOCK_FALL)
				{
					BlockField.BF.MoveDown();
					actionReleased = false;
				}

				if (!InputManager.I.GetInput(INPUT.Action))
				{
					actionReleased = true;
				}
			}

			// WaitForSeconds uses scaled time, so Time.timeScale also changes how fast held keys
			// repeat here.
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Rotations fire once per press; held Action, Left or Right add faster repeats on top of the
	/// 0.1 s loop.
	/// </summary>
	public void UpdateBlockFallInputFast()
	{
		if (InputManager.I.GetInputDown(INPUT.Up))
		{
			BlockField.BF.RotateRight();
		}

		else if (InputManager.I.GetInputDown(INPUT.Down))
		{
			BlockField.BF.RotateLeft();
		}

		if (InputManager.I.GetInput(INPUT.Action))
		{
			downBoostStart += Time.deltaTime;

			if (downBoostStart > DOWN_BOOST_START)
			{
				downBoostSpeed += Time.deltaTime;

				if (downBoostSpeed > DOWN_BOOST_SPEED)
				{
					downBoostSpeed = 0;
					BlockField.BF.MoveDown();
				}
			}
		}

		if (InputManager.I.GetInputUp(INPUT.Action))
		{
			downBoostStart = 0;
		}

		if (InputManager.I.GetInput(INPUT.Left))
		{
			sideBoostStart += Time.deltaTime;

			if (sideBoostStart > SIDE_BOOST_START)
			{
				sideBoostSpeed += Time.deltaTime;

				if (sideBoostSpeed > SIDE_BOOST_SPEED)
				{
					sideBoostSpeed = 0;
					BlockField.BF.MoveLeft();
				}
			}
		}

		if (InputManager.I.GetInput(INPUT.Right))
		{
			sideBoostStart += Time.deltaTime;

			if (sideBoostStart > SIDE_BOOST_START)
			{
				sideBoostSpeed += Time.deltaTime;

				if (sideBoostSpeed > SIDE_BOOST_SPEED)
				{
					sideBoostSpeed = 0;
					BlockField.BF.MoveRight();
				}
			}
		}

		// Letting go of either side key restarts the delay for both directions.
		if (InputManager.I.GetInputUp(INPUT.Left) || InputManager.I.GetInputUp(INPUT.Right))
		{
			sideBoostStart = 0;
		}

		// unsafe safe
		if (InputManager.I.GetInputDown(INPUT.Action2))
		{
			// On a frame where Action2 is pressed, the digit keys below are not read.
			ItemBar.SAFE.SafeCurrentBlock();
		}

		// safe blocks from -> inventory bar!
		else if (!unsafeLocked)
		{
			// Keys 1 to 9 send the block to slots 1 to 9, and 0 sends it to slot 10; only the
			// first digit found in a frame counts.
			if (Input.GetKeyDown("1"))
			{
				ItemBar.SAFE.MoveIntoInventar(1);
			}

			else if (Input.GetKeyDown("2"))
			{
				ItemBar.SAFE.MoveIntoInventar(2);
			}

			else if (Input.GetKeyDown("3"))
			{
				ItemBar.SAFE.MoveIntoInventar(3);
			}

			else if (Input.GetKeyDown("4"))
			{
				ItemBar.SAFE.MoveIntoInventar(4);
			}

			else if (Input.GetKeyDown("5"))
			{
				ItemBar.SAFE.MoveIntoInventar(5);
			}

			else if (Input.GetKeyDown("6"))
			{
				ItemBar.SAFE.MoveIntoInventar(6);
			}

			else if (Input.GetKeyDown("7"))
			{
				ItemBar.SAFE.MoveIntoInventar(7);
			}

			else if (Input.GetKeyDown("8"))
			{
				ItemBar.SAFE.MoveIntoInventar(8);
			}

			else if (Input.GetKeyDown("9"))
			{
				ItemBar.SAFE.MoveIntoInventar(9);
			}

			else if (Input.GetKeyDown("0"))
			{
				ItemBar.SAFE.MoveIntoInventar(10);
			}
		}
	}

	public IEnumerator UpdateGunAimInput()
	{
		mode = "UpdateGunAimInput";

		while (true)
		{
			UpdateAimingInput();
			yield return new WaitForSeconds(0.08f);
		}
	}
	
	public void UpdateAimingInput()
	{
		// Up wins over Down when both are held; each repeats every 0.08 s through the aiming loop.
		if (InputManager.I.GetInput(INPUT.Up))
		{
			GunUtils.I.CycleGunAngle(0);
			cycleRightLocked = true;
		}

		else if (InputManager.I.GetInput(INPUT.Down))
		{
			GunUtils.I.CycleGunAngle(1);
			cycleLeftLocked = true;
		}
	}

	/// <summary>
	/// Releasing Up or Down here clears the cycle lock that UpdateAimingInput set. Action fires and
	/// Action2 mutes only while their lock flags are false.
	/// </summary>
	public void UpdateCycleCrosshairInput()
	{
		if (InputManager.I.GetInputDown(INPUT.Left))
		{
			GunUtils.I.CycleCrosshair(-1);
		}

		else if (InputManager.I.GetInputDown(INPUT.Right))
		{
			GunUtils.I.CycleCrosshair(1);
		}

		if (InputManager.I.GetInputDown(INPUT.Action) && !actionLocked)
		{
			// fire !
			GameSim.I.InitFireGuns();
			actionReleased = false;
		}

		if (InputManager.I.GetInputUp(INPUT.Action))
		{
			actionReleased = true;
		}

		if (InputManager.I.GetInputDown(INPUT.Action2) && !action2Locked)
		{
			// soundoff gun
			GunUtils.I.MuteCurrentGun();
		}

		if (InputManager.I.GetInputUp(INPUT.Up))
		{
			cycleRightLocked = false;
		}

		if (InputManager.I.GetInputUp(INPUT.Down))
		{
			cycleLeftLocked = false;
		}
	}

	/// <summary>
	/// Pause or disabled input ends the frame early, which also stops the camera keys below.
	/// </summary>
	public override void UpdateHandler()
	{
		if (GameManager.GM.Pause || !inputEnabled)
		{
			return;
		}
		
		if (mode == "UpdateBlockFallInput")
		{
			UpdateBlockFallInputFast();
		}

		else if (mode == "UpdateGunAimInput")
		{
			UpdateCycleCrosshairInput();
		}

		// debug
		var speed = 8f;
		// Outside demo mode, q/w move the camera on x, a/s on y, and e/r on z. The e/r keys also
		// shrink or grow the orthographic size, all at 8 units per second; within each pair the
		// first key wins.
		debug_left = Input.GetKey("q");
		debug_right = Input.GetKey("w");
		debug_down = Input.GetKey("a");
		debug_up = Input.GetKey("s");
		debug_forward = Input.GetKey("e");
		debug_backward = Input.GetKey("r");

		if (!GameManager.I.Demo)
		{
			if (debug_left)
			{
				Vector3 pos = Camera.mainCamera.transform.localPosition;
				pos.x -= speed * Time.deltaTime;
				Camera.mainCamera.transform.localPosition = pos;
			}

			else if (debug_right)
			{
				Vector3 pos = Camera.mainCamera.transform.localPosition;
				pos.x += speed * Time.deltaTime;
				Camera.mainCamera.transform.localPosition = pos;
			}

			if (debug_down)
			{
				Vector3 pos = Camera.mainCamera.transform.localPosition;
				pos.y -= speed * Time.deltaTime;
				Camera.mainCamera.transform.localPosition = pos;
			}

			else if (debug_up)
			{
				Vector3 pos = Camera.mainCamera.transform.localPosition;
				pos.y += speed * Time.deltaTime;
				Camera.mainCamera.transform.localPosition = pos;
			}

			if (debug_forward)
			{
				Vector3 pos = Camera.mainCamera.transform.localPosition;
				pos.z += speed * Time.deltaTime;
				Camera.mainCamera.transform.localPosition = pos;
				Camera.main.orthographicSize -= speed * Time.deltaTime;
			}

			else if (debug_backward)
			{
				Vector3 pos = Camera.mainCamera.transform.localPosition;
				pos.z -= speed * Time.deltaTime;
				Camera.mainCamera.transform.localPosition = pos;
				Camera.main.orthographicSize += speed * Time.deltaTime;
			}
		}
	}
}
