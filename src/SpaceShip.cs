/*
 * Runs the spaceship intro and tutorial scene as one long scripted coroutine, then loads
 * WorldmapScene. StartHandler finds the crew, robots and speech bubbles, binds each bubble to its
 * speaker and starts NewTutorialCoroutine. The coroutine alternates dialogue with guided gameplay
 * steps: placing blocks, aiming at items, shooting Drony, sealing a hull breach and watching the
 * landing. It pauses play by setting GameSim.I.mode and nextMode to MODE_WAIT, and resumes it by
 * setting a single active mode. Private handlers set flagBlockFailed, flagBlockSuccess and
 * blockHitTileID, which the coroutine's loops poll and reset. The static counter noticed, lowered
 * by NoticeCollectItem, gates the item-upgrade step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpaceShip : CoreScript {

		/// <summary>
		/// Holds the instance assigned in AwakeHandler. NoticeCollectItem reaches the computer
		/// bubble through it, so a pickup can only be handled after AwakeHandler has run.
		/// </summary>
		private static SpaceShip I;

		//tmp
		private static bool debugShortcut = false;
		/// <summary>
		/// Each of these one-shot flags turns true when its item tip is first prepared and never
		/// turns false again. Because they are static, a later SpaceShip in the same run also skips
		/// those tips.
		/// </summary>
		private static bool noticeAmmo = false;
		private static bool noticeArmor = false;
		private static bool noticeAim = false;
		private static bool noticeSpeed = false;

		private bool cockpitOpen = false;

		/// <summary>
		/// Fade duration in seconds for the cockpit, cabin and cargo foregrounds. The wait after
		/// the cockpit fade-out adds 0.1 s to it so the fade can finish first.
		/// </summary>
		private float shipFadeTime = 0.3f;
		private float boost = 60;
		/// <summary>
		/// Base pan speed of ShowIntroFly in world units per second, multiplied by its camSpeedFac.
		/// With 2 and a factor of 4 the camera moves 8 units per second.
		/// </summary>
		public float camSpeed = 2;
		private static float walkTime = 0.008f;
		private static float offset = 0.05f;
		private GameObject preAlphaText;
		private GameObject pressSpaceBar;
		private Gunchar rookie;
		private Drone drone;
		private Gun drone1;
		private Gun drone2;
		private Gun drone3;
		private Block ghostBlock;
		private GameObject m1;
		private GameObject m2;
		/// <summary>
		/// World x of the hull breach. The tween helpers aim at hole, hole - 2, hole - 3 or hole -
		/// 5 (28, 26, 25, 23), and the chips slide to hole + 1 = 29.
		/// </summary>
		private int hole = 28;
		private GameObject m3;
		private GameObject m4;
		private GameObject spaceship;
		/// <summary>
		/// Set once the captain's greeting is confirmed. From then on HandlePressSpaceBarAni keeps
		/// sliding the prompt left instead of holding it at x 60.
		/// </summary>
		private bool spaceBarPressed = false;
		/// <summary>
		/// Countdown for the item-upgrade step. It starts at 2, NoticeCollectItem lowers it by one
		/// per call, and the coroutine waits while it is above 0. Being static, it keeps its value
		/// beyond this object.
		/// </summary>
		private static int noticed = 2;
		/// <summary>
		/// Fraction of the current ShowIntroFly pan covered so far. It is reset to 0 at the start
		/// of each pan and can pass 1 slightly on the last frame.
		/// </summary>
		public float camAnimPer = 0;
		
		/// <summary>
		/// Pans by changing only x. The camera's y and z are rebuilt from their current values, so
		/// the intro flights never change height or depth.
		/// </summary>
		private static void ChangeMainCameraX (float x) {
			Camera.main.transform.position = new Vector3 (x, Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
		
		/// <summary>
		/// Handles an item pickup by lowering noticed and preparing a computer tip. confirmRequired
		/// becomes true only when the decrement lands exactly on 0. With noticed at 2, the first
		/// pickup gives 1 and false, the second gives 0 and true, and a third gives -1 and false.
		/// Ammo, armor, aim and speed tips appear once each through their flags. The container tip
		/// is prepared on every container pickup. Any other item only starts the computer speaking,
		/// without a new bubble.
		/// </summary>
		public override void NoticeCollectItem (ITEM item) {
			I.speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = ((--noticed) == 0);
			BoardComputer.I.StartSpeaking(10);
			switch (item) {
				case (ITEM.AMMO):
					if (!noticeAmmo) {
						noticeAmmo = true;
						ScriptUtils.PrepareBubble(I.speechBubbleComputer, MsgUtils.I.Msg ("computer.tip.item.ammo"));
					}
					break;
				case (ITEM.ARMOR):
					if (!noticeArmor) {
						noticeArmor = true;
						ScriptUtils.PrepareBubble(I.speechBubbleComputer, MsgUtils.I.Msg ("computer.tip.item.armor"));
					}
					break;
				case (ITEM.AIM):
					if (!noticeAim) {
						noticeAim = true;
						ScriptUtils.PrepareBubble(I.speechBubbleComputer, MsgUtils.I.Msg ("computer.tip.item.aim"));
					}
					break;
				case (ITEM.SPEED):
					if (!noticeSpeed) {
						noticeSpeed = true;
						ScriptUtils.PrepareBubble(I.speechBubbleComputer, MsgUtils.I.Msg ("computer.tip.item.speed"));
					}
					break;
				case (ITEM.CONTAINER):
					ScriptUtils.PrepareBubble(I.speechBubbleComputer, MsgUtils.I.Msg ("computer.tip.item.container"));
					break;
			}
		}

		public override void AwakeHandler () {
			I = this;
			Camera.main.transform.position = BlockLevel.cameraPos;
			ChangeMainCameraX (90);
			SoundManager.SM.PlaySound (SOUND_ID.SpaceshipIntro, SOUND_ID.SpaceshipIntro_vol, true);
		}

		/// <summary>
		/// Finds every actor by label or object name and binds each speech bubble to its speaker.
		/// It then builds the camera checkpoints and starts the tutorial coroutine. Each lookup
		/// result is used directly, so every labelled object must exist in the scene or the calls
		/// made on it throw.
		/// </summary>
		public override void StartHandler () {
			captain = Gunchar.FindByLabel ("Crew_CaptainSit");
			commander = Gunchar.FindByLabel ("Crew_Commander");
			rookie = Gunchar.FindByLabel ("Crew_Player");
			player = Gunchar.FindByLabel ("Player");
			computer = BoardComputer.I;
			drone = GunUtils.I.FindByLabel ("Drony").GetComponent<Drone> ();
			wutzi = GunUtils.I.FindByLabel ("Wutzi").GetComponent<Wutzi> ();
			cleanBot = GunUtils.I.FindByLabel ("CleanBot").GetComponent<CleanBot> ();
			drone1 = GunUtils.I.FindByLabel ("Deco_Drone1");
			drone2 = GunUtils.I.FindByLabel ("Deco_Drone2");
			drone3 = GunUtils.I.FindByLabel ("Deco_Drone3");
			// Raises Wutzi 0.125 units by editing a copy of its position. Vector3 is a struct, so
			// transform.position has to be assigned back as a whole.
			Vector3 wbPos = wutzi.transform.position;
			wbPos.y += 0.125f;
			wutzi.transform.position = wbPos;
			speechBubble1 = GameObject.Find ("SpeechBubble1");
			speechBubble2 = GameObject.Find ("SpeechBubble2");
			speechBubbleComputer = GameObject.Find("SpeechBubble3");
			speechBubble4 = GameObject.Find ("SpeechBubble4");
			preAlphaText = GameObject.Find ("PreAlphaText");
			pressSpaceBar = GameObject.Find ("PressSpaceBar");
			// The prompt stays hidden until the coroutine shows it at the start of the intro.
			pressSpaceBar.renderer.enabled = false;
			InputGame.I.action2Locked = true;
			// Makes the pre-alpha text fully transparent, so the FadeIn started by the coroutine
			// begins from invisible.
			Block.Colorize (preAlphaText.gameObject, new Color(1,1,1,0));
			// Binds commander, captain, computer and Wutzi to bubbles 1, 2, 3 and 4. Later
			// PrepareBubble calls that pass no speaker rely on these bindings.
			ScriptUtils.InitBubble (speechBubble1, commander.gameObject);
			ScriptUtils.InitBubble (speechBubble2, captain.gameObject);
			ScriptUtils.InitBubble (speechBubbleComputer, computer.gameObject);
			ScriptUtils.InitBubble (speechBubble4, wutzi.gameObject);
			
			// The checkpoints are the level camera position shifted 40 on x, shifted 15 on x, and
			// unshifted. The opening flight targets the first, the cabin walk the second, and
			// ShowIntroFly the x of the third.
			camCheckpoints = new Vector3[]{BlockLevel.cameraPos + new Vector3(40,0,0), BlockLevel.cameraPos + new Vector3(15,0,0), BlockLevel.cameraPos };

			commander.g.ignorePhysics = true;
			captain.g.ignorePhysics = true;
			ItemBar.safeIsLocked = true;
			// When debugShortcut is set, the opening flight is skipped and the coroutine takes its
			// short branch.
			if (!debugShortcut) CamFlight (camCheckpoints [0], 10, "-x");			

			spaceship = GameObject.Find("Spaceship");
			// Parenting the ship to BlockLevel.BL makes it follow the iTween rotations and the
			// downward move applied to BlockLevel during landing.
			spaceship.transform.parent = BlockLevel.BL.transform;
			
			// The tutorial and its helper coroutines are started by name. Only coroutines started
			// by name can be stopped with StopCoroutine(string), which is how Blink, BlinkBlock
			// and HoleAni are ended.
			StartCoroutine("NewTutorialCoroutine");
		}

		/// <summary>
		/// Plays the entire scene in order. Each step prepares a bubble or moves an actor, then
		/// yields until one of these happens: a bubble is confirmed, a timer runs out, an actor
		/// reaches a grid column, or GameSim reaches a mode. Between steps the game is frozen with
		/// MODE_WAIT in both mode and nextMode. Failure, success and hit reports arrive through
		/// fields set by the private handlers further down.
		/// </summary>
		private IEnumerator NewTutorialCoroutine () {
			// Player input stays off until the first hands-on block step turns it on.
			InputGame.I.inputEnabled = false;
			if (!debugShortcut){
				pressSpaceBar.renderer.enabled = true;
				// The prompt slides in from the right, its audio is unmuted, and BlinkBlock
				// toggles its Confirm child every 0.5 s.
				StartCoroutine ("HandlePressSpaceBarAni");
				pressSpaceBar.GetComponent<AudioSource>().mute = false;
				StartCoroutine("BlinkBlock", pressSpaceBar.transform.FindChild("Confirm").gameObject);
				yield return new WaitForSeconds (1f);
				// FadeOut is started 4 s after this FadeIn call, and both are passed 4 s.
				StartCoroutine (FadeIn (GameObject.Find ("PreAlphaText").gameObject, 4f));
				
				yield return new WaitForSeconds (2f);
				wutzi.PlayAniEatLoop ();
				yield return new WaitForSeconds (2f);
				StartCoroutine (FadeOut (GameObject.Find ("PreAlphaText").gameObject, 4f));
				yield return new WaitForSeconds (3f);
				ScriptUtils.PrepareBubble (speechBubble4, MsgUtils.I.Msg ("ship.intro.wutzi.hello"), GuiSpeechBubble.TipMode.LEFT, wutzi.gameObject, GuiSpeechBubble.Mode.PINK, false);
				ScriptUtils.LockBubbleSfx (speechBubble4);
				SoundManager.I.PlaySound (SOUND_ID.WutziBasic, SOUND_ID.WutziBasic_vol, false);
				// Holds Wutzi's greeting on screen until the opening camera flight clears
				// camAnimationRunning.
				while (camAnimationRunning){
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble4);
				yield return new WaitForSeconds (0.5f);

				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.intro.captain.hello"), GuiSpeechBubble.TipMode.LEFT, captain.gameObject);
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				// Marks the prompt as answered, so HandlePressSpaceBarAni slides it away. The
				// blinking is stopped before the Confirm child it toggles is destroyed.
				spaceBarPressed = true;
				StopCoroutine("BlinkBlock");
				Destroy(pressSpaceBar.transform.FindChild("Confirm").gameObject);
				StartCoroutine (FadeOut (GameObject.Find ("CockpitFG").gameObject, shipFadeTime));
				// Waiting the fade time plus 0.1 s lets the cockpit fade-out finish before the
				// captain's bubble is hidden.
				yield return new WaitForSeconds (shipFadeTime + 0.1f);
				ScriptUtils.HideBubble (speechBubble2);
				
				
			
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.intro.commander.question1a"), GuiSpeechBubble.TipMode.RIGHT, commander.gameObject, GuiSpeechBubble.Mode.WHITE);
				while (!ScriptUtils.BubbleFinished (speechBubble1)) {
					yield return null;
				}
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.intro.commander.question1b"), GuiSpeechBubble.TipMode.RIGHT, commander.gameObject, GuiSpeechBubble.Mode.WHITE);
				while (!ScriptUtils.BubbleFinished (speechBubble1)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble1);
				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.intro.captain.answer1a"));
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.intro.captain.answer1b"));
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.intro.captain.answer1c"));
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble2);
				
				// The commander turns and walks 22 steps left while the camera flies to the second
				// checkpoint. The prompt is hidden and its sound stopped.
				commander.g.TurnLeft ();
				ScriptUtils.HideBubble (speechBubble1);
				CamFlight (camCheckpoints [1], 10, "-x");
				commander.g.steps = 22;
				commander.g.MoveLeft ();
				pressSpaceBar.renderer.enabled = false;
				pressSpaceBar.GetComponent<AudioSource>().Stop();
				
				// Polls the commander's grid column every frame. When he reaches column 54, the
				// cockpit foreground fades back in and the cabin foreground fades out.
				while(commander.g.b.GetGX() > 54) {
					yield return null;
				}
				
				StartCoroutine (FadeIn (GameObject.Find ("CockpitFG").gameObject, shipFadeTime));
				StartCoroutine (FadeOut (GameObject.Find ("CabinFG").gameObject, shipFadeTime));
				yield return new WaitForSeconds (shipFadeTime);
				
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.intro.commander.demand2"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE, false);
				
				// CleanBot drives 3 steps right. Its onDriveComplete delegate then turns it left
				// and starts its watch animation and speaking, on CleanBot's own timing rather
				// than this coroutine's.
				cleanBot.g.steps = 3;
				cleanBot.g.MoveRight ();
				cleanBot.onDriveComplete = delegate {
					cleanBot.g.TurnLeft();
					cleanBot.PlayWatchAni ();
					cleanBot.StartSpeaking (20);
				};
				yield return new WaitForSeconds (4f);
				ScriptUtils.HideBubble (speechBubble1);
				
				// At column 39 the cabin foreground fades back in. The commander is then stopped
				// and placed at (40, 14), and both cargo foreground textures fade out.
				while (commander.g.b.GetGX() > 39) {
					yield return null;
				}
				StartCoroutine (FadeIn (GameObject.Find ("CabinFG").gameObject, shipFadeTime));
				
				while(commander.g.b.GetGX() > 40) {
					yield return null;
				}
				commander.g.steps = 0;
				commander.g.b.SetPos (40, 14);
				StartCoroutine (FadeOut (GameObject.Find ("CargoFGTex").gameObject, shipFadeTime));
				StartCoroutine (FadeOut (GameObject.Find ("CargoFGTex2").gameObject, shipFadeTime));
				yield return new WaitForSeconds (1f);
				// After 1 s he walks 4 more steps left. From here on his bubble is kept within the
				// viewport, and the searching thought appears once he is at column 36 or less.
				commander.g.steps = 4;
				commander.g.MoveLeft ();
				speechBubble1.GetComponent<GuiSpeechBubbleFollow>().keepAlwaysWithinViewport = true;
				while(commander.g.b.GetGX() > 36) {
					yield return null;
				}
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.intro.commander.searching"), GuiSpeechBubble.TipMode.LEFT, commander.gameObject, GuiSpeechBubble.Mode.WHITE_THINK);
				yield return new WaitForSeconds (2f);
				// m1 marks the item picked at grid cell (37, 10) and is destroyed as soon as the
				// searching bubble is confirmed.
				m1 = Marker.Create (0, 1, Item.PickItemAt (37, 10));
				
				while (!ScriptUtils.BubbleFinished (speechBubble1)) {
					yield return null;
				}
				Destroy (m1.gameObject);
				m1 = null;
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.intro.commander.order1"), GuiSpeechBubble.TipMode.RIGHT, commander.gameObject, GuiSpeechBubble.Mode.WHITE);
				while (!ScriptUtils.BubbleFinished (speechBubble1)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble1);
				// Pans back to the level camera's x at four times camSpeed, then waits for
				// ShowIntroFly to clear camAnimationRunning.
				StartCoroutine (ShowIntroFly (camCheckpoints[2].x, 4));
				while (camAnimationRunning) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble1);
				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.intro.player.response1"), GuiSpeechBubble.TipMode.LEFT, player.gameObject);
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble2);
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.intro.commander.order2"), GuiSpeechBubble.TipMode.RIGHT, commander.gameObject);
				while (!ScriptUtils.BubbleFinished (speechBubble1)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble1);
				// The player's reply is a thought with no confirmation, shown for a fixed 2 s.
				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.player.yessir"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE_THINK, false);
				yield return new WaitForSeconds (2f);
				ScriptUtils.HideBubble (speechBubble2);
				// Queues block shape 7 and starts the level in gun-moving mode with trajectories
				// locked. readyForNextRound stays false so no round advances while the following
				// dialogue plays.
				BlockField.nextBlockShape = 7;
				GameSim.I.AddNextBlock();
				GameSim.I.mode = MODE.MODE_MOVE_GUNS;
				GameSim.I.nextMode = MODE.MODE_MOVE_GUNS;
				GameSim.I.StartIntro ();
				Trajectory.locked = true;
				BlockLevel.BL.StartLevel ();
				GameSim.I.readyForNextRound = false;
				yield return new WaitForSeconds (2f);

				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.player.stuck"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE);
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble2);

				speechBubble1.GetComponent<GuiSpeechBubbleFollow>().keepAlwaysWithinViewport = true;
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.setblock1"), GuiSpeechBubble.TipMode.RIGHT, commander.gameObject);
				while (!ScriptUtils.BubbleFinished (speechBubble1)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble1);

				// The board computer appears, and its setup line waits for confirmation before the
				// first block exercise.
				BoardComputer.I.Activate();
				yield return new WaitForSeconds (0.1f);
				ScriptUtils.PrepareBubble (SpaceShip.I.speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.setup1"), GuiSpeechBubble.TipMode.LEFT, computer.gameObject, GuiSpeechBubble.Mode.BLUE);
				computer.SetMood(BoardComputer.MOOD.HAPPY);
				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubbleComputer);

				// Starts a fresh block sequence. MODE_NULL and readyForNextRound come first, then
				// InitNewSequence. Shape 5 is then queued with target cell (9, 8) and this object
				// set as desiredPosObserver. After 0.5 s the game is frozen again while the
				// computer explains.
				GameSim.I.mode = MODE.MODE_NULL;
				GameSim.I.readyForNextRound = true;
				GameSim.I.InitNewSequence ();
				
				BlockField.BF.desiredPos = new Vector2 (9, 8);
				BlockField.BF.desiredPosObserver = gameObject;
				BlockField.nextBlockShape = 5;
				GameSim.I.AddNextBlock();
				GameSim.I.UpdateMode ();
				
				yield return new WaitForSeconds (0.5f);
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;

				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.player.wondering1"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE);

				yield return new WaitForSeconds (2f);
				// The marker sits above the field's centre column, one row over the grid height,
				// while the current block blinks.
				m1 = Marker.Create (BlockField.I.GetCenterPos(), BlockField.GetGridHeight() + 1);
				StartCoroutine ("BlinkBlock", BlockField.currentBlock.gameObject);
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER_TOP);
				
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				
				ScriptUtils.HideBubble (speechBubble2);
				
				ScriptUtils.PrepareBubble (SpaceShip.I.speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.explain1"));
				
				yield return new WaitForSeconds (0.5f);
				computer.SetMood(BoardComputer.MOOD.HAPPY);
				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.LEFT);
				// The computer face hides while the tutorial display shows its SET frame with the
				// next explanation.
				BoardComputer.I.Hide ();
				
				SpaceshipTutDisplay.Show (TUT_FRAME.SET);
				ScriptUtils.PrepareBubble (SpaceShip.I.speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.explain2"));
				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				Destroy (m1.gameObject);
				m1 = null;
				// BlinkBlock can stop mid-cycle with alpha at 0.4, so the current block's alpha is
				// set back to 1.
				StopCoroutine ("BlinkBlock");
				BlockField.currentBlock.gameObject.SetAlpha(1.0f);
				yield return new WaitForSeconds (0.2f);
				
				// First hands-on step. Blocks fall with input on, a blinking ghost of shape 7
				// shows the target at (9, 8), and m1 points at (9, 10). Bubbles stop requiring
				// confirmation, so hints can appear without blocking input.
				GameSim.I.mode = MODE.MODE_BLOCK_FALL;
				InputGame.I.inputEnabled = true;
				ScriptUtils.HideBubble (speechBubbleComputer);
				// Clone copies only the outer array of BLOCK_SHAPES[7]. The rows it holds are the
				// same arrays as in the shape table.
				ghostBlock = DropBlock.CreateBlock (BLOCK_TYPE.STANDARD, (int)FRAME.SHIP, ((int[][])BlockField.BLOCK_SHAPES[7].Clone()), 1, 1);
				ghostBlock.SetPos (9, 8);
				StartCoroutine ("Blink");
				m1 = Marker.Create (9, 10);
				speechBubble1.GetComponent<GuiSpeechBubble> ().confirmRequired = false;
				speechBubbleComputer.GetComponent<GuiSpeechBubble> ().confirmRequired = false;
				// hintShown and lastInput drive the one-time idle hint inside the loop below.
				bool hintShown = false;
				float lastInput = Time.timeSinceLevelLoad;
				// The loop runs until the player's grid Y is above 8 and orgY is -1 or lower. Each
				// frame it updates the idle timer. Whenever a failed placement was flagged, it
				// replaces the computer bubble with the commander's fail line.
				while (player.g.b.GetGY() <= 8 || player.g.orgY > -1) {
					if (InputManager.I.GetInput (INPUT.Action) || InputManager.I.GetInput (INPUT.Left) || InputManager.I.GetInput (INPUT.Right)) {
						lastInput = Time.timeSinceLevelLoad;
					}
					// After 3 seconds without Action, Left or Right, the press-space hint is
					// shown. hintShown is never reset, so the hint appears at most once.
					if (Time.timeSinceLevelLoad - lastInput > 3 && !hintShown) {
						hintShown = true;
						ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.pressspace"));
					}
					if (flagBlockFailed) {
						flagBlockFailed = false;
						ScriptUtils.HideBubble (speechBubbleComputer);
						ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.blockfail"));
					}
					yield return null;
				}
				// Cleans up the step: bubbles hidden, input off, marker and ghost destroyed,
				// blinking stopped and the game frozen. Confirmation is required again for the
				// dialogue that follows.
				ScriptUtils.HideBubble (speechBubble1);

				ScriptUtils.HideBubble (speechBubbleComputer);
				InputGame.I.inputEnabled = false;
				Destroy (m1);
				m1 = null;
				StopCoroutine ("Blink");
				Destroy (ghostBlock.gameObject);
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;

				speechBubble1.GetComponent<GuiSpeechBubble> ().confirmRequired = true;
				speechBubbleComputer.GetComponent<GuiSpeechBubble> ().confirmRequired = true;
			
				yield return new WaitForSeconds (0.1f);
				SpaceshipTutDisplay.Show (TUT_FRAME.ROTATE);
				ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.rotate"));
				
				yield return new WaitForSeconds (0.5f);
				
				// Rotation step. The target becomes (17, 7) and left/right input is locked while
				// the rotate tip is read. MODE_SET_BLOCKS runs for 0.5 s before the game is frozen
				// again to show the ghost.
				BlockField.BF.desiredPos = new Vector2 (17, 7);
				BlockField.BF.desiredPosObserver = gameObject;
				InputGame.I.leftRightLocked = true;
				GameSim.I.mode = MODE.MODE_SET_BLOCKS;
				yield return new WaitForSeconds (0.5f);
				
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;
				// The ghost is a two-row shape, one cell centred over a row of three, placed at
				// (17, 7) with m1 at (18, 10).
				ghostBlock = DropBlock.CreateBlock (BLOCK_TYPE.STANDARD, (int)FRAME.SHIP, new int[][]{new int[]{0,1,0},new int[]{1,1,1}}, 1, 1);
				ghostBlock.SetPos (17, 7);
				StartCoroutine ("Blink");
				InputGame.I.inputEnabled = true;
				m1 = Marker.Create (18, 10);

				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubbleComputer);
				InputGame.I.leftRightLocked = false;
				GameSim.I.mode = MODE.MODE_BLOCK_FALL;
				speechBubble1.GetComponent<GuiSpeechBubble> ().confirmRequired = false;
				speechBubbleComputer.GetComponent<GuiSpeechBubble> ().confirmRequired = false;
				// Left/right is unlocked and blocks fall once the tip is confirmed. The loop ends
				// only when desiredPos becomes Vector2.one. This method sets desiredPos only to
				// target cells, so that change comes from outside it.
				while (BlockField.BF.desiredPos != Vector2.one) {
					if (flagBlockFailed) {
						flagBlockFailed = false;
						ScriptUtils.HideBubble (speechBubbleComputer);
						ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.rotatefail"));
					}
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble1);
				
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;
				speechBubble2.GetComponent<GuiSpeechBubble> ().confirmRequired = true;
				speechBubbleComputer.GetComponent<GuiSpeechBubble> ().confirmRequired = true;
				StopCoroutine ("Blink");
				Destroy (ghostBlock.gameObject);
				Destroy (m1);
				m1 = null;
				// Clears the tutorial display, and the computer returns looking at the centre in a
				// happy mood for its response.
				SpaceshipTutDisplay.Show (TUT_FRAME.EMPTY);
				BoardComputer.I.Activate();
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
				BoardComputer.I.StartSpeaking(7);
				BoardComputer.I.SetMood(BoardComputer.MOOD.HAPPY);
										
				ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.response2"));
				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.LEFT);
				ScriptUtils.HideBubble (speechBubbleComputer);
				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.player.wondering4"));
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
				ScriptUtils.HideBubble (speechBubble2);
				InputGame.I.inputEnabled = false;
				BoardComputer.I.StartSpeaking(30);
				BoardComputer.I.SetMood(BoardComputer.MOOD.HAPPY);
				ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.order4"));

				yield return new WaitForSeconds (0.5f);
				// Markers point at the items picked at cells (13, 9) and (14, 8), the targets of
				// the aiming step.
				m1 = Marker.Create (0, 1, Item.PickItemAt (13, 9));
				m2 = Marker.Create (0, 1, Item.PickItemAt (14, 8));
				
				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubbleComputer);
				ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.player.wondering5"));
				while (!ScriptUtils.BubbleFinished (speechBubble2)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble2);
				
				BoardComputer.I.Hide ();
				SpaceshipTutDisplay.Show (TUT_FRAME.AIM);
				speechBubbleComputer.GetComponent<GuiSpeechBubble> ().confirmRequired = false;
				ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.order4c"));
				// Aiming step: input on, trajectories unlocked and guns set up for aiming. The
				// computer's instruction does not wait for confirmation.
				InputGame.I.inputEnabled = true;
				Trajectory.locked = false;
				GameSim.I.InitAimGuns ();
				
				// Waits until the inventory holds an item. If GameSim drops back to MODE_MOVE_GUNS
				// first, the shot collected nothing. Aiming and trajectories are then restarted
				// and the commander's line shows for 3 s.
				while (ItemBar.INVENTAR.IsEmpty()) {
					if (GameSim.I.mode == MODE.MODE_MOVE_GUNS) {
						ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.itemmissed"));
						GameSim.I.InitAimGuns ();
						GunUtils.I.DrawTrajectories ();
						yield return new WaitForSeconds (3f);
						ScriptUtils.HideBubble (speechBubble1);
					}
					yield return null;
				}

				ScriptUtils.HideBubble (speechBubbleComputer);

				InputGame.I.inputEnabled = false;
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;

				yield return new WaitForSeconds (1f);
				SpaceshipTutDisplay.Show (TUT_FRAME.EMPTY);
				BoardComputer.I.Activate();
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
				BoardComputer.I.StartSpeaking(10);
				// Confirmation is required again, and the computer announces the collected item
				// after a 1 s pause.
				speechBubbleComputer.GetComponent<GuiSpeechBubble> ().confirmRequired = true;
				ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.itemcollected"));
				
				yield return new WaitForSeconds (1f);
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.LEFT);
				
				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubbleComputer);
				
				// Allows one gun-moving round by queuing MODE_MOVE_GUNS behind MODE_WAIT. The
				// coroutine waits for GameSim to report MODE_NEXTROUND, then freezes the game
				// again.
				GameSim.I.nextMode = MODE.MODE_MOVE_GUNS;
				GameSim.I.mode = MODE.MODE_WAIT;
				
				while (GameSim.I.mode != MODE.MODE_NEXTROUND) {
					yield return null;
				} 
				
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;
				
				Trajectory.locked = true;
				
				computer.LookAt (BoardComputer.EYEPOS.CENTER_TOP);
				ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.itembarhint"));
				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				computer.LookAt (BoardComputer.EYEPOS.CENTER);
				ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.itemupgrade"));
					
				yield return new WaitForSeconds (1f);

				// Marker two rows above the player, removed later once the player is past column
				// 10.
				m1 = Marker.Create (player.GetGX(), player.GetGY () + 2);
				BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);

				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				
				ScriptUtils.HideBubble (speechBubbleComputer);
				
				// Item-upgrade step. Block placement targets the player's cell, and the loop below
				// re-targets desiredPos every frame so the target follows the player as they move.
				GameSim.I.nextMode = MODE.MODE_SET_BLOCKS;
				
				BlockField.BF.desiredPos = new Vector2 (player.GetGX (), player.GetGY ());
				BlockField.BF.desiredPosObserver = gameObject;
				InputGame.I.inputEnabled = true;
				
				yield return new WaitForSeconds (1f);
				// Cleared after the 1 s settle so that only a success reported during the loop is
				// acted on.
				flagBlockSuccess = false;
				
				// Ends once NoticeCollectItem has counted noticed down to 0. A failed placement
				// shows the commander's line for 3 s. A success re-registers this object as
				// observer and removes m1 if the player is past column 10.
				while (SpaceShip.noticed > 0) {
					if (flagBlockFailed) {
						flagBlockFailed = false;
						ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.itemupgradefail"));
						yield return new WaitForSeconds (3f);
						ScriptUtils.HideBubble (speechBubble1);
					}
					if (flagBlockSuccess) {
						flagBlockSuccess = false;
						BlockField.BF.desiredPosObserver = gameObject;
						if (player.GetGX() > 10 && m1 != null){
							Destroy (m1.gameObject);
							m1 = null;
						}
					}
					BlockField.BF.desiredPos = new Vector2 (player.GetGX (), player.GetGY ());
					yield return null;
				}

				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;

				InputGame.I.inputEnabled = false;
				GunUtils.I.RemoveTrajectories ();
				
				while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
					yield return null;
				}
				
				speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.HideBubble (speechBubbleComputer);
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.hurryup"));
				
				while (!ScriptUtils.BubbleFinished (speechBubble1)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble1);

				// Gives the player one full gun-moving round by refilling the move counter, and
				// waits until the round ends.
				GameSim.I.mode = MODE.MODE_MOVE_GUNS;
				BlockField.BF.currentMoveCounter = GameSim.I.numMovesPerRound;
				
				while (GameSim.I.mode != MODE.MODE_NEXTROUND) {
					yield return null;
				}
			} else {
				// Short branch taken when debugShortcut is set. It places the camera, commander
				// and player directly, activates the computer and item bars, fades the cargo
				// foregrounds and sets the block grid's x to 13, with no dialogue.
				yield return new WaitForSeconds (0.5f);
				InputGame.I.inputEnabled = true;
				ChangeMainCameraX (32.93399f);
				commander.g.TurnLeft ();
				commander.g.b.SetPos (36, 14);
				BoardComputer.I.Activate ();
				ItemBar.ActivateItembars ();
				player.g.b.SetPos (18, 10);
				StartCoroutine (FadeOut (GameObject.Find ("CargoFGTex").gameObject, shipFadeTime));
				StartCoroutine (FadeOut (GameObject.Find ("CargoFGTex2").gameObject, shipFadeTime));
				BlockField.gridPos.x = 13;
			}

			// Both branches join here: the drone sequence starts with gameplay frozen and
			// trajectories locked.
			wutzi.StopAniEatLoop();
			Trajectory.locked = true;
			GameSim.I.mode = MODE.MODE_WAIT;
			GameSim.I.nextMode = MODE.MODE_WAIT;
			
			yield return new WaitForSeconds (1f);
			
			// A "!!!" over the drone, shown for 0.7 s without confirmation while the computer
			// looks right.
			ScriptUtils.PrepareBubble (speechBubble4, "!!!", GuiSpeechBubble.TipMode.CENTER, drone.gameObject, GuiSpeechBubble.Mode.BLUE, false);
			
			yield return new WaitForSeconds (0.2f);
			BoardComputer.I.LookAt(BoardComputer.EYEPOS.RIGHT);
			yield return new WaitForSeconds (0.5f);
			ScriptUtils.HideBubble (speechBubble4);
			speechBubble1.GetComponent<GuiSpeechBubble> ().confirmRequired = false;
			
			// Drone flight path of 19 unit steps: three up, two right, one down, one zero step,
			// one up, then eleven left. The net move is 9 left and 3 up.
			List<Vector2> l = new List<Vector2>();
			l.Add(new Vector2(0, 1));
			l.Add(new Vector2(0, 1));
			l.Add(new Vector2(0, 1));
			l.Add(new Vector2(1, 0));
			l.Add(new Vector2(1, 0));
			l.Add(new Vector2(0, -1));
			l.Add(new Vector2(0, 0));
			l.Add(new Vector2(0, 1));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			l.Add(new Vector2(-1, 0));
			drone.flyQueue = l;
			drone.g.Activate(false);
			yield return new WaitForSeconds (1f);
			
			computer.SetMood(BoardComputer.MOOD.WONDER);
			yield return new WaitForSeconds (2.5f);
			ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.dronestart"));
			yield return new WaitForSeconds (2f);
			drone.EatChips ();
			computer.SetMood(BoardComputer.MOOD.HAPPY);
			yield return new WaitForSeconds (1f);
			speechBubble1.GetComponent<GuiSpeechBubble> ().confirmRequired = true;
			ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.orderdronekill"));
			while (!ScriptUtils.BubbleFinished (speechBubble1)) {
				yield return null;
			}
			ScriptUtils.HideBubble (speechBubble1);
			speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;
			BoardComputer.I.StartSpeaking(15);
			computer.SetMood(BoardComputer.MOOD.SAD);
			BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
			ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.answerdronekill"), GuiSpeechBubble.TipMode.CENTER, computer.gameObject, GuiSpeechBubble.Mode.BLUE, true);
			
			while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
				yield return null;
			}
			ScriptUtils.HideBubble (speechBubbleComputer);
			
			BoardComputer.I.LookAt(BoardComputer.EYEPOS.RIGHT);
			// The Gun labelled Drony carries isEnemy and the dodge moves used in the shooting
			// loop. drone holds its Drone component for animations and fly queues.
			Gun drony = GunUtils.I.FindByLabel ("Drony");	
			
			bool dodged;
			// Shooting loop, repeated until a bullet hits a TNT tile. Drony counts as an enemy
			// only while the player aims. Once GameSim reaches MODE_PROCESS_BULLETS, input and
			// gameplay freeze and the loop waits for the hit report.
			while (true) {
				InputGame.I.inputEnabled = true;
				drony.isEnemy = true;
				Trajectory.locked = false;

				GameSim.I.InitAimGuns ();		
				GunUtils.I.DrawTrajectories ();
				while (GameSim.I.mode != MODE.MODE_PROCESS_BULLETS) {
					yield return null;
				} 
				
				InputGame.I.inputEnabled = false;
				GameSim.I.mode = MODE.MODE_WAIT;
				GameSim.I.nextMode = MODE.MODE_WAIT;
				drony.isEnemy = false;
				
				dodged = false;
				// Registers this object for the next hit and clears the previous tile id.
				// BlockHitMessage stores the id and unregisters, so each pass records at most one
				// hit.
				Block.observer = gameObject;
				blockHitTileID = 0;
				int playerAngleID = player.GetAngleID();
				// Angle IDs 18 and 19 wait only 0.2 s before the dodge; every other angle waits
				// 0.5 s.
				float delay = 0.5f;
				if (playerAngleID == 18 ||  playerAngleID == 19) delay = 0.2f;
				yield return new WaitForSeconds (delay);
				// At angle IDs 14 to 15 Drony dodges right, and at 18 to 19 it dodges up. dodged
				// records that a dodge happened.
				if (playerAngleID >= 14 && playerAngleID <= 15) {
					drony.FlyRight();
					dodged = true;
				} else if (playerAngleID == 18 || playerAngleID == 19) {
					drony.FlyUp ();
					dodged = true;
				}
				// A tile id of 0 means no hit has been reported yet. Any non-zero tile other than
				// TNT shows the commander's fail line and starts another aim.
				while (blockHitTileID == 0) {
					yield return null;
				}
				if (blockHitTileID == (int)FRAME.TNT) break;

				yield return new WaitForSeconds (0.5f);
				speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
				ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.dronehitfail"));
				while (!ScriptUtils.BubbleFinished (speechBubble1)) {
					yield return null;
				}
				ScriptUtils.HideBubble (speechBubble1);
			}

			GunUtils.I.RemoveCrosshair();
			GameSim.I.mode = MODE.MODE_WAIT;
			GameSim.I.nextMode = MODE.MODE_WAIT;
			yield return new WaitForSeconds (0.7f);
			// The camera shake is kept in shakeObject and stopped once the breach is sealed. Later
			// shakes are stored in the same variable.
			Shake shakeObject = Shake.Create(Camera.main.gameObject, 0.03f, 0f, SHAKE_TYPE.TWO_D, 100);
			ParticleSystem holeParticals = GameObject.Find("LeakParticle").GetComponent<ParticleSystem>();
			holeParticals.Play();
			// Damage path: four diagonal zigzag steps right, then one down. If Drony did not
			// dodge, one more step right is added, so it ends 4 or 5 cells right and 1 down of
			// where it started.
			drone.flyQueue = new List<Vector2>(){new Vector2(1,-1), new Vector2(1,1), new Vector2(1,-1), new Vector2(1,1) ,new Vector2(0,-1)};
			if (!dodged) drone.flyQueue.Add (new Vector2(1,0));
			drone.StartDamageAni();
			drone.StartFlyQeue(1f);
			drone.StopEatingChips();

			
			yield return new WaitForSeconds(0.5f);
			SpaceshipLight.StartRedAlert();				
			SoundManager.I.PlaySound(SOUND_ID.Alert, SOUND_ID.Alert_vol, true);
			SoundManager.I.FadeOutMusic();
			
			// The three decoration drones leave GunUtils.I.guns before HoleAni tweens them into
			// the breach.
			GunUtils.I.guns.Remove(drone1);
			GunUtils.I.guns.Remove(drone2);
			GunUtils.I.guns.Remove(drone3);
			// Waits for GameSim to leave MODE_WAIT, which this method does not do itself, before
			// the sparks and the hole animation start.
			while (GameSim.I.mode == MODE.MODE_WAIT) {
				yield return null;
			}
			
			yield return new WaitForSeconds(0.7f);
			
			GameObject sparks = GameObject.Find("Sparks");
			sparks.GetComponent<ParticleSystem>().Play();
			
			// The block at cell (29, 6) is fetched now and hit for 10 damage much later, when the
			// chips are dropped.
			Block block = BlockField.GetCell(29, 6).block.GetComponent<Block>();
			
			drone.StopDamageAni();
			drone.StartInDangerAni();
			// HoleAni runs alongside the dialogue and sends nearby blocks and the decoration
			// drones into the hole.
			StartCoroutine("HoleAni");
			
			
			yield return new WaitForSeconds(1f);
			
			ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.tnthit"));
			while (!ScriptUtils.BubbleFinished (speechBubble1)) {
				yield return null;
			}
			
			GameSim.I.mode = MODE.MODE_WAIT;
			GameSim.I.nextMode = MODE.MODE_WAIT;
			
			// Trajectories are removed and locked before the hull-breach order is given.
			GunUtils.I.RemoveTrajectories();
			Trajectory.locked = true;
			speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
			speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
			ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.hullbreach"));
			
			while (!ScriptUtils.BubbleFinished (speechBubble1)) {
				yield return null;
			}
			ScriptUtils.HideBubble (speechBubble1);

			InputGame.I.inputEnabled = false;
			
			// Fill-the-gap step: a new sequence with shape 6 and target (25, 6), set up the same
			// way as the first block exercise.
			GameSim.I.mode = MODE.MODE_NULL;
			GameSim.I.readyForNextRound = true;
			GameSim.I.InitNewSequence ();
			
			BlockField.BF.desiredPos = new Vector2 (25, 6);
			BlockField.BF.desiredPosObserver = gameObject;
			BlockField.nextBlockShape = 6;
			GameSim.I.AddNextBlock ();
			GameSim.I.UpdateMode ();
			
			
			// For 0.5 s the ghost is refreshed every frame while the new sequence runs, about 30
			// refreshes at 60 frames per second. The game is then frozen for the computer's help.
			float throwTimer = 0.5f;
			while (throwTimer > 0) {
				throwTimer -= Time.deltaTime;
				BlockField.BF.UpdateGhost ();
				yield return null;
			}
			
			
			GameSim.I.mode = MODE.MODE_WAIT;
			GameSim.I.nextMode = MODE.MODE_WAIT;
			
			speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;
			BoardComputer.I.StartSpeaking(10);
			BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
			ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.help"));
			
			yield return new WaitForSeconds (1.5f);
			
			// The ghost is shape 6 passed through MathUtils.Rotate2DArray, placed at (25, 6) with
			// m1 at (25, 7).
			ghostBlock = DropBlock.CreateBlock (BLOCK_TYPE.STANDARD, (int)FRAME.SHIP, MathUtils.Rotate2DArray((int[][])BlockField.BLOCK_SHAPES[6].Clone()), 1, 1);
			ghostBlock.SetPos (25, 6);

			StartCoroutine ("Blink");
			m1 = Marker.Create (25, 7);
			
			while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
				yield return null;
			}
			
			ScriptUtils.HideBubble (speechBubbleComputer);
			
			BoardComputer.I.LookAt(BoardComputer.EYEPOS.RIGHT);
			
			GameSim.I.mode = MODE.MODE_SET_BLOCKS;
			InputGame.I.inputEnabled = true;
			// Trajectories are removed and locked on every frame, so no aim lines appear during
			// placement. The loop ends when desiredPos becomes Vector2.one.
			while (BlockField.BF.desiredPos != Vector2.one) {
				GunUtils.I.RemoveTrajectories ();
				GunUtils.I.lockTrajectories = true;
				if (flagBlockFailed) {
					flagBlockFailed = false;
					speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
					ScriptUtils.HideBubble (speechBubbleComputer);
					ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.fillgapfail"));
				}
				yield return null;
			}
			ScriptUtils.HideBubble (speechBubble1);
			
			GameSim.I.mode = MODE.MODE_WAIT;
			GameSim.I.nextMode = MODE.MODE_WAIT;
			StopCoroutine ("Blink");
			
			Destroy (ghostBlock.gameObject);
			Destroy (m1.gameObject);
			m1 = null;
							
			// The leak emitter is narrowed to 0.18 on x and moved to local x 24.7 before stopping.
			// It plays from there again when the patch is broken.
			holeParticals.transform.localScale = new Vector3(0.18f, 1f, 1f);
			Vector3 newPos = holeParticals.transform.localPosition;
			newPos.x = 24.7f;
			holeParticals.transform.localPosition = newPos;
			holeParticals.Stop();
			drone.StopInDangerAni();
			shakeObject.Stop();
			SpaceshipLight.StopRedAlert();
			
			SoundManager.SM.StopSound(SOUND_ID.Alert, 0.5f);
			BoardComputer.I.SetMood(BoardComputer.MOOD.HAPPY);
			BoardComputer.I.LookAt(BoardComputer.EYEPOS.CENTER);
			yield return new WaitForSeconds(0.1f);
			SoundManager.SM.PlaySound(SOUND_ID.Bing, SOUND_ID.Bing_vol, false);
			yield return new WaitForSeconds (1f);

			// Alarm, shake and red light are off here, so the computer's success line requires
			// confirmation.
			speechBubbleComputer.GetComponent<GuiSpeechBubble>().confirmRequired = true;

		
			ScriptUtils.HideBubble (speechBubble1);
			ScriptUtils.PrepareBubble (speechBubbleComputer, MsgUtils.I.Msg ("ship.tutorial.computer.madeit"));
			
			while (!ScriptUtils.BubbleFinished (speechBubbleComputer)) {
				yield return null;
			}
			
			ScriptUtils.HideBubble (speechBubbleComputer);
			
			// The captain is placed at (39, 10) and walks 2 steps left. Wutzi is moved to (61, 8),
			// raised 0.25 units and given its captain frame for the cut-in shown later.
			captain.g.ignorePhysics = true;
			captain.g.TurnLeft ();
			captain.g.b.SetPos (39, 10);
			captain.g.b.SetPos (39, 10);
			captain.g.steps = 2;
			captain.g.MoveLeft ();
			wutzi.g.b.SetPos (61, 8);
			Vector3 wutziPos = wutzi.transform.position;
			wutziPos.y += 0.25f;
			wutzi.transform.position = wutziPos;
			wutzi.SetFrame (WUTZI_FRAME.CAPTAIN);
			
			// Waits until the captain reaches column 37 or less before the computer looks right.
			while (captain.g.b.GetGX() > 37) {
				yield return null;
			}
			BoardComputer.I.LookAt(BoardComputer.EYEPOS.RIGHT);
			
			yield return new WaitForSeconds (1f);
			
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.wherechips"), GuiSpeechBubble.TipMode.RIGHT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, true);
			
			yield return new WaitForSeconds (1f);
			
			while (!ScriptUtils.BubbleFinished (speechBubble2)) {
				yield return null;
			}
			
			ScriptUtils.HideBubble (speechBubble2);
			
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.player.door"), GuiSpeechBubble.TipMode.LEFT, player.gameObject, GuiSpeechBubble.Mode.WHITE, true);
			
			while (!ScriptUtils.BubbleFinished (speechBubble2)) {
				yield return null;
			}
			
			ScriptUtils.HideBubble (speechBubble2);
			
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.givebackchips"), GuiSpeechBubble.TipMode.RIGHT, captain.gameObject, GuiSpeechBubble.Mode.WHITE, true);
			
			yield return new WaitForSeconds (1f);
			
			while (!ScriptUtils.BubbleFinished (speechBubble2)) {
				yield return null;
			}
			
			ScriptUtils.HideBubble (speechBubble2);
			
			Emo.Create (EMO_TYPE.SWEATDROP, drone.gameObject, EMO_ALIGN.LEFT);
			
			yield return new WaitForSeconds (2.3f);
			
			// Spawns chips one cell below Drony as a primary goal item.
			Block chipItem = Item.Create ((int)ITEM.CHIPS, drony.GetGX (), drony.GetGY () - 1, BlockField.BF.gameObject, true);
			chipItem.GetComponent<Item>().goalType = GOAL_TYPE.PRIMARY;
			SoundManager.SM.PlaySound (SOUND_ID.Collect, SOUND_ID.Collect_vol, false);
			
			yield return new WaitForSeconds (0.25f);
			// Hits the block saved earlier at (29, 6). The sparks stop and the leak, red alert and
			// alarm restart.
			block.Hit(10, player.g, false, true);
			
			GameObject.Find ("Sparks").GetComponent<ParticleSystem> ().Stop ();
			holeParticals.Play ();
			SpaceshipLight.StartRedAlert ();
			SoundManager.I.PlaySound (SOUND_ID.Alert, SOUND_ID.Alert_vol, true);
			
			computer.SetMood(BoardComputer.MOOD.SAD);
			
			yield return new WaitForSeconds (0.25f);
			yield return new WaitForSeconds (0.4f);
			// The chips slide to x = hole + 1 = 29 over 4 s, and 3.5 s after this call they drop
			// to y 0 over 0.3 s.
			iTween.MoveTo (chipItem.gameObject, iTween.Hash ("x", hole + 1, "time", 4, "easetype", "easeInQuad"));
			yield return new WaitForSeconds (1.5f);
			captain.g.MoveLeft();
			yield return new WaitForSeconds (0.5f);
			
			drony.FlyLeft();
			
			yield return new WaitForSeconds (0.5f);
			
			// The captain's sliding line needs no confirmation, so it plays while the chips keep
			// moving.
			speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.chipssliding"));
			BoardComputer.I.SetMood(BoardComputer.MOOD.NORMAL);
			
			yield return new WaitForSeconds (1.5f);
			
			iTween.MoveTo (chipItem.gameObject, iTween.Hash ("y", 0, "time", 0.3f, "easetype", "easeInQuad"));
			
			yield return new WaitForSeconds (0.5f);
			
			speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = true;
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.chipsaway"));
			captain.SetEyeFrame(FRAME_EYES.OFF);
			
			yield return new WaitForSeconds (1.5f);
			while (!ScriptUtils.BubbleFinished (speechBubble2)) {
				yield return null;
			}
			captain.SetEyeFrame(FRAME_EYES.DEFAULT);
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.freeships"));
			
			while (!ScriptUtils.BubbleFinished (speechBubble2)) {
				yield return null;
			}
			 
			ScriptUtils.HideBubble (speechBubble2);
			chipItem.GetComponent<Item>().Remove();
			speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;	
			ScriptUtils.HideBubble (speechBubbleComputer);
			ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.flying"));
			
			while (!ScriptUtils.BubbleFinished (speechBubble1)) {
				yield return null;
			}
			
			ScriptUtils.HideBubble (speechBubble1);
			speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = true;	
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.copilot"));
			
			yield return new WaitForSeconds (1.3f);
			
			captain.g.label = "Crew_Captain";
			captain.g.TurnRight();
			yield return new WaitForSeconds (0.5f);
			commander.g.TurnRight();
			
			while (!ScriptUtils.BubbleFinished (speechBubble2)) {
				yield return null;
			}
			
			ScriptUtils.HideBubble (speechBubble2);
			
			// Fades to black and waits for the completion callback, so the camera jump to the
			// Wutzi view happens while the screen is black.
			bool aniCompleted = false;
			CameraFade.StartAlphaFade (
				Color.black, false, 0.5f, 0, // fadetyp and time
				delegate {aniCompleted = true;} // callback
			);
			while (!aniCompleted) {
				yield return null;
			}
			
			// Saves the gameplay camera position to restore it after the Wutzi cut-in.
			Vector3 camPos = Camera.main.transform.position;
			ItemBar.DeactivateItembarsQuick();
			SoundManager.I.FadeOutMusic();
			// Close-up near Wutzi's cell (61, 8) with orthographic size 6.
			Camera.main.transform.position = new Vector3 (62.66f, 9, -10);
			Camera.main.orthographicSize = 6;
			CameraFade.StartAlphaFade (
				Color.black, true, 0.5f // fadetyp and time
			);
			
			yield return new WaitForSeconds (1f);
			
			ScriptUtils.PrepareBubble (speechBubble4, MsgUtils.I.Msg ("ship.intro.wutzi.hello"), GuiSpeechBubble.TipMode.LEFT, wutzi.gameObject, GuiSpeechBubble.Mode.PINK, false);
			ScriptUtils.LockBubbleSfx (speechBubble4);
			SoundManager.I.PlaySound (SOUND_ID.WutziBasic, SOUND_ID.WutziBasic_vol, false);
			
			yield return new WaitForSeconds (2f);
			ScriptUtils.HideBubble (speechBubble4);
			yield return new WaitForSeconds (1f);
			
			aniCompleted = false;
			CameraFade.StartAlphaFade (
				Color.black, false, 0.5f, 0, // fadetyp and time
				delegate {aniCompleted = true;} // callback
			);
			while (!aniCompleted) {
				yield return null;
			}
			
			// Restores the saved position and the level's camera size, and starts a light shake.
			Camera.main.transform.position = camPos;
			Camera.main.orthographicSize = BlockLevel.camSize;
			shakeObject = Shake.Create(Camera.main.gameObject, 0.005f, 0f, SHAKE_TYPE.TWO_D, 100);
			CameraFade.StartAlphaFade (
				Color.black, true, 0.5f // fadetyp and time
			);
			// Stops any tween on BlockLevel before the landing rotation is started.
			iTween.Stop(BlockLevel.BL.gameObject);
			
			yield return new WaitForSeconds (1f);
			speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = true;
			ScriptUtils.HideBubble (speechBubbleComputer);
			ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.landing"));
			
			while (!ScriptUtils.BubbleFinished (speechBubble1)) {
				yield return null;
			}
			
			ScriptUtils.HideBubble (speechBubble1);
			// FadeInWorld blends the background over about 65 s, running in parallel with the
			// landing dialogue.
			StartCoroutine ("FadeInWorld");
			shakeObject.Stop();
			shakeObject = Shake.Create(Camera.main.gameObject, 0.005f, -0.0001f, SHAKE_TYPE.TWO_D, 100);
			
			yield return new WaitForSeconds(0.5f);
			
			// Tilts the level, and the ship parented to it, to 10 degrees over 16.5 s.
			iTween.RotateTo (BlockLevel.BL.gameObject, iTween.Hash ("z", 10, "time", 16.5f, "easetype", "easeInOutQuad"));
			speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;
			
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.defendwutzi"));
			
			yield return new WaitForSeconds(2f);
			commander.g.b.SetPos(36, 14);
			commander.g.MoveRight();
			// The captain slides 1 unit left over 4 s, drops 3 units, then slides 6 more units
			// left over 3 s. His transform is finally set directly.
			iTween.MoveBy(captain.gameObject, iTween.Hash("x", -1, "time", 4f, "easetype", "easeInQuad"));
			
			yield return new WaitForSeconds(2f);
			
			yield return new WaitForSeconds(2f);
			iTween.MoveBy(captain.gameObject, iTween.Hash("y", -3, "time", 0.3f, "easetype", "easeInQuad"));
			ScriptUtils.HideBubble(speechBubble2);
			yield return new WaitForSeconds(0.3f);
			SoundManager.I.PlaySound(SOUND_ID.GunStep, SOUND_ID.GunStep_vol, false);
			yield return new WaitForSeconds(0.05f);
			iTween.MoveBy (captain.gameObject, iTween.Hash ("x", -6, "time", 3, "easetype", "easeInQuad"));
			
			yield return new WaitForSeconds(1f);
			speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.sliding"));
			
			yield return new WaitForSeconds(0.5f);
			captain.SetEyeFrame(FRAME_EYES.OFF);
			
			yield return new WaitForSeconds(1.5f);
			
			ScriptUtils.HideBubble(speechBubble2);
			captain.StopRunAni();
			
			SoundManager.I.PlaySound(SOUND_ID.Blop, SOUND_ID.Blop_vol, false);

			// Places the captain tilted 20 degrees, scaled 1.1, at a fixed local position. The
			// leak, red alert and alarm then stop.
			captain.transform.Rotate(new Vector3(0, 0, 20), Space.Self);
			captain.transform.localPosition = new Vector3(28.75f, 6.25f, -0.0004f);
			captain.transform.localScale = new Vector3(1.1f, 1.1f, 1);
			
			holeParticals.Stop();
			SpaceshipLight.StopRedAlert();
			SoundManager.SM.StopSound(SOUND_ID.Alert, 0.5f);
			SoundManager.SM.PlaySound(SOUND_ID.Bing, SOUND_ID.Bing_vol, false);

			yield return new WaitForSeconds(1f);
			speechBubble2.GetComponent<GuiSpeechBubble>().confirmRequired = false;
			ScriptUtils.PrepareBubble (speechBubble2, MsgUtils.I.Msg ("ship.tutorial.captain.inhole"));

			yield return new WaitForSeconds(2f);
			ScriptUtils.HideBubble(speechBubble2);
			
			speechBubble1.GetComponent<GuiSpeechBubble>().confirmRequired = false;
			ScriptUtils.PrepareBubble (speechBubble1, MsgUtils.I.Msg ("ship.tutorial.commander.inhole"));
			
			yield return new WaitForSeconds(5f);
			
			
			aniCompleted = false;
			CameraFade.StartAlphaFade (
				Color.black, false, 0.5f, 0, // fadetyp and time
				delegate {aniCompleted = true;} // callback
			);
			while (!aniCompleted) {
				yield return null;
			}
			
			CameraFade.StartAlphaFade (
				Color.black, true, 0f // fadetyp and time
			);
			shakeObject.Stop();		
			yield return new WaitForSeconds(0.5f);
			GunUtils.I.FindByLabel("Player").DeactivateInfos();
			StartCoroutine (FadeIn (GameObject.Find ("CargoFGTex").gameObject, shipFadeTime));
			StartCoroutine (FadeIn (GameObject.Find ("CargoFGTex2").gameObject, shipFadeTime));
			ScriptUtils.HideBubble (speechBubble1);
			ScriptUtils.HideBubble (speechBubble2);
			
			
			// Final descent: the level rotates to -16 degrees over 4 s and moves 30 units down
			// over 8 s. The camera is set wide at size 22.25 with a strong shake.
			iTween.RotateTo (BlockLevel.BL.gameObject, iTween.Hash ("z", -16, "time", 4, "easetype", "easeInQuad"));
			iTween.MoveBy (BlockLevel.BL.gameObject, iTween.Hash ("y", -30, "time", 8, "easetype", "linear"));
			Camera.main.transform.position = new Vector3(31.14927f, 2, -45.38800f);
			Camera.main.orthographicSize = 22.25f;
			shakeObject = Shake.Create(Camera.main.gameObject, 0.3f, -0.0005f, SHAKE_TYPE.TWO_D, 100);
			
			// The star field is paused and moved 10 units right over 10 s.
			StarFieldGame.INSTANCE.Pause();
			iTween.MoveBy(StarFieldGame.INSTANCE.gameObject, iTween.Hash ("x", 10, "time", 10, "easetype", "linear")); 
			
			CameraFade.StartAlphaFade (
				Color.black, true, 2 // fadetyp and time
			);
			yield return new WaitForSeconds(2.5f);
			// Tells the world map to play its intro flight. Music and the intro sound fade out,
			// and WorldmapScene loads when the last fade completes.
			Worldmap.showIntroFly = true;
			SoundManager.SM.FadeOutMusic();
			SoundManager.SM.FadeVolumeTo (SoundManager.SM.GetSoundClip (SOUND_ID.SpaceshipIntro), 0f, 2f);
			CameraFade.StartAlphaFade(Color.black, false, 2f, 0f, delegate {
				Application.LoadLevel ("WorldmapScene");
			});
		}

		/// <summary>
		/// Blinks the ghost block between alpha 0.4 and 0 every 0.5 s until stopped by name.
		/// blinkSwitch is a field, so a later Blink resumes from the phase where the last one
		/// stopped. ghostBlock must exist while it runs, which is why each step stops Blink before
		/// destroying the ghost.
		/// </summary>
		private IEnumerator Blink () {
			while (true) {
				ghostBlock.gameObject.SetAlpha(blinkSwitch ? 0.4f : 0);
				blinkSwitch = !blinkSwitch;
				yield return new WaitForSeconds (0.5f);
			}
		}
		
		/// <summary>
		/// Toggles the object's renderer every 0.5 s, with alpha 1 while it is enabled and 0.4
		/// while it is disabled, until stopped by name.
		/// </summary>
		private IEnumerator BlinkBlock (GameObject go) {
			while (true) {
				go.renderer.enabled = !go.renderer.enabled;
				go.SetAlpha(go.renderer.enabled ? 1.0f : 0.4f);
				yield return new WaitForSeconds(0.5f);
			}
		}

		/// <summary>
		/// Blends both background colours from the current theme to theme 0. t grows by deltaTime /
		/// 65, so the blend takes about 65 s. Color.Lerp clamps t, so the last step past 1 still
		/// lands on the target colours.
		/// </summary>
		private IEnumerator FadeInWorld () {
			float t = 0;
			
			Color bgColor1 = GameManager.GetCurrentTheme ().color1;
			Color bgColor2 = GameManager.GetCurrentTheme().color2;
			
			Color bgColorTarget1 = Theme.themes[0].color1;
			Color bgColorTarget2 = Theme.themes[0].color2;
			
			while (t <= 1) {
				t += Time.deltaTime / 65f;
				GradientBackground.INSTANCE.updateColors (
					Color.Lerp (bgColor1, bgColorTarget1, t),
					Color.Lerp (bgColor2, bgColorTarget2, t)
				);
				yield return null;
			}
		}
		
		/// <summary>
		/// Pans the camera on x from its current position to toX, easing in and out. p advances
		/// linearly at camSpeed times camSpeedFac units per second, and camAnimPer is the fraction
		/// of the distance covered. SmoothStep turns that fraction into the eased x and clamps it
		/// at 1, so the last frame lands on toX. A 15-unit pan at 2 times 4 takes about 15 / 8 =
		/// 1.9 s. camAnimationRunning stays true for the whole pan so callers can wait on it.
		/// </summary>
		public IEnumerator ShowIntroFly (float toX, float camSpeedFac = 1) {
			camAnimationRunning = true;
			float fromX = Camera.main.transform.position.x;
			float dx = Mathf.Abs (toX - fromX);
			float dir = Mathf.Sign (toX - fromX);
			float p = fromX;
			camAnimPer = 0;
			while (camAnimPer <= 1) {
				p += dir * Time.deltaTime * camSpeed * camSpeedFac ;
				camAnimPer = Mathf.Abs (p - fromX) / dx;
				
				float x = Mathf.SmoothStep (fromX, toX, camAnimPer);
				ChangeMainCameraX (x);
				
				yield return null;
			}
			camAnimationRunning = false;
		}

		/// <summary>
		/// Pulls the camera back along z to -60 over about 15 s with a SmoothStep ease, keeping x
		/// and y.
		/// </summary>
		public IEnumerator ShowOutroFly () {
			float t = 0;
			Vector3 posStart = Camera.main.transform.position;
			Vector3 posEnd = posStart;
			posEnd.z = -60;
			
			while (t <= 1) {
				t += Time.deltaTime/ 15f;
				float delta = Mathf.SmoothStep (0f, 1, t);
				
				Camera.main.transform.position = Vector3.Lerp (posStart, posEnd , delta);
				
				yield return null;
			}
		}

		/// <summary>
		/// First leg of the path into the hole. Tweens the object to x = hole - 3 = 25 at 2 units
		/// per second, then iTween calls MoveDownToEdge on this object with the same GameObject.
		/// From x 21 the leg takes |25 - 21| / 2 = 2 s.
		/// </summary>
		public void MoveToEdge (GameObject go) {
			int shift = 3;
			float time = Mathf.Abs(hole - shift - go.transform.position.x) / 2f;
			iTween.MoveTo (go, iTween.Hash ("x", hole - shift, "time", time, "easetype", "easeInQuad", "oncomplete", "MoveDownToEdge", "oncompletetarget", gameObject, "oncompleteparams", go));
		}
		
		/// <summary>
		/// Like MoveToEdge, but stops at x = hole - 5 = 23 and continues with MoveDownToEdge2. That
		/// drops one row and hands over to MoveToEdge, so objects further left step down twice
		/// before reaching the hole.
		/// </summary>
		public void MoveToNextEdge (GameObject go) {
			int shift = 5;
			float time = Mathf.Abs(hole - shift - go.transform.position.x) / 2f;
			iTween.MoveTo (go, iTween.Hash ("x", hole - shift, "time", time, "easetype", "easeInQuad", "oncomplete", "MoveDownToEdge2", "oncompletetarget", gameObject, "oncompleteparams", go));
		}

		/// <summary>
		/// Drops the object one unit in 0.11 s, then hands it to MoveToHole.
		/// </summary>
		public void MoveDownToEdge (GameObject go) {
			iTween.MoveBy (go, iTween.Hash ("y", -1, "time", 0.11f, "easetype", "easeInQuad", "oncomplete", "MoveToHole", "oncompletetarget", gameObject, "oncompleteparams", go));
		}
		
		/// <summary>
		/// Drops the object one unit in 0.11 s, then hands it to MoveToEdge for the next ledge.
		/// </summary>
		public void MoveDownToEdge2 (GameObject go) {
			iTween.MoveBy (go, iTween.Hash ("y", -1, "time", 0.11f, "easetype", "easeInQuad", "oncomplete", "MoveToEdge", "oncompletetarget", gameObject, "oncompleteparams", go));
		}

		/// <summary>
		/// Clears the grid cell under the object's Block component, so the object must have one,
		/// then tweens it to the hole. Objects left of the hole stop at hole - 2 = 26 and all
		/// others at hole = 28. From x 25 the move takes 0.5 s and from x 30 it takes 1 s. SuckOut
		/// runs on arrival.
		/// </summary>
		public void MoveToHole (GameObject go) {
			BlockField.GetCell (go.GetComponent<Block>().GetGX (), go.GetComponent<Block>().GetGY ()).Clear ();
			int shift = 0;
			if (hole - go.transform.position.x > 0) {
				shift = -2;
			}
			float time = Mathf.Abs(hole + shift - go.transform.position.x) / 2f;
			iTween.MoveTo (go, iTween.Hash ("x", hole + shift, "time", time, "easetype", "easeInQuad", "oncomplete", "SuckOut", "oncompletetarget", gameObject, "oncompleteparams", go));
		}
		
		/// <summary>
		/// Drops the object to y 0 in 0.3 s and destroys it after 0.5 s, so the tween has ended
		/// before the object is removed.
		/// </summary>
		public void SuckOut (GameObject go) {
			iTween.MoveTo (go, iTween.Hash ("y", 0, "time", 0.3f, "easetype", "easeInQuad"));
			Destroy (go, 0.5f);
		}
		
		/// <summary>
		/// Raises the flag the block-placing loops poll. Each loop clears it after showing its fail
		/// line, so one report gives one bubble.
		/// </summary>
		private void FlagBlockFailed () {
			flagBlockFailed = true;
		}
		
		/// <summary>
		/// Raises the flag the item-upgrade loop polls to re-register this object as observer and
		/// possibly remove m1.
		/// </summary>
		private void FlagBlockSuccess () {
			flagBlockSuccess = true;
		}

		/// <summary>
		/// Stores the hit tile id for the shooting loop and clears Block.observer. No later hit
		/// overwrites the id until the loop registers this object again.
		/// </summary>
		private void BlockHitMessage (int tileID) {
			blockHitTileID = tileID;
			Block.observer = null;
		}

		/// <summary>
		/// Spins the object 2 degrees about its local z each step, at most once per frame, until
		/// stopped.
		/// </summary>
		private IEnumerator RollAround (GameObject go) {
			while (true) {
				go.transform.Rotate(new Vector3(0, 0, 2), Space.Self);
				yield return new WaitForSeconds (0.01f);
			}
		}

		/// <summary>
		/// State shared between the coroutine and its helpers. blinkSwitch is Blink's phase; the
		/// two flags and blockHitTileID are reports that the coroutine's loops poll and reset.
		/// </summary>
		private bool blinkSwitch = false;
		private bool flagBlockFailed = false;
		private bool flagBlockSuccess = false;
		private int blockHitTileID = 0;
		
		/// <summary>
		/// Slides the prompt left 0.08 units per step while it is right of x 60, then holds it
		/// there. Once spaceBarPressed is set it slides again until x falls below 0, where it stops
		/// itself. WaitForSeconds(0.01) resumes at most once per frame, so the actual speed follows
		/// the frame rate.
		/// </summary>
		private IEnumerator HandlePressSpaceBarAni () {
			while (true) {
				Vector3 pos = pressSpaceBar.transform.position;
				if (pos.x > 60 || spaceBarPressed) {
					pos.x -= 0.08f;
					pressSpaceBar.transform.position = pos;
				}
				if (pos.x < 0) {
				 	StopCoroutine("HandlePressSpaceBarAni");
				}
				yield return new WaitForSeconds(0.01f);
			}
		}

		/// <summary>
		/// Runs a single timed pass, since isActive is cleared at the end. Blocks at fixed grid
		/// cells near the breach and the three decoration drones are sent along the edge or hole
		/// paths in waves, with the drones' thought bubbles in between. The waits add up to 4.7 s.
		/// Each cell is checked for a block before moving it; the drones are moved without a check.
		/// </summary>
		private IEnumerator HoleAni () {
			bool isActive = true;
			while (isActive) {
				GameObject box1 = BlockField.GetCell (30, 7).block;
				if (box1 != null) {
					MoveToHole (box1);
				}
				if (BlockField.GetCell(24, 7).block != null) {
					MoveToEdge (BlockField.GetCell(24, 7).block);
				}
				MoveToHole (drone1.gameObject);
				yield return new WaitForSeconds (0.3f);
				if (BlockField.GetCell (23, 7).block != null) {
					MoveToEdge (BlockField.GetCell(23, 7).block);
				}
				if (BlockField.GetCell (23, 8).block != null) {
					MoveToEdge (BlockField.GetCell(23, 8).block);
				}
				
				MoveToHole (drone2.gameObject);
				yield return new WaitForSeconds (0.3f);
				
				if (BlockField.GetCell (22, 8).block != null) {
					MoveToNextEdge (BlockField.GetCell(22, 8).block);
				}
				MoveToHole (drone3.gameObject);
				
				
				GameObject box2 = BlockField.GetCell (38, 7).block;
				if (box2 != null) {
					MoveToHole (box2);
				}
				yield return new WaitForSeconds (0.8f);
				
				if (BlockField.GetCell (21, 8).block != null) {
					MoveToNextEdge (BlockField.GetCell(21, 8).block);
				}
				ScriptUtils.PrepareBubble (speechBubble4, MsgUtils.I.Msg ("ship.tutorial.drone.wondering1"), GuiSpeechBubble.TipMode.LEFT, drone1.gameObject, GuiSpeechBubble.Mode.BLUE_THINK, false);
				yield return new WaitForSeconds (0.3f);
				
				if (BlockField.GetCell (19, 8).block != null) {
					MoveToNextEdge (BlockField.GetCell(19, 8).block);
				}
				yield return new WaitForSeconds (1.5f);
				ScriptUtils.PrepareBubble (speechBubble4, MsgUtils.I.Msg ("ship.tutorial.drone.wondering2"), GuiSpeechBubble.TipMode.LEFT, drone3.gameObject, GuiSpeechBubble.Mode.BLUE_THINK, false);
				yield return new WaitForSeconds (1.5f);
				ScriptUtils.HideBubble (speechBubble4);
				isActive = false;
				yield return null;
			}
			StopCoroutine("HoleAni");
		}
}
