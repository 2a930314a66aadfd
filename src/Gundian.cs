/*
 * Animates an enemy gun character made of layered sprites: body, deco, head, eyes, mouth and head
 * deco. Init picks the atlas and random deco frames and leaves the gun inactive with the head
 * lowered. Activate opens the eyes and raises the head. Jump, fall and shoot tweens are chained
 * through iTween oncomplete names and end in FinishAni, which clears busy, restarts the idle head
 * bob and redraws the trajectory. AdjustAim steps the gun angle every 0.05 s until the aim reaches
 * the closest player, hits an angle limit or uses up 20 steps.
 */
using UnityEngine;
using System.Collections;
using System;

public class Gundian:MonoBehaviour
{
	public Block b;
	public Gun g;
	
	private GameObject main;
	private GameObject headGO;
	private Spritemap body;
	private Spritemap deco;
	private Spritemap head;
	private Spritemap eyes;
	private Spritemap mouth;
	private Spritemap decoHead;
	
	public Vector2 currentTarget = Vector2.zero;
	public Action OnAimComplete = null;
	public Gun targetGun;
	
	static float JUMP_HEIGHT = 0.2f;
	static float BODY_ANI = 0.05f;
	static float ANI_JUMP_TIME = 0.2f;
	/// <summary>
	/// Every head tween uses this z, so the head keeps one depth relative to the body.
	/// </summary>
	static float HEAD_Z = -0.00015f;
	int ANI_BLINK;
	int ANI_EYES_START;
	
	int targetAngle = 1;
	int bodyFrame = 1;
	int talkCnt = 0;
	/// <summary>
	/// Sound name prefix; Speak appends a random suffix from 1 to 3.
	/// </summary>
	string speechBubbleSfx = "SpeechBubble4";

	public int GetGX() {
		return b.GetGX();
	}

	public int GetGY() {
		return b.GetGY();
	}
	
	
	public int GetAngleID() {
		return g.GetAngleID();
	}

	void Awake()
	{
		b=GetComponent<Block>();
		g=GetComponent<Gun>();
		g.isEnemy=true;
		main=transform.FindChild("Main").gameObject;
		headGO=main.transform.FindChild("Head").gameObject;
		body=main.GetComponent<Spritemap>();
		deco=main.transform.FindChild("Deco").gameObject.GetComponent<Spritemap>();
		head=headGO.GetComponent<Spritemap>();
		eyes=headGO.transform.FindChild("Eyes").gameObject.GetComponent<Spritemap>();
		mouth=headGO.transform.FindChild("Mouth").gameObject.GetComponent<Spritemap>();
		decoHead=headGO.transform.FindChild("DecoHead").gameObject.GetComponent<Spritemap>();
	}
	
	void Start()
	{
		Init();
	}
	
	public void Init()
	{
		ATLAS_ID id=ATLAS_ID.GUNDIAN;
		if (g.charSubType==CHAR_SUBTYPE.GUNDIAN_STONE) {
			id=ATLAS_ID.GUNDIAN_STONE;
		}
		ATLAS_ID decoId=ATLAS_ID.GUNDIAN_DECO;
		int type=0;
		if (BlockLevel.decoType==DECO_TYPE.SNOW) {
			type=0;
		}
		
		body.Initialize(id);
		body.SetFrame(1,7);
		
		deco.Initialize(decoId);
		deco.SetFrame(type,UnityEngine.Random.Range(4,6));
		
		
		head.Initialize(id);
		head.SetFrame(0,7);
		
		eyes.Initialize(id);
		// Holds frame 19, flickers between 18 and 17, then rests on 17. Activate sets
		// eyes.callback before playing it.
		ANI_EYES_START=eyes.AddAnim(new int[] {19,19,19,19,19,19,19,19,19,19,18,17,18,17,18,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17,17},0.1f,false);
		
		mouth.Initialize(id);
		
		decoHead.Initialize(decoId);
		decoHead.SetFrame(type,UnityEngine.Random.Range(1,3));
		g.trajectoryColor="000000";
		SetMouthFrame(FRAME_BODY.OFF);
		SetEyeFrame(FRAME_EYES.OFF);
		Vector3 vec=headGO.transform.localPosition;
		// The head starts at -0.37 so Activate's tween visibly raises it.
		vec.y=-0.37f;
		headGO.transform.localPosition=vec;
		
		ANI_BLINK=eyes.AddAnim(new int[] {18,17,18,17},0.1f,false);
		
		g.active=false;
		// Only the exact label "Gundian" locks the shot mode, and FinishAni then skips the
		// trajectory and info display.
		if (g.label=="Gundian") {
			g.lockShotMode=true;
		}
		// Until a trajectory is drawn, AdjustAim compares the player against the gundian's own
		// cell.
		currentTarget=new Vector2(g.GetGX(),g.GetGY());
	}

	public void UpdateAngle()
	{
		if (g.GetAngleID()==0) {
			mouth.SetFrame(0,1);
		} else {
			// The angle ID is divided by (angle count - 1)/5 in integers before rounding, so Round
			// changes nothing. With 21 angles the divisor is 4: angle 10 gives max(1, 2) + 1 =
			// frame 3, and angles 1 to 7 all give frame 2.
			bodyFrame=Mathf.Max(1,(int)Mathf.Round((float)(g.GetAngleID()/((GunUtils.I.gunAngles.Length-1)/5))))+1;
			mouth.SetFrame(0,bodyFrame);
			Vector2 target=g.DrawTrajectory(true);
			// A zero vector is read as "no hit", so the last target is kept.
			if (target!=Vector2.zero) {
				currentTarget=target;
			}
		}
	}
	
	public void Activate(bool force=false)
	{
		g.active=true;
		// While holdOnActivation is set, the gundian stays in objectsToWait until the eye
		// animation's callback removes it.
		if (g.dataObj.holdOnActivation) {
			BlockField.I.objectsToWait.Add(gameObject);
		}
		eyes.callback=delegate() {
			StartCoroutine("Blink");
			if (g.dataObj.holdOnActivation) {
				BlockField.I.objectsToWait.Remove(gameObject);
			}
			if (g.OnActivatedCallback!=null) {
				g.OnActivatedCallback();
			}
		};
		eyes.Play(ANI_EYES_START);
		// After a 2 s delay the head rises over 1 s. AniJumpDown then drops head and main over 0.3
		// s, and its completion calls FinishAni.
		iTween.MoveTo(headGO,iTween.Hash("position",new Vector3(0,JUMP_HEIGHT*0.8f,HEAD_Z),"time",1f,"delay",2f,"isLocal",true,"easetype","easeOutQuad","oncomplete","AniJumpDown","oncompletetarget",gameObject,"oncompleteparams",0.3f));
		
		// Animals are shooed at 2 s, when the head starts rising.
		GameManager.DelayCallback(2f,delegate() {
			GunUtils.I.ShooAwayAnimals(g.GetGX(),g.GetGY());
		});
	}
	
	
	public void TryMoving(bool enemies)
	{
		
	}
	
	/// <summary>
	/// main is offset to the old row from GetOGY, so the sprite starts where it was and tweens up
	/// to JUMP_HEIGHT. The duration grows by 0.2 s per row: time 0.1 with a 2-row change gives 0.5
	/// s. On completion AniJumpDown(time) lands it.
	/// </summary>
	public void AniJump(float time)
	{
		g.busy=true;
		int yoff=b.GetOGY()-this.GetGY();
		Vector3 v=transform.localPosition;
		v.x=0;
		v.y=yoff*BlockField.BLOCK_SIZE;
		main.transform.localPosition=v;
		float jumpTime=time+Mathf.Abs(yoff)*0.2f;
		iTween.MoveTo(main,iTween.Hash("position",new Vector3(0,JUMP_HEIGHT,0),"time",jumpTime,"isLocal",true,"easetype","easeOutQuad","oncomplete","AniJumpDown","oncompletetarget",gameObject,"oncompleteparams",time));
		
		// Stops the idle bob and resets head y to 0, so the dip to -0.1 does not add to a leftover
		// offset.
		iTween.Stop(headGO);
		Vector3 v2=headGO.transform.localPosition;
		v2.y=0;
		headGO.transform.localPosition=v2;
		iTween.MoveTo(headGO,iTween.Hash("position",new Vector3(0,-0.1f,HEAD_Z),"time",jumpTime,"isLocal",true,"easetype","easeOutQuad"));
	}
	
	public void AniJumpDown(float time)
	{
		iTween.MoveTo(main,iTween.Hash("position",new Vector3(0,0,0),"time",time,"isLocal",true,"easetype","easeInQuad","oncomplete","FinishAni","oncompletetarget",gameObject));
		iTween.MoveTo(headGO,iTween.Hash("position",new Vector3(0,0,HEAD_Z),"time",time,"isLocal",true,"easetype","easeInQuad"));
	}
	
	public void AniUp()
	{
		
	}
	
	public void AniFall(bool ani)
	{
		if (ani) {
			g.busy=true;
			int yoff=b.GetOGY()-this.GetGY();
			Vector3 v=transform.localPosition;
			v.x=0;
			v.y=yoff*BlockField.BLOCK_SIZE;
			main.transform.localPosition=v;
			float time=Mathf.Abs(yoff)*0.1f;
			time=0.1f;
			// Slides main from the old row offset to 0 in 0.1 s, then calls FinishAni.
			iTween.MoveTo(main,iTween.Hash("position",new Vector3(0,0,0),"time",time,"isLocal",true,"easetype","linear","oncomplete","FinishAni","oncompletetarget",gameObject));
		}
	}
	
	public void AniMove()
	{
		// If its own cell is blocked and the one above is passable, the gundian moves up a row
		// first.
		if (!BlockField.IsPassable(GetGX(),GetGY())&&BlockField.IsPassable(GetGX(),GetGY()+1)) {
			b.SetUp();
		}
		AniJump(ANI_JUMP_TIME/2);
		
		Vector3 v=transform.position;
		// Sets the object back one block against dir, then tweens it forward one block. It ends
		// where it started, with the step shown as motion.
		v.x-=BlockField.BLOCK_SIZE*g.dir;
		transform.position=v;
		
		
		iTween.MoveBy(gameObject,iTween.Hash("amount",new Vector3(BlockField.BLOCK_SIZE*g.dir,0,0),"time",ANI_JUMP_TIME,"easetype","linear"));
	}
	
	/// <summary>
	/// The default count keeps the mouth moving for a very long run of ticks.
	/// </summary>
	public void StartSpeaking(int talkCnt=99999)
	{
		this.talkCnt=talkCnt;
		StartCoroutine("Speak");
	}

	IEnumerator Speak()
	{
		while (true) {
			if (speechBubbleSfx!=null) {
				SoundManager.I.PlaySound("speech/"+speechBubbleSfx+"-"+UnityEngine.Random.Range(1,4),0.5f);
			}
			// Post-decrement: with talkCnt 2 the mouth opens on two ticks and closes on the third.
			// The sound also plays on the closing tick.
			if (talkCnt--<=0) {
				mouth.SetFrame(0,bodyFrame);
				StopCoroutine("Speak");
			} else {
				mouth.SetFrame(1,bodyFrame);
			}
			yield return new WaitForSeconds(0.13f);
		}
	}
	
	/// <summary>
	/// dir is 1 when the closest player stands left of the current target x, otherwise -1.
	/// </summary>
	public void AdjustAim()
	{
		targetGun=GunUtils.I.GetClosestPlayer(g);
		int dir=-1;
		if (targetGun.GetGX()<currentTarget.x) {
			dir=1;
		}
		StartCoroutine("ShowNextTarget",dir);
	}
	
	IEnumerator ShowNextTarget(int dir=1)
	{
		BlockField.I.objectsToWait.Add(gameObject);
		bool found=false;
		// Caps the search at 20 steps, about 1 s at 0.05 s each.
		int cnt=20;
		while (!found) {
			g.SetAngle(Mathf.Min(Mathf.Max(GetAngleID()+dir,0),GunUtils.I.gunAngles.Length-1));
			if (dir==1) {
				if (targetGun.GetGX()>=currentTarget.x) {
					found=true;
				}
				SoundManager.SM.PlaySound(SOUND_ID.ChangeAngle,SOUND_ID.ChangeAngle_vol);
				} else {
				int yDelta=0;
				// A higher player more than 6 away shifts the x test by the height gap.
				if (targetGun.GetGY()>currentTarget.y&&Mathf.Abs(currentTarget.x-targetGun.GetGX())>6) {
					// For example, with the player at gy 8, the target at y 5 and an x gap above
					// 6, yDelta is 3, so the player counts once gx - 3 <= target x.
					yDelta=targetGun.GetGY()-(int)currentTarget.y;
				}
				if ((targetGun.GetGX()-yDelta)<=currentTarget.x) {
					found=true;
				}
				SoundManager.SM.PlaySound(SOUND_ID.ChangeAngle+"1",SOUND_ID.ChangeAngle_vol);
			}
			if (--cnt<=0) {
				found=true;
			}
			if (g.angleID>=GunUtils.I.gunAngles.Length-1||g.angleID<=0) {
				found=true;
			}
			yield return new WaitForSeconds(0.05f);
		}
		// One-shot callback: it is cleared after it runs, so later aims need a new one.
		if (OnAimComplete!=null) {
			OnAimComplete();
			OnAimComplete=null;
		}
		BlockField.I.objectsToWait.Remove(gameObject);
		StopCoroutine("ShowNextTarget");
	}
	
	public void StartShootAni()
	{
		SetBodyStartPos();
		SetEyeFrame(FRAME_EYES.OFF);
		// Dips the head by 2 x BODY_ANI in 0.1 s. MoveShootUpAni raises it back over 0.7 s and
		// then calls FinishAni.
		iTween.MoveBy(headGO,iTween.Hash("amount",new Vector3(0,-BODY_ANI*2,0),"time",0.1f,"easetype","easeOutQuad","oncomplete","MoveShootUpAni","oncompletetarget",gameObject));
	}
	
	void MoveShootUpAni()
	{
		iTween.MoveBy(headGO,iTween.Hash("amount",new Vector3(0,BODY_ANI*2,0),"time",0.7f,"easetype","easeInQuad","oncomplete","FinishAni","oncompletetarget",gameObject));
	}
	
	/// <summary>
	/// Shared end of the jump, fall and shoot chains. It restarts the idle bob, and it only draws
	/// the trajectory and infos when the armor renderer is off and shot mode is unlocked.
	/// </summary>
	public void FinishAni()
	{
		g.busy=false;
		SetEyeFrame(FRAME_EYES.DEFAULT);
		b.AdaptOldPos();
		MoveBodyUpAni();
		UpdateAngle();
		if (!g.armor.gameObject.renderer.enabled&&!g.lockShotMode) {
			Vector2 target=g.DrawTrajectory(false);
			if (target!=Vector2.zero) {
				currentTarget=target;
			}
			g.ActivateInfos(true);
		
		}
		
		if (!g.active) {
			Activate(false);
		}
		g.CheckBottomBlockAction();
	}
	
	
	
	public void StartSwimAni()
	{
	}
	
	public void StopSwimAni()
	{
	}
	
	void SetBodyStartPos()
	{
		iTween.Stop(headGO);
		Vector3 v=headGO.transform.localPosition;
		v.y=0;
		headGO.transform.localPosition=v;
	}
	
	void MoveBodyUpAni()
	{
		// MoveBodyUpAni and MoveBodyDownAni call each other to bob the head by BODY_ANI every
		// second, until iTween.Stop is called on the head.
		iTween.MoveBy(headGO,iTween.Hash("amount",new Vector3(0,BODY_ANI,0),"time",1f,"easetype","easeInOutQuad","oncomplete","MoveBodyDownAni","oncompletetarget",gameObject));
	}
	
	void MoveBodyDownAni()
	{
		iTween.MoveBy(headGO,iTween.Hash("amount",new Vector3(0,-BODY_ANI,0),"time",1f,"easetype","easeInOutQuad","oncomplete","MoveBodyUpAni","oncompletetarget",gameObject));
	
	}
	
	public IEnumerator Blink()
	{
		while(true)
		{
			// No blink while swimming or unable to fire. The wait is a random 0 to 5 s.
			if (!g.isSwimming&&g.canFire) {
				eyes.Play(ANI_BLINK);
			}
			
			yield return new WaitForSeconds(UnityEngine.Random.value*5);
		}
	}
	
	void SetMouthFrame(FRAME_BODY label)
	{
		mouth.SetFrame(0,(int)label);
	}
	
	void SetEyeFrame(FRAME_EYES label)
	{
		eyes.SetFrame(2,(int)label);
	}
}
