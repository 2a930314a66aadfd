/*
 * A singleton character built from face, mouth and eye sprites, plus an optional mobile unit with
 * a head, flickering lines and three drones. Awake registers the instance and wires the child
 * sprites, and Start hides it, so Activate must be called before anything shows. Position is kept
 * as grid cells in gx/gy. The fly methods tween the transform and end in OnFlyFinish, which
 * restarts the breathing loop and fires a one-shot callback. Mood picks face and mouth frames by
 * enum name, and the Speak, Flicker, RandomFlicker, Blink and FlickerLines coroutines drive the
 * idle animation.
 */
using UnityEngine;
using System.Collections;
using System;

public class BoardComputer : MonoBehaviour {
	
	// FRAMES
	public enum BCM_FRAME {
		/// <summary>
		/// Frame numbers in the BOARDCOMPUTER_MOBILE atlas, used for the head and the lines
		/// sprites.
		/// </summary>
		BASE 		= 1,
		LINES		= 4
	}
	
	/// <summary>
	/// Member names must be "FACE_" or "MOUTH_" plus a MOOD name, because UpdateFaceFrame and
	/// UpdateMouthFrame look them up with Enum.Parse. For example, MOOD.SAD resolves to FACE_SAD =
	/// 3 and MOUTH_SAD = 8. A MOOD added without both matching members makes Parse throw.
	/// </summary>
	public enum FRAME {
		FACE_NORMAL = 1,
		FACE_OFF  	= 2,
		FACE_SAD	= 3,
		FACE_HAPPY	= 4,
		FACE_ANGRY	= 5,
		MOUTH_NORMAL = 6,
		MOUTH_OFF	= 7,
		MOUTH_SAD	= 8,
		MOUTH_HAPPY	= 9,
		MOUTH_ANGRY	= 10,
		FACE_WONDER = 11,
		MOUTH_WONDER = 16,
		EYES		= 20
	}
	
	public enum MOOD{
		OFF,
		NORMAL,
		SAD,
		HAPPY,
		ANGRY,
		WONDER
	}
	
	public enum EYEPOS {
		LEFT, CENTER, RIGHT, LEFT_TOP, CENTER_TOP, RIGHT_TOP
	}
	
	/// <summary>
	/// Set in Awake, so the most recently awoken instance wins; static callers must check it for
	/// null.
	/// </summary>
	public static BoardComputer I;
	
	// CALLBACK
	public Action onFlyFinishCallback;
	
	// PROPERTIES
	public bool isActive = false;			// indicates if it is enabled to show - NOT the GAMEOBJECT !
	/// <summary>
	/// Set false when any fly method starts and true in OnFlyFinish.
	/// </summary>
	public bool hasFlightFinished = false;	// indicates if it is moving around
	private bool inMobileUnit = false;      // indicates if BC is sitting in the mobile unit
	public bool isBreathing = false;		// indicates if the body does the up/down breathing ani
	
	// POS IN GRID
	public int gx;
	public int gy;
	
	// COMPONENTS
	public Manual manual;
	private Spritemap face;
	private Spritemap mouth;
	private Spritemap eyes;
	private Spritemap head;
	private Spritemap lines;
	
	private GameObject mobileUnit;
	
	private Drone drone1;
	private Drone drone2;
	private Drone drone3;
	
	// CONSTANTS
	private float EYE_MAX_X = 0.13f;
	private float EYE_MAX_Y = 0.2f;
	/// <summary>
	/// Total breathing travel, so the body swings between gy - 0.2 and gy + 0.2, taking 4 s per
	/// half.
	/// </summary>
	private float BODY_ANI = 0.4f;
	private float BODY_ANI_TIME = 4f;
	/// <summary>
	/// Grid cells flown per second, e.g. 8 cells take 8 / 4 = 2 s.
	/// </summary>
	private float flySpeedDiv = 4f;
	private int ANI_BLINK;
	private string speechBubbleSfx = "SpeechBubble3";
	private Vector3 droneHidingPos = new Vector3(1.5f, -1.0f, 1f);
	
	private MOOD mood = MOOD.OFF;
	private int speakCnt;
	
	// CREATES BOARD COMPUTER AT THE BOTTOM OF THE SCREEN
	public static BoardComputer Create() {
		// The prefab is parented under the BlockField; only this path sets inMobileUnit, which
		// decides how Activate looks.
		GameObject go = (GameObject)Instantiate(Resources.Load(GunUtils.I.PATH + "BoardComputer"));
		BoardComputer b = go.GetComponent<BoardComputer>();
		b.transform.parent = BlockField.I.gameObject.transform;
		b.inMobileUnit = true;
		return b;
	}
	
	// ----------------------------------------------------------------------------
	
	public static void ShowGameOverReaction(BoardComputer.EYEPOS eyepos = BoardComputer.EYEPOS.CENTER) {
		if(I != null) {
			I.LookAt(eyepos);
			I.SetMood(BoardComputer.MOOD.SAD);
		}
	}
	
	public void SetPos(int gx, int gy) {
		this.gx = gx;
		this.gy = gy;
		JumpToPos();
	}
	
	public int GetGX() {
		return gx;
	}
	
	public int GetGY() {
		return gy;
	}
	
	/// <summary>
	/// Duration is clamped to at least 1 s: going from gx 2 to 3 gives 0.25, so it becomes 1, while
	/// 2 to 10 gives 2 s. It does not stop running tweens first.
	/// </summary>
	public void FlyToX(int gx) {
		hasFlightFinished = false;
		isBreathing = false;
		float t = Mathf.Max(Mathf.Abs(this.gx-gx) / flySpeedDiv, 1f);
		this.gx = gx;
		iTween.MoveTo(gameObject, iTween.Hash("x", gx, "time", t, 
			"easetype", "easeInOutQuad", "oncomplete", "OnFlyFinish", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Unlike FlyToX there is no minimum, so flying to the current gy gives a zero-length tween.
	/// </summary>
	public void FlyToY(int gy) {
		hasFlightFinished = false;
		isBreathing = false;
		float t = Mathf.Abs(this.gy-gy) / flySpeedDiv;
		this.gy = gy;
		iTween.MoveTo(gameObject, iTween.Hash("y", gy, "time", t, 
			"easetype", "easeInOutQuad", "oncomplete", "OnFlyFinish", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Relative move that stops every tween on the object, breathing included, before starting. For
	/// example, gx = -6 with timeMulti 0.5 takes 6 / 4 * 0.5 = 0.75 s.
	/// </summary>
	public void FlyByX(int gx, float timeMulti = 1) {
		hasFlightFinished = false;
		isBreathing = false;
		float t = Mathf.Abs(gx) / flySpeedDiv * timeMulti;
		iTween.Stop(gameObject);
		this.gx += gx;
		iTween.MoveBy(gameObject, iTween.Hash("x", gx, "time", t, 
			"easetype", "easeInOutQuad", "oncomplete", "OnFlyFinish", "oncompletetarget", gameObject));
	}
	
	public void FlyByY(int gy, float timeMulti = 1) {
		hasFlightFinished = false;
		isBreathing = false;
		iTween.Stop(gameObject);
		float t = Mathf.Abs(gy) / flySpeedDiv * timeMulti;
		this.gy += gy;
		iTween.MoveBy(gameObject, iTween.Hash("y", gy, "time", t, 
			"easetype", "easeInOutQuad", "oncomplete", "OnFlyFinish", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Writes local x/y scaled by BLOCK_SIZE but keeps the current world z.
	/// </summary>
	public void JumpToPos() {
		transform.localPosition = new Vector3(gx * BlockField.BLOCK_SIZE, gy * BlockField.BLOCK_SIZE, transform.position.z);	
	}
	
	/// <summary>
	/// The default count of 9999 ticks of 0.13 s acts as talking until something else intervenes.
	/// </summary>
	public void StartSpeaking(int speakCnt = 9999) {
		this.speakCnt = speakCnt;
		StartCoroutine("Speak");
	}
	
	// ----------------------------------------------------------------------------
	
	public void Activate() {
		SetMood(MOOD.NORMAL);
		gameObject.SetVisibility(true);
		mobileUnit.SetVisibility(inMobileUnit);
		isActive = true;
		if(inMobileUnit) {
			drone1.InitBCMode();
			drone2.InitBCMode();
			drone3.InitBCMode();
			// The third drone starts parked at the hiding spot with its particles off, until
			// ActivateThirdDrone.
			drone3.transform.localPosition = droneHidingPos;
			drone3.StopDriveParticle();
			
			StartCoroutine("FlickerLines");
			
			Vector3 pos = transform.position;
			pos.z = BlockField.GetLayer(LAYER.COMPUTER);
			transform.position = pos;
			isBreathing = true;
			MoveBodyDownAni();
		} else {
			// Without the mobile unit, the appearance is an 8-toggle flicker of face, mouth and
			// eyes.
			StartCoroutine("Flicker", 8);
		}
		StartCoroutine("RandomFlicker");
		// The eyes were disabled in Awake and only become visible here.
		eyes.gameObject.renderer.enabled = true;
		StartCoroutine("Blink");
	}
	
	public void ActivateThirdDrone() {
		drone3.StartDriveParticle();
		drone3.transform.localPosition = new Vector3(1.5f, -2.83f, 0.1f);
	}
	
	public void DeactivateThirdDrone() {
		drone3.transform.localPosition = droneHidingPos; 
	}
	
	public void Hide() {
		isActive = false;
		// Setting OFF makes pending blink callbacks and later Flicker calls do nothing.
		mood = MOOD.OFF;
		// Flicker and RandomFlicker keep running; Flicker checks isActive and mood itself.
		StopCoroutine("Blink");
		gameObject.SetVisibility(false);
	}
	
	public void SetMood(MOOD mood) {
		this.mood = mood;
		UpdateFaceFrame();
		UpdateMouthFrame();
	}
	
	/// <summary>
	/// CENTER matches no case and keeps x = y = 0; the non-top positions keep y at 0.
	/// </summary>
	public void LookAt(EYEPOS pos) {
		float x = 0f, y = 0f;
		switch(pos) {
			case EYEPOS.LEFT: 
				x = -EYE_MAX_X; 
				break;
			case EYEPOS.RIGHT: 
				x = EYE_MAX_X; 
				break;
			case EYEPOS.CENTER_TOP: 
				x = 0f;
				y = EYE_MAX_Y;
				break;
			case EYEPOS.LEFT_TOP: 
				x = -EYE_MAX_X;
				y = EYE_MAX_Y;
				break;
			case EYEPOS.RIGHT_TOP: 
				x = EYE_MAX_X; 
				y = EYE_MAX_Y;
				break;
		}
		// A local-space tween of 0.2 s, so the eyes move relative to the face.
		iTween.MoveTo(eyes.gameObject, iTween.Hash("x", x, "y", y, "time", .2f, "isLocal", true, "easetype", "easeInOutQuad"));
	}
	
	// ----------------------------------------------------------------------------
	
	void Awake() {
		I = this;
		face = transform.FindChild("Face").gameObject.GetComponent<Spritemap>();
		mouth = transform.FindChild("Mouth").gameObject.GetComponent<Spritemap>();
		eyes = transform.FindChild("Eyes").gameObject.GetComponent<Spritemap>();
		
		face.Initialize(ATLAS_ID.BOARDCOMPUTER);
		mouth.Initialize(ATLAS_ID.BOARDCOMPUTER);
		eyes.Initialize(ATLAS_ID.BOARDCOMPUTER);
		
		// Everything starts on the OFF frames with the eyes hidden, matching the state Hide leaves
		// behind.
		face.SetFrameNum((int)FRAME.FACE_OFF);
		mouth.SetFrameNum((int)FRAME.MOUTH_OFF);
		eyes.SetFrameNum((int)FRAME.EYES);
		eyes.gameObject.renderer.enabled = false;
		
		// The blink is a non-looping two-tick clip of frame 2, the same number as FACE_OFF; Blink
		// restores the mood frame afterwards.
		ANI_BLINK = face.AddAnim(new int[]{2, 2}, .1f, false);
		
		mobileUnit = transform.FindChild("MobileUnit").gameObject;
		
		head = mobileUnit.transform.FindChild("Head").gameObject.GetComponent<Spritemap>();
		lines = mobileUnit.transform.FindChild("Lines").gameObject.GetComponent<Spritemap>();
		head.Initialize(ATLAS_ID.BOARDCOMPUTER_MOBILE);
		lines.Initialize(ATLAS_ID.BOARDCOMPUTER_MOBILE);
		head.SetFrameNum((int)BCM_FRAME.BASE);
		lines.SetFrameNum((int)BCM_FRAME.LINES);
		
		drone1 = mobileUnit.transform.FindChild("Drone1").gameObject.GetComponent<Drone>();
		drone2 = mobileUnit.transform.FindChild("Drone2").gameObject.GetComponent<Drone>();
		drone3 = mobileUnit.transform.FindChild("Drone3").gameObject.GetComponent<Drone>();
	}
	
	// Use this for initialization
	void Start () {
		// Starts hidden even when created through Create; callers then use Activate.
		Hide();
	}
	
	void OnFlyFinish() {
		// Restarts breathing after a flight only if it is not already running.
		if(!isBreathing) {
			isBreathing = true;
			MoveBodyDownAni();
		}
		hasFlightFinished = true;
		if(onFlyFinishCallback != null) {
			// Copying and clearing the field first means a callback that sets a new one is not
			// wiped out.
			Action ac = onFlyFinishCallback;
			onFlyFinishCallback = null;
			ac();
		}
	}
	
	public void CreateManual() {
		GameObject go = (GameObject)Instantiate(Resources.Load("Manual"));
		go.transform.parent = this.transform;
		go.transform.localPosition = new Vector3(3.127159f, 1.310945f, .01f);
		manual = go.GetComponent<Manual>();
	}
	
	public void HideManual() {
		manual.Finish();
		// Destruction is delayed 1.5 s after Finish is called.
		Destroy(manual.gameObject, 1.5f);
	}
	
	private void UpdateFaceFrame() {
		// Example: with mood HAPPY this parses "FACE_HAPPY" and sets frame 4.
		face.SetFrameNum((int)System.Enum.Parse(typeof(FRAME), "FACE_"+mood.ToString()));
	}
	
	private void UpdateMouthFrame() {
		mouth.SetFrameNum((int)System.Enum.Parse(typeof(FRAME), "MOUTH_"+mood.ToString()));
	}
	
	// talking
	IEnumerator Speak() {
		while(true) {
			if(speechBubbleSfx != null) {
				SoundManager.I.PlaySound("speech/" + speechBubbleSfx + "-" + UnityEngine.Random.Range(1, 4), .2f);
			}
			if(speakCnt-- <= 0) {
				UpdateMouthFrame();
				StopCoroutine("Speak");
			} else {
				if(mouth.GetFrameNum() == (int)FRAME.MOUTH_OFF) {
					mouth.SetFrameNum((int)FRAME.MOUTH_NORMAL);
				} else {
					mouth.SetFrameNum((int)FRAME.MOUTH_OFF);
				}
			}
			yield return new WaitForSeconds(.13f);
		}
	}
	
	/** 
	 * 	The activating ani consists of flicking eyes, mouth and face.
	 */
	IEnumerator Flicker(int cnt = 6) {
		if(isActive && mood != MOOD.OFF) {
			while(cnt-- > 0) {
				// hide, show basic
				mouth.renderer.enabled = !mouth.renderer.enabled;
				eyes.renderer.enabled = !eyes.renderer.enabled;
				face.renderer.enabled = !face.renderer.enabled;
				yield return new WaitForSeconds(0.05f);
			}
			mouth.renderer.enabled = true;
			eyes.renderer.enabled = true;
			face.renderer.enabled = true;
		}
		StopCoroutine("Flicker");
	}
	
	/// <summary>
	/// Every 1 to 7 whole seconds it starts a short Flicker of 2 or 3 toggles.
	/// </summary>
	IEnumerator RandomFlicker() {
		while(true) {
			StartCoroutine("Flicker", UnityEngine.Random.Range(2, 4));
			yield return new WaitForSeconds(UnityEngine.Random.Range(1, 8));
		}
	}
	
	/**
	 * 	Starts BlinkAni at random time between 0 and 5 seconds!
	 */
	IEnumerator Blink() {
		while(true) {
			if(mood != MOOD.OFF) {
				eyes.gameObject.renderer.enabled = false;
				face.callback = delegate {
					if(mood != MOOD.OFF) {
						eyes.gameObject.renderer.enabled = true;
						UpdateFaceFrame();
					}
				};
				face.Play(ANI_BLINK, true);
			}
			yield return new WaitForSeconds(UnityEngine.Random.value * 5);
		}
	}
	
	IEnumerator FlickerLines() {
		while(true) {
			lines.renderer.enabled = !lines.renderer.enabled;
			yield return new WaitForSeconds(.05f);
		}
	}
	
	// body breathing
	private void MoveBodyUpAni() {
		if(isBreathing) {
			iTween.MoveTo(gameObject, iTween.Hash("y", gy + BODY_ANI / 2f, "time", BODY_ANI_TIME, 
				"easetype", "easeInOutQuad", "oncomplete", "MoveBodyDownAni", "oncompletetarget", gameObject));
		}
	}
	
	private void MoveBodyDownAni() {
		if(isBreathing) {
			iTween.MoveTo(gameObject, iTween.Hash("y", gy - BODY_ANI / 2f, "time", BODY_ANI_TIME, 
				"easetype", "easeInOutQuad", "oncomplete", "MoveBodyUpAni", "oncompletetarget", gameObject));
		}
	}
}
