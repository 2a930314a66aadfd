/*
 * Runs a grid-based drone character. Init sets up the body and flame animations and any
 * decoration, and Activate wakes the drone. After that it moves one cell at a time through
 * flyQueue, a list of unit steps. FlyFinished starts a flight and also handles the end of each
 * step's tween: it passes the next step to the Gun's FlyToDir if that cell is passable, and
 * otherwise charges an attack on the blocked cell. The drone's GameObject is put into BlockField's
 * objectsToWait when a flight or attack begins, and is taken out when the queue empties or the
 * attack's shake ends. Awake must cache the children before Init uses them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Drone : MonoBehaviour 
{
	public Block b;
	public Gun g;
	/// <summary>
	/// Only StartGreenMode assigns this; StartRedMode leaves it as it is. Blink reads it to choose
	/// the red or green blink, and its default is RED, the enum's first value.
	/// </summary>
	public Drone.MODE mode;
	/// <summary>
	/// Pending unit steps, each component being -1, 0 or 1, read from the front by FlyFinished. It
	/// is set to null when a step is blocked and an attack starts.
	/// </summary>
	public List<Vector2> flyQueue;
	public bool isDamaged;
	/// <summary>
	/// Runs once when the queue empties. FlyFinished clears it before calling it.
	/// </summary>
	public System.Action onFlyFinishCallback;
	public bool hasFlightFinished;
	public GameObject main;
	public GameObject bodyGO;
	private Spritemap body;
	private Spritemap flames;
	private Shake shake;
	private GunDeco tongue;

	/// <summary>
	/// Indices returned by AddAnim in Init; they only mean something after Init has run.
	/// </summary>
	private int ANI_FLAMES;
	private int ANI_BLINK_RED;
	private int ANI_BLINK_GREEN;
	private int ANI_INIT_RED;
	private int ANI_INIT_GREEN;
	private int ANI_RED_GREEN;

	public enum MODE
	{
		RED,
		GREEN
	}
	
	/// <summary>
	/// Frame numbers in the drone atlas. Init's animation arrays use 1, 2 and 3 for off, red and
	/// green, 4 and 5 for flames, and ShowTongue uses 7 and 8.
	/// </summary>
	private enum FRAME
	{
		OFF = 1,
		RED = 2,
		GREEN = 3,
		BLANK = 9,
		EARRING = 6,
		TONGUE = 7,
		FLAG = 14
	}

	/// <summary>
	/// BODY_ANI is the bob distance. FLY_SPEED is the seconds per cell before speedMulti is
	/// applied. FLY_STEPS limits a chase to FLY_STEPS * 2 + 1 = 5 steps.
	/// </summary>
	private static float BODY_ANI = 0.2f;
	private static float FLY_SPEED = 0.2f;
	private static int FLY_STEPS = 2;
	/// <summary>
	/// Multiplies the tween time, so a value of 2 makes each cell take 0.4 s.
	/// </summary>
	public float speedMulti = 1f;
	
	public int GetGX()
	{
		return b.GetGX();
	}

	public int GetGY()
	{
		return b.GetGY();
	}
	
	/// <summary>
	/// Finds the children by the names "Main", "Body" and "Flames"; if one is missing, the chained
	/// calls throw.
	/// </summary>
	private void Awake()
	{
		b = GetComponent<Block>();
		g = GetComponent<Gun>();
		main = transform.Find ("Main").gameObject;
		bodyGO = main.transform.Find ("Body").gameObject;
		body = bodyGO.GetComponent<Spritemap>();
		flames = bodyGO.transform.Find("Flames").gameObject.GetComponent<Spritemap>();
	}
	
	void Start()
	{
		Init();
	}

	/// <summary>
	/// Reloads the body and every GunDeco child with the Gun's drone atlas while keeping each one's
	/// current frame, so a changed atlas shows without resetting the visible frames. AniFly calls
	/// this on every step.
	/// </summary>
	private void UpdateSpritemap()
	{
		int bodyFrame = body.GetFrameNum();
		body.Initialize(g.GetAtlas(ATLAS_ID.DRONE));
		body.SetFrameNum(bodyFrame);
		GunDeco[] decos = GetComponentsInChildren<GunDeco>();
		
		foreach (GunDeco deco in decos)
		{
			int decoFrame = deco.s.GetFrameNum();
			deco.Init(g.GetAtlas(ATLAS_ID.DRONE), decoFrame);
		}
	}
	
	public void Init()
	{
		// The drone starts dark, and its flames stay blank until StartDriveAni plays them.
		body.Initialize(ATLAS_ID.DRONE);
		body.SetFrameNum((int)FRAME.OFF);
		
		flames.Initialize(ATLAS_ID.DRONE);
		ANI_FLAMES = flames.AddAnim(new int[] { 4, 5 }, 0.1f, true);
		flames.SetFrameNum((int)FRAME.BLANK);
		
		ANI_INIT_RED = body.AddAnim(new int[] { 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2 }, 0.1f, false);
		ANI_BLINK_RED = body.AddAnim(new int[] { 1, 2, 1, 2 }, 0.1f, false);
		ANI_INIT_GREEN = body.AddAnim(new int[] { 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3 }, 0.1f, false);
		ANI_BLINK_GREEN = body.AddAnim(new int[] { 1, 3, 1, 3 }, 0.1f, false);
		// Red and green alternate over 22 frames at 0.15 s each, about 3.3 s, for ReturnToNormal.
		ANI_RED_GREEN = body.AddAnim(new int[] { 2, 3, 2, 3, 2, 3, 2, 3, 2, 3, 2, 3, 2, 3, 2, 3, 2, 3, 2, 3, 2, 3 }, 0.15f, false);
		
		// The drone stays inert and cannot fire until Activate runs.
		g.active = false;
		g.canFire = false;
		g.action = CHAR_ACTION.MOVE;
		g.dataObj.fireRange = 9;
        g.showAmmo = false;
		
		Vector3 armorPos = g.armor.transform.localPosition;
		armorPos.y = 1;
		g.armor.transform.localPosition = armorPos;
		
		// A label of exactly "Drony" gets a flag, and any label containing "Drone3" gets an
		// earring. A z of -0.03 draws the decoration in front of the body.
		if (g.label == "Drony") 
		{
			GunDeco flag = GunDeco.Create(bodyGO);
			flag.Init(g.GetAtlas(ATLAS_ID.DRONE), (int)FRAME.FLAG);
			flag.transform.localPosition = new Vector3(0f, 0f, -0.03f);
		}
		else if (g.label.IndexOf("Drone3") != -1)
		{
			GunDeco earring = GunDeco.Create(bodyGO);
			earring.Init(g.GetAtlas(ATLAS_ID.DRONE), (int)FRAME.EARRING);
			earring.transform.localPosition = new Vector3(0f, 0f, -0.03f);
		}

		g.isEnemy = false;
		Vector3 bodyPos = bodyGO.transform.localPosition;
		bodyPos.y = -0.2467527f;
		bodyGO.transform.localPosition = bodyPos;
    }
	
	public void Remove()
	{

	}

	/// <summary>
	/// Does nothing once g.active is true. Labels containing "Deco" become non-enemy and ignore
	/// physics, but they only play the start sound and are never set active, so they pass this
	/// check again on each call.
	/// </summary>
	public void Activate(bool force = false)
	{
		if (!g.active)
		{
			if (g.label.IndexOf("Deco") == -1)
			{
				g.isEnemy = true;
			}
			else 
			{
				g.isEnemy = false;
				g.ignorePhysics = true;
			}
			
			SoundManager.I.PlaySound(SOUND_ID.DroneStart, SOUND_ID.DroneStart_vol);
			
			if (g.label.IndexOf("Deco") == -1)
			{
				g.active = true;
				g.isFlying = true;

                // The callback is set before the mode's blink animation plays. It starts the
                // random blinking, the infos, the flames, and a drive check that repeats every 0.1
                // s.
                body.callback = () =>
				{
					StartCoroutine("Blink");
					g.ActivateInfos(true);
					StartDriveAni();
					CheckDriveParticle();
					StartCoroutine("UpdateDriveCheck");
				};
				
				// An enemy turns red unless its label is "Drony". Every other case goes green and
				// ignores physics.
				if (g.isEnemy && g.label != "Drony")
				{
					StartRedMode();
				}
				else
				{
					StartGreenMode();
					g.ignorePhysics = true;
				}

				// After a 1 s delay the body rises to a local y of BODY_ANI / 2 = 0.1 over 0.3 s.
				// ActiveAni is then called on this GameObject.
				iTween.MoveTo(bodyGO, iTween.Hash("position", new Vector3(0, BODY_ANI / 2, 0), "time", 0.3f, "delay", 1f, "isLocal", true, "easetype", "easeInQuad", "oncomplete", "ActiveAni", "oncompletetarget", gameObject));
			}
		}

	}

	/// <summary>
	/// Sets hp to 10 and adds the field itself to objectsToWait. After 0.1 s the gun is removed
	/// from the list and the drone is destroyed, and after a further 0.5 s the level restarts.
	/// </summary>
	public void Explode()
	{
        Shake.Create(Camera.main.gameObject, SHAKE_TYPE.TWO_D);
		Explosion.CreateShapeExplosionAndHit(b.GetGX(), b.GetGY(), Explosion.TNT_SHAPE);
        SoundManager.I.PlaySound(SOUND_ID.Explosion, SOUND_ID.Explosion_vol);
        g.hp = 10;
		BlockField.I.objectsToWait.Add(BlockField.I.gameObject);
		
		GameManager.DelayCallback(0.1f, () => 
		{
            GunUtils.I.guns.Remove(g);
            Destroy(gameObject);
            GameManager.DelayCallback(0.5f, () => 
			{
				GameManager.RestartLevel();
			});
		});
	}

	/// <summary>
	/// Makes the drone friendly and takes it out of GunUtils' gun list. FlyBySteps only builds the
	/// queue; the flicker's callback then calls FlyFinished, which starts the flight before the
	/// drone switches to green.
	/// </summary>
	public void ReturnToNormal(int stepX = -20, int stepY = 6)
	{
		g.isEnemy = false;
		g.ignorePhysics = true;
		SoundManager.I.PlaySound(SOUND_ID.DroneSfx1, SOUND_ID.DroneSfx1_vol);
		GunUtils.I.guns.Remove(g);
		
		body.callback = () => 
		{
			FlyFinished();
			StartGreenMode();
		};
		body.Play(ANI_RED_GREEN, true);
		
		FlyBySteps(stepX, stepY);
	}

	/// <summary>
	/// Builds the queue without starting it; the caller must follow with StartFlyQeue or
	/// FlyFinished. With the defaults (-20, 6, yFirst) the queue holds six (0,1) steps and then
	/// twenty (-1,0) steps, 26 in all. An axis with a count of 0 adds no steps.
	/// </summary>
	public void FlyBySteps(int stepX = -20, int stepY = 6, bool yFirst = true)
	{
		BlockField.I.objectsToWait.Add(gameObject);
		flyQueue = new List<Vector2>();
		int dirX = 1;
		
		if (stepX < 0)
		{
			dirX = -1;
		}
		
		stepX = Mathf.Abs(stepX);
		int dirY = 1;
		
		if (stepY < 0)
		{
			dirY = -1;
		}
		
		stepY = Mathf.Abs(stepY);
		
		if (yFirst)
		{
			for (int i = 0; i < stepY; i++)
			{
				flyQueue.Add(new Vector2(0, dirY));
			}
			
			for (int i = 0; i < stepX; i++)
			{
				flyQueue.Add(new Vector2(dirX, 0));
			}
		}
		else
		{
			for (int i = 0; i < stepX; i++)
			{
				flyQueue.Add(new Vector2(dirX, 0));
			}
			
			for (int i = 0; i < stepY; i++)
			{
				flyQueue.Add(new Vector2(0, dirY));
			}
		}
	}

	public void StartRedMode()
	{
		body.Play(ANI_BLINK_RED, true);
	}

	public void StartGreenMode()
	{
		mode = Drone.MODE.GREEN;
		body.Play(ANI_BLINK_GREEN, true);
	}

	public void StartDriveParticle()
	{
		ParticleSystem[] parts = GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem ps in parts)
		{
			ps.Play();
		}
	}

	public void StopDriveParticle()
	{
		ParticleSystem[] parts = GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem ps in parts)
		{
			ps.Stop();
		}
	}

	public void SetDriveParticleFlat()
	{
		ParticleSystem[] parts = GetComponentsInChildren<ParticleSystem>();

		foreach (ParticleSystem ps in parts)
		{
			ps.gravityModifier = -2;
		}
	}

    public void SetDriveParticleNormal()
	{
		ParticleSystem[] parts = GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem ps in parts)
		{
			ps.gravityModifier = 1;
		}
	}

    /// <summary>
    /// Started by name from Activate's callback. It checks every 0.1 s until the coroutine stops.
    /// </summary>
    IEnumerator UpdateDriveCheck()
	{
		while (true)
		{
			CheckDriveParticle();
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void StartDriveAni()
	{
		StartDriveParticle();
		flames.Play(ANI_FLAMES, true);
	}

    /// <summary>
    /// Destroys the Ammo and Armor children of Main; if either is missing, Find returns null and
    /// the line throws. It sets z to 0.2, then starts the flames, the green mode and the blinking.
    /// </summary>
    public void InitBCMode()
    {
		g.isEnemy = false;
		Destroy (main.transform.Find ("Ammo").gameObject);
		Destroy (main.transform.Find ("Armor").gameObject);
		Vector3 pos = gameObject.transform.localPosition;
		pos.z = 0.2f;
		gameObject.transform.localPosition = pos;
		StartDriveAni ();
        StartGreenMode();
		StartCoroutine("Blink");
    }
	
	public void StartInDangerAni()
	{
		// Levels the body first so that the 45-degree tilt starts from y 0. StopInDangerAni stops
		// the shake stored here.
		SetBodyStartPos();
		iTween.RotateTo(bodyGO, iTween.Hash("z", -45, "time", 0.5f, "easetype", "easeInOutQuad"));
		shake = Shake.Create(bodyGO, 0.15f, 0f, SHAKE_TYPE.ONE_D_X, 100f);
	}
	
	public void StopInDangerAni()
	{
		// Once the body is level again, the completion callback restarts the bob.
		iTween.RotateTo(bodyGO, iTween.Hash("z", 0, "time", 0.5f, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyDownAni", "oncompletetarget", gameObject));
		shake.Stop();
	}

	public void ActiveAni()
	{
		MoveBodyDownAni();
		// Flies up only if the cell at GY+1 is passable or physics is ignored.
		if (BlockField.IsPassable(GetGX(), GetGY() + 1) || g.ignorePhysics)
		{
			g.FlyUp();
		}
	}
	
	/// <summary>
	/// Moves only if isEnemy equals the argument, the drone is active and not swimming, and its
	/// label lacks "Deco". Without a player it takes one step toward -x. If the closest player is
	/// to the right, steps = min(4, dx) + 1: a player 7 cells right gives 5 steps, and one 2 cells
	/// right gives 3. A player on the left keeps 1 step.
	/// </summary>
	public void TryMoving(bool enemies = false)
	{
		if (g.isEnemy == enemies)
		{
			if (g.active && !g.isSwimming)
			{
				if (g.label.IndexOf("Deco") == -1)
				{
                    SoundManager.I.PlaySound(SOUND_ID.DroneStart, SOUND_ID.DroneStart_vol);
					
					int flyX = -1;
					int flyY = 0;
					int steps = 1;
					Gun p = GunUtils.I.GetClosestPlayer(g);
					
					if (p != null)
					{
						if (p.GetGX() > GetGX())
						{
							flyX = 1;
							steps = Mathf.Min(FLY_STEPS * 2, p.GetGX() - GetGX()) + 1;
						}
						
						if (p.GetGY() > GetGY())
						{
							flyY = 1;
						}
						else if (p.GetGY() < GetGY())
						{
							// It moves down diagonally only if that diagonal cell is free or
							// physics is ignored; otherwise it moves level.
							if (BlockField.IsPassable(GetGX() + flyX, GetGY() - 1) || g.ignorePhysics)
							{
								flyY = -1;
							}
							else if (BlockField.IsPassable(GetGX() + flyX, GetGY()))
							{
								flyY = 0;
							}
						}
					}
					
					flyQueue = new List<Vector2>();
					
					// Every queued step repeats the same vector.
					for (int i = 0; i < steps; i++)
					{
						flyQueue.Add(new Vector2(flyX, flyY));
					}

                    StartFlyQeue();
				}
			}
		}
	}

	/// <summary>
	/// Moves the transform back one block against g.dir and g.dirY, then tweens it forward by the
	/// same amount. The last step eases out while the others are linear, so the cells chain
	/// smoothly. When the tween completes it calls FlyFinished, which continues the loop.
	/// </summary>
	public void AniFly()
	{
		g.busy = true;
		
		Vector3 vp = transform.position;
		vp.x -= BlockField.BLOCK_SIZE * g.dir;
		vp.y -= BlockField.BLOCK_SIZE * g.dirY;
		transform.position = vp;
		string easeType = "linear";
		
		if (flyQueue.Count == 0)
		{
			easeType = "easeOutQuad";
		}
		
		UpdateSpritemap();
		
		iTween.MoveBy(gameObject, iTween.Hash("amount", new Vector3(BlockField.BLOCK_SIZE * g.dir, BlockField.BLOCK_SIZE * g.dirY, 0f), "time", FLY_SPEED * speedMulti, "easetype", easeType, "oncomplete", "FlyFinished", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// The first step is sent out before hasFlightFinished is cleared.
	/// </summary>
	public void StartFlyQeue(float speedMulti = 1)
	{
		this.speedMulti = speedMulti;
		FlyFinished();
		hasFlightFinished = false;
	}

	public void FlyFinished()
	{
		// Items are repositioned after each step unless the drone ignores physics.
		if (!g.ignorePhysics)
		{
			Item.UpdateItemPos(ITEM_UPDATE.ALL);
		}
		
		if (flyQueue.Count > 0)
		{
			Vector2 step = flyQueue[0];
			
			if (BlockField.IsPassable(GetGX() + (int)step.x, GetGY() + (int)step.y) || g.ignorePhysics)
			{
				flyQueue.RemoveAt(0);
				g.FlyToDir(step);
			}
			else
			{
				// A blocked next cell becomes the attack target, and the rest of the queue is
				// dropped.
				StartAttack(GetGX() + (int)step.x, GetGY() + (int)step.y);
				flyQueue = null;
				g.busy = false;
			}
		}
		else
		{
            BlockField.I.objectsToWait.Remove(gameObject);
			hasFlightFinished = true;
			
			if (onFlyFinishCallback != null)
			{
				// Cleared before the call so that the callback can register a new callback without
				// losing it.
				Action cb = onFlyFinishCallback;
				onFlyFinishCallback = null;
				cb();
			}
			
			g.busy = false;
		}
		
		CheckDriveParticle();
	}

	/// <summary>
	/// Runs only while hp &gt; 0. A STANDARD block in the cell below (GY-1) gives the particles
	/// normal gravity (1); anything else makes them flat (-2).
	/// </summary>
	public void CheckDriveParticle()
	{
        if (g.GetHP() > 0)
		{
			if (BlockField.GetCell(GetGX(), GetGY() - 1).type == BLOCK_TYPE.STANDARD)
			{
				SetDriveParticleNormal();
			}
			else
			{
				SetDriveParticleFlat();
			}
		}
	}

	/// <summary>
	/// Tints the body red and shakes it while charging. When the shake ends, it hits the target
	/// cell's block with 2. If that cell is STANDARD, enemy drones try moving again, and then the
	/// tint is reset to white.
	/// </summary>
	public void StartAttack(int ax, int ay)
	{
		BlockField.I.objectsToWait.Add(gameObject);
		Block.Colorize(body.gameObject, new Color(1, 0, 0));
		SoundManager.I.PlaySound(SOUND_ID.DroneCharging, SOUND_ID.DroneCharging_vol);
		shake = Shake.Create(bodyGO, 0.005f, -0.0009f, SHAKE_TYPE.TWO_D, 0.1f);
		
		shake.onFinishCallback = () => 
		{
            BlockField.I.objectsToWait.Remove(gameObject);
            Cell c = BlockLevel.GetCell(ax, ay);
			
			if (c.block != null)
			{
				c.block.GetComponent<Block>().Hit(2, g, false, false);
				
				if (c.type == BLOCK_TYPE.STANDARD)
				{
					TryMoving(true);
				}
			}
			
			Block.Colorize(body.gameObject, new Color(1, 1, 1));
		};
	}

	public void EatChips()
	{
		// The position set just after this is overwritten by the 0.5 x local offset.
		// StopEatingChips finds this object by Unity's "(Clone)" instance name and removes one
		// match per call.
		GameObject go = (GameObject)Instantiate(Resources.Load("ChipsParticle"));
		SoundManager.SM.PlaySound(SOUND_ID.DroneEatChips, SOUND_ID.DroneEatChips_vol, true);
		go.transform.parent = body.transform;
		go.transform.position = new Vector3(0, 0, 0);
		go.transform.localPosition = new Vector3(0.5f, 0f, 0f);
	}
	
	public void StopEatingChips()
	{
		if (bodyGO.transform.Find("ChipsParticle(Clone)") != null)
		{
			SoundManager.SM.StopSound(SOUND_ID.DroneEatChips, 0.5f);
			Destroy(bodyGO.transform.Find("ChipsParticle(Clone)").gameObject);
		}
	}

	public void ShowTongue()
	{
		// Only the latest tongue is kept in this field, so StopTongue should be called before
		// ShowTongue is called again.
		tongue = GunDeco.Create(bodyGO);
		tongue.Init(g.GetAtlas(ATLAS_ID.DRONE), (int)FRAME.TONGUE);
		tongue.transform.localPosition = new Vector3(0, 0, -0.03f);
		int ani = tongue.s.AddAnim(new int[] { 7, 8 }, 0.08f, true);
		tongue.s.Play(ani, true);
		SoundManager.I.PlaySound(SOUND_ID.DroneTongue, SOUND_ID.DroneTongue_vol);
	}

	public void StopTongue()
	{
		SoundManager.I.StopSound(SOUND_ID.DroneTongue, 0.1f);
		Destroy(tongue.gameObject);
	}

	/// <summary>
	/// Stops tweens on the body and puts it at local y 0 before the danger tilt.
	/// </summary>
	private void SetBodyStartPos()
	{
		iTween.Stop(bodyGO);
		Vector3 vp = bodyGO.transform.localPosition;
		vp.y = 0;
		bodyGO.transform.localPosition = vp;
	}

	/// <summary>
	/// MoveBodyUpAni and MoveBodyDownAni each start the other when they finish, making an endless
	/// bob of ±0.2 with 1 s per half. SetBodyStartPos's iTween.Stop breaks the loop.
	/// </summary>
	private void MoveBodyUpAni()
	{
		iTween.MoveBy(bodyGO, iTween.Hash("amount", new Vector3(0, BODY_ANI, 0), "time", 1f, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyDownAni", "oncompletetarget", gameObject));
	}
	
	private void MoveBodyDownAni()
	{
		iTween.MoveBy(bodyGO, iTween.Hash("amount", new Vector3(0, -BODY_ANI, 0), "time", 1f, "easetype", "easeInOutQuad", "oncomplete", "MoveBodyUpAni", "oncompletetarget", gameObject));
	}

	public IEnumerator Blink()
	{
		while (true)
		{
			if (mode == Drone.MODE.RED)
			{
				body.Play(ANI_BLINK_RED, true);
			}
			else
			{
				body.Play(ANI_BLINK_GREEN, true);
			}

            // Waits a random 0 to 5 s, because Random.value lies in [0,1].
            yield return new WaitForSeconds(UnityEngine.Random.value * 5);
		}
	}

	public void StartDamageAni()
	{
		isDamaged = true;
		// Started by name so that StopDamageAni can stop it by name. It makes smoke every 0.25 s.
		StartCoroutine("SmokeAni");
	}

	public void StopDamageAni()
	{
		isDamaged = false;
		StopCoroutine("SmokeAni");
	}
	
	private IEnumerator SmokeAni()
	{
		while (true)
		{
			Smoke.Create(gameObject, 1, 1f);
			yield return new WaitForSeconds(0.25f);
		}
	}
}
