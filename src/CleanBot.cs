/*
 * A bot that rides on a Gun block, driving one cell at a time in the gun's direction, talking and
 * blinking. Awake caches the child sprites and marks the gun as friendly and ignoring physics.
 * Init, called from Start, sets the layer, loads sprites from an atlas offset by direction, and
 * registers the drive and blink clips. AniMove steps back one cell, spawns cleaning bubbles and
 * calls Drive. Drive ends in DriveFinish, which spends g.steps on further gun moves and finally
 * calls onDriveComplete.
 */
using UnityEngine;
using System.Collections;
using System;

public class CleanBot : MonoBehaviour {
	
	private GameObject main;
	private GameObject headGO;
	private GameObject faceGO;
	private Spritemap body;
	private Spritemap face;
	private Spritemap neck;
	private Spritemap eyes;
	private int ANI_DRIVE;
	private int ANI_BLINK;
	public Block b;
	public Gun g;
	private int talkCnt;
	public System.Action OnAniComplete;
	public System.Action onDriveComplete;
	private string speechBubbleSfx = "SpeechBubble4";
	private Vector3 headStartPos = new Vector3(.1239023f ,.4408245f, -.0001f);
	
	public Atlas GetAtlas() {
		Atlas atlas = Atlas.GetAtlas(ATLAS_ID.CLEANBOT);
		// When g.dir is -1, startX is shifted by 128 to use a different part of the atlas.
		if(g.dir == -1) atlas.startX += 128;
		return atlas;
	}
	
	public void StartSpeaking(int talkCnt = 99999) {
		this.talkCnt = talkCnt;
		StartCoroutine("Speak");
	}
	
	public void AniMove() {
		Vector3 pos = transform.position;
		// The bot jumps back one block against g.dir, and Drive then tweens it g.dir units forward
		// over 1 s.
		pos.x -= BlockField.BLOCK_SIZE * g.dir;
		transform.position = pos;
        CleaningBubbles.Create(g.GetGX() - g.dir, g.GetGY());
		Drive();
	}
	
	public void Drive() {
		iTween.MoveBy(gameObject, iTween.Hash("x", g.dir, "time", 1, "easetype", "linear",
            "oncomplete", "DriveFinish", "oncompletetarget", gameObject));
		PlayAniDrive();
	}
	
	public void DriveFinish() {
		// Post-decrement: with steps 3, this calls MoveRight or MoveLeft twice, and the third call
		// stops the drive clip and fires onDriveComplete.
		if(g.steps-- > 1) {
			if(g.dir == 1) {
				g.MoveRight();
			} else {
				g.MoveLeft();
			}
		} else {
			StopAniDrive();
			if(onDriveComplete != null) {
				onDriveComplete();
			}
		}
	}
	
	public void PlayAniDrive() {
		body.Play(ANI_DRIVE, true);
	}
	
	public void StopAniDrive() {
		body.Stop(ANI_DRIVE);
	}
	
	public void PlayWatchAni() {
		// Moves the face 0.3 toward the driving direction over 1 s, then calls OnAniComplete.
		iTween.MoveBy(faceGO, iTween.Hash("x", .3f * g.dir, "time", 1, "easetype", "linear", "oncomplete", "FinishWatchAni", "oncompletetarget", gameObject));
	}
	
	void FinishWatchAni() {
		if(OnAniComplete != null) {
			OnAniComplete();
		}
	}
	
	// Use this for initialization
	void Awake () {
		b = GetComponent<Block>();
		g = GetComponent<Gun>();
		main = transform.FindChild("Main").gameObject;
		headGO = main.transform.FindChild("Head").gameObject;
		faceGO = headGO.transform.FindChild("Face").gameObject;
		body = main.transform.FindChild("Body").gameObject.GetComponent<Spritemap>();
		face = faceGO.GetComponent<Spritemap>();
		neck = headGO.transform.FindChild("Neck").gameObject.GetComponent<Spritemap>();
		eyes = faceGO.transform.FindChild("Eyes").gameObject.GetComponent<Spritemap>();
		// Marks the gun as friendly and outside physics.
		g.isEnemy = false;
		g.ignorePhysics = true;
	}
	
	void Start() {
		Init();
	}
	
	public void Init() {
		Vector3 pos = this.transform.position;
		pos.z = BlockField.GetLayer(LAYER.GUNBG);
		this.transform.position = pos;
		
		body.Initialize(GetAtlas());
		body.SetFrameNum(1);
		face.Initialize(GetAtlas());
		face.SetFrameNum(3);
		eyes.Initialize(GetAtlas());
		eyes.SetFrameNum(9);
		neck.Initialize(GetAtlas());
		neck.SetFrameNum(5);
		
		// The drive clip loops frames 1 and 2 every 0.2 s; the blink clip plays once.
		ANI_DRIVE = body.AddAnim(new int[]{1, 2}, .2f, true);
		ANI_BLINK = eyes.AddAnim(new int[]{10, 9, 10, 9}, .1f, false);
		
		StartCoroutine("Blink");
	}
	
	// talking
	IEnumerator Speak() {
		while(true) {
			if(speechBubbleSfx != null) {
				SoundManager.I.PlaySound("speech/" + speechBubbleSfx + "-" + UnityEngine.Random.Range(1, 4), .5f);
			}
			// Same countdown as BoardComputer.Speak, but it alternates face frames 3 and 4, ends
			// on 3, and plays sounds louder at 0.5.
			if(talkCnt-- <= 0) {
				face.SetFrameNum(3);
				StopCoroutine("Speak");
			} else {
				if(face.GetFrameNum() == 3) {
					face.SetFrameNum(4);
				} else {
					face.SetFrameNum(3);
				}
			}
			yield return new WaitForSeconds(.13f);
		}
	}
	
	public IEnumerator Blink() {
		while(true) {
			// Skips the blink while the gun is swimming or cannot fire, but keeps rescheduling it
			// every 0 to 5 s.
			if(!g.isSwimming && g.canFire) {
				eyes.Play(ANI_BLINK, true);
			}
			yield return new WaitForSeconds(UnityEngine.Random.value * 5);
		}
	}
}
