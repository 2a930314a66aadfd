using UnityEngine;
using System.Collections;

public class CoreScript : MonoBehaviour {

	static public CoreScript I; 
    public int round;

	protected GameObject speechBubble1;
	protected GameObject speechBubble2;
	protected GameObject speechBubbleComputer;
	protected GameObject speechBubble4;
	protected Gunchar captain;
	protected Gunchar commander;
	protected Gunchar player;
	protected Gunchar mechanic;
	protected Gunchar lady;
	protected Wutzi wutzi;
	protected CleanBot cleanBot;
    protected BoardComputer computer;

	protected Vector3[] camCheckpoints;
	/// <summary>
	/// One-shot: it is cleared before it is invoked, so the callback can register the next step,
	/// such as a further ComputerSays.
	/// </summary>
	protected System.Action confirmationCallback;

	/// <summary>
	/// True from CamFlight until CamFlightFinished runs.
	/// </summary>
	protected bool camAnimationRunning = false;

	void Awake () {
		I = this;
		AwakeHandler ();
	}

	void Start () {

		player = Gunchar.FindByLabel ("Player");

        speechBubble1 = GameObject.Find("SpeechBubble1");
        speechBubble2 = GameObject.Find("SpeechBubble2");
        // The computer's bubble is the object named SpeechBubble3.
        speechBubbleComputer = GameObject.Find("SpeechBubble3");
        speechBubble4 = GameObject.Find("SpeechBubble4");

		GameSim.I.observer = gameObject;

		// Runs last, so overrides can already use player, the bubbles and I.
		StartHandler ();
	}

	public virtual void AwakeHandler () { }
	public virtual void StartHandler () { }
	public virtual void OnGameSimModeChangedEvent (GameSim.ModeChangeEvent m) { }

	protected void StartLevel () {
	
		player.g.Activate (true);
		BlockLevel.BL.StartLevel ();
	}

    /// <summary>
    /// Polls once per frame. While it waits, this object stays in objectsToWait, and it is removed
    /// only after the bubble is hidden.
    /// </summary>
    protected IEnumerator WaitForBubbleConfirmation(GameObject speechBubble) {
        BlockField.I.objectsToWait.Add(gameObject);
        while (!ScriptUtils.BubbleFinished(speechBubble)) yield return null;
        ScriptUtils.HideBubble(speechBubble);
        BlockField.I.objectsToWait.Remove(gameObject);
        StopCoroutine("WaitForBubbleConfirmation");
        if (confirmationCallback != null) {
            // Copied to a local and cleared first, so a callback that assigns a new
            // confirmationCallback keeps it.
            System.Action func = confirmationCallback;
            confirmationCallback = null;
            func.Invoke();
        }
    }

    /// <summary>
    /// With conf false, the bubble is shown without joining the wait list or starting
    /// WaitForConfirmation, and no callback fires.
    /// </summary>
    protected void ComputerSays(string tag, bool conf = true, GuiSpeechBubble.TipMode tipMode = GuiSpeechBubble.TipMode.LEFT) {
        if (conf) BlockField.I.objectsToWait.Add(gameObject);       
        ScriptUtils.PrepareBubble(speechBubbleComputer, MsgUtils.I.Msg(tag), tipMode, computer.gameObject, GuiSpeechBubble.Mode.BLUE, conf);
        if (conf) StartCoroutine("WaitForConfirmation");
    }

    protected IEnumerator WaitForConfirmation() {
        while (!ScriptUtils.BubbleFinished(speechBubbleComputer)) yield return null;
        ScriptUtils.HideBubble(speechBubbleComputer);
        BlockField.I.objectsToWait.Remove(gameObject);
        StopCoroutine("WaitForConfirmation");
        if (confirmationCallback != null) {
            System.Action func = confirmationCallback;
            confirmationCallback = null;
            func.Invoke();

        }
    }

    /// <summary>
    /// t rises by deltaTime / time each frame and alpha is 1 - t. For example, time 2 at 60 fps
    /// gives steps of about 0.0083, so the fade takes about 120 frames. The last step can push
    /// alpha slightly below 0.
    /// </summary>
    protected IEnumerator FadeOut(GameObject go, float time) {
        float t = 0f;
        float o = 1;
        while (t <= 1f) {
            t += Time.deltaTime / time;
            o = (1f - t);
            Block.Colorize(go, new Color(1f, 1f, 1f, o));
            yield return null;
        }
    }

    /// <summary>
    /// Mirrors FadeOut with alpha equal to t, so the object goes from transparent to opaque over
    /// time seconds.
    /// </summary>
    protected IEnumerator FadeIn(GameObject go, float time) {
        float t = 0f;
        float o = 1;
        while (t <= 1f) {
            t += Time.deltaTime / time;
            o = t;
            Block.Colorize(go, new Color(1f, 1f, 1f, o));
            yield return null;
        }
    }
		

	/// <summary>
	/// Stops the linear flight one unit short along dir, and CamSlowDown then eases that last unit.
	/// For example, with dir "-x" and pos.x 10, the flight ends at 11 and the slowdown moves the
	/// camera by -1 to 10.
	/// </summary>
	protected void CamFlight(Vector3 pos, float time, string dir = "none" ) {

		camAnimationRunning = true;
		switch (dir) { 
		case "x":
			pos.x -= 1;
			break;
		case "-x":
			pos.x += 1;
			break;
		case "y":
			pos.y -= 1;
			break;
		case "-y":
			pos.y += 1;
			break;
		}
		
		iTween.MoveTo (Camera.main.gameObject, 
			iTween.Hash (
				"position", pos, "time", time, "easetype", iTween.EaseType.linear,
				"oncomplete", "CamSlowDown", "oncompletetarget", gameObject,
				"oncompleteparams", dir
			)
        );
	}

	/// <summary>
	/// A leading "-" gives a negative step, and the axis key is the last character, so "-y" becomes
	/// MoveBy y -1 over one second with easeOutQuad.
	/// </summary>
	public void CamSlowDown(string dir = "none") {

		int m = 1;
		if (dir != "none") {
			if (dir.IndexOf ("-") != -1) {
				m = -1;
			}
			if (dir.Length == 2) {
				dir = dir.Substring (1);
			}
			iTween.MoveBy (Camera.main.gameObject, 
				iTween.Hash (
					dir, m, "time", 1, "easetype", iTween.EaseType.easeOutQuad,
					"oncomplete", "CamFlightFinished", "oncompletetarget", gameObject
				)
			);
		} else {
			CamFlightFinished ();
		}
	}

	/// <summary>
	/// Reached directly for "none" or from the MoveBy oncomplete.
	/// </summary>
	public void CamFlightFinished() {
		
		camAnimationRunning = false;
	}


	/// <summary>
	/// The empty virtual hooks are meant to be overridden by subclasses to react to game events.
	/// </summary>
	public virtual void NoticeBlockItem (Block item) { }
	public virtual void NoticeEnemyActivation (Gun gun) { }

    public virtual void NoticeNextRound(int round) {
    }
    public virtual void NoticeGunAngleCycle(int angle) { }
    public virtual void NoticeGunHit(Gun gun) { }
    public virtual void NoticeGameOver() { }

    public virtual void NoticeSetBlock(DropBlock block) { }
    public virtual void NoticeGunMute(Gun gun) { }
    public virtual void NoticeGunUnmute(Gun gun) { }
	public virtual void NoticeCollectItem (ITEM item) { }    

    /// <summary>
    /// Time.timeScale is global, so 20 also speeds up deltaTime-based fades, WaitForSeconds and
    /// iTween moves. Demo mode leaves it unchanged.
    /// </summary>
    void Update() {
			if (!GameManager.I.Demo) {
				if (InputManager.I.GetInputDown(INPUT.Accelerate)) {
					Time.timeScale = 20;
				} else if (InputManager.I.GetInputUp(INPUT.Accelerate)) {
					Time.timeScale = 1;
				}
			}
    }

    public virtual void NoticeSpeedUpFinished() { }
    

}
