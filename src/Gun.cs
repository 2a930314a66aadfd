using UnityEngine;
using System.Collections;

public class Gun : MonoBehaviour
{
    public System.Action OnActivatedCallback;

	public Block b;

	public CHAR_TYPE charType; // Type of character.
	public CHAR_SUBTYPE charSubType; // Subtype of character.
	
	public GunInitObj dataObj;

	// State
	public string label; // Label of character.
	public int dirY; // In case of gun, where it's flying, up or down 1 or -1.
	public bool ignorePhysics; // If it should be ignored by physics engine.
	public bool busy; // Busy when doing character actions, no new action should be initiated.
	public bool active; // Only in active state the gun can act autonomously.
	public bool isPlayer; // If this is a player controlled character.
	public bool isNPC;
	public bool isFlying; // If it's an airborn character.
	public bool inPrison;
	public bool isSwimming;
	public bool isCarrying;
	public int stuckCnt;
	public bool lockActivation; // When true, character can not be activated since player is not controlling the character.
	public bool lockShotMode;

	// Sprites
	public GameObject main;
	public Spritemap armor;
	public Spritemap ammo;
	public string trajectoryColor;
	
	// Control
	public static int FIRE_RANGE = 12; // Range of normal weapon fire.
	public static int BULLET_VEL = 25; // Initial bullet velocity.
	public static int BULLET_VEL_UPGRADE = 2; // Upgrade bullet velocity.
	public int oldAngle;
	public int steps; // Used while the character is speeding.

	// Attributes
	public int level = 1; // Level of character.
	public int dir = 1; // Direction the character is facing: 1 = right, -1 = left.
	public int orgY = -1; // Temporariliy overrides Y with this value. Reset if >= 0.
	public CHAR_ACTION action = CHAR_ACTION.FIRE; // Current character action.
	public int bulletVel = BULLET_VEL; // Current firing velocity for bullet.
	public int BULLETVEL_MAX = 31; // Maximum firing velocity for bullet.
	public float breathingSpeed = 1;

	private float JUMP_HEIGHT = 0.2f;
	private float BODY_ANI = 0.05f;
	public bool isEnemy = true;
	public bool canFire = true;
	public bool showArmor = true;
	public bool showAmmo = true;
	
	// HP
	public int hp = 1; // Current hitpoints.
	private int hpStart = 1; // Start value of hp.
	private int HP_MAX = 8; // Maximum possible hp.
	
	// Ammo indicator
	private int power = 1; // Current power of weapon.
	private int POWER_MAX = 6; // Maximum possible power.
	
	// Trajectory
	private Trajectory trajectory;
	
	// Angles
	public float ANI_JUMP_TIME = 0.02f;
    public int angleID = 1;
	
	// Looks up child sprites and creates the trajectory.
	void Awake()
	{
		// Terrain checks depend on this flag, so a unit block is never treated as ground.
		b = GetComponent<Block>();
		b.isTerrain = false;
		
		main = transform.FindChild("Main").gameObject;
		
		armor = main.transform.FindChild("Armor").gameObject.GetComponent<Spritemap>();
		ammo = main.transform.FindChild("Ammo").gameObject.GetComponent<Spritemap>();
		
		dataObj = new GunInitObj();
		
		// The trajectory is a child so it follows the unit; the 0.5/-0.5 local offset puts its
		// origin at the cell centre.
		GameObject traj = (GameObject)Instantiate(Resources.Load("Trajectory"));
		traj.transform.parent = transform;
		traj.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		traj.transform.localPosition = new Vector3(0.5f, -0.5f, BlockField.GetLayer(LAYER.TRAJECTORY));
		trajectory = traj.GetComponent<Trajectory>();
		trajectory.owner = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Only z changes here, which sets the draw layer; the grid position stays as placed.
		Vector3 p = transform.position;
		p.z = BlockField.GetLayer(LAYER.GUN);
		transform.position = p;
		
		armor.Initialize(ATLAS_ID.ARMOR); 
		armor.gameObject.renderer.enabled = false;
		
		ammo.Initialize(ATLAS_ID.POWER); 
		ammo.gameObject.renderer.enabled = false;
		
		// Get init data.
		SetHP(dataObj.hp);
		SetPower(dataObj.power);
		inPrison = dataObj.inPrison;
		label = dataObj.label;
		charSubType = dataObj.charSubType;
		// The integer Random.Range excludes its upper bound, so angleEnd itself is never picked.
		SetAngleID(Random.Range(dataObj.angleStart, dataObj.angleEnd));
		
		// Roles come from substrings of the label: "Player" anywhere makes a player unit, "Crew"
		// anywhere makes an NPC.
		isPlayer = label != null && ! (label.IndexOf("Player") == -1);
		isNPC =  label != null && ! (label.IndexOf("Crew") == -1);
		
		bulletVel = BULLET_VEL;

		if (isEnemy == false) {
			// Only a label whose first "_"-separated token is exactly "Crew" starts inactive.
			if (label != null && label.Split("_"[0])[0] == "Crew")
			{
				active = false;
			}
		} else {
			// Enemies start facing left.
			dir = -1;
		}
	}
	
	public void MoveUp()
	{
		b.MoveUp();
		AniUp();
		DrawTrajectory(false);
	}

	public void MoveDown(int steps = 1)
	{
		b.MoveDown(steps);
		
		AniFall(false);
		
		DrawTrajectory(false);
	}
	
	public void MoveRight()
	{
		b.SetRight();
		AniMove();
		DrawTrajectory(false);
	}

	public void MoveLeft()
	{
		b.SetLeft();
		AniMove();
		DrawTrajectory(false);
	}
	
	public void FlyLeft()
	{
		b.SetLeft();
		dir = -1;
		dirY = 0;
		AniFly();
	}
	
	public void FlyRight()
	{
		b.SetRight();
		dir = 1;
		dirY = 0;
		AniFly();
	}
	
	public void FlyUp()
	{
		b.SetUp();
		dir = 0;
		dirY = 1;
		AniFly();
	}
	
	public void FlyDown()
	{
		b.SetDown();
		dir = 0;
		dirY = -1;
		AniFly();
	}
	
	public void FlyToDir(Vector2 dirXY)
	{
		b.gx += (int)dirXY.x;
		b.gy += (int)dirXY.y;
		b.JumpToPos();
		dir = (int)dirXY.x;
		dirY = (int)dirXY.y;
		AniFly();
	}
	
	public void TurnLeft()
	{
		dir = -1;
		
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().UpdateSpritemap();
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().Init();
			break;
			
			case CHAR_TYPE.CLEANBOT:
				GetComponent<CleanBot>().Init();
			break;
		}
	}
	
	public void TurnRight()
	{
		dir = 1;
		
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().UpdateSpritemap();
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().Init();
			break;
			
			case CHAR_TYPE.CLEANBOT:
				GetComponent<CleanBot>().Init();
			break;
		}
	}
	
	// Return x coord of cahracter location in blockfield coord system.
	public int GetGX()
	{
		return b.GetGX();
	}

	// Return y coord of cahracter location in blockfield coord system.
	public int GetGY()
	{
		return b.GetGY();
	}

	// Return x coord of cahracter location in game coord system.
	public int GetFieldGX()
	{
		// Subtracts the grid origin, so the result is relative to the current field rather than
		// the whole block field.
		return b.GetGX() - BlockField.GetGridX();
	}

	// Return y coord of cahracter location in game coord system.
	public int GetFieldGY()
	{
		return b.GetGY() - BlockField.GetGridY();
	}

	// Return index of the current angle.
	public int GetAngleID()
	{
		return angleID;
	}
	
	public int GetAngle()
	{
		return GunUtils.I.gunAngles[angleID];
	}

	// Set index of the current angle.
	public void SetAngleID(int angleID)
	{
		this.angleID = angleID;
	}
	
	public Atlas GetAtlas(ATLAS_ID atlasID)
	{
		Atlas a = Atlas.GetAtlas(atlasID);
		
		// Facing left shifts the atlas start by 16*8 = 128 to reach the mirrored frames.
		if (dir == -1) a.startX += 16*8;
		
		return a;
	}

	// Set temporary push value of Y coordinate.
	public void SetTempPush(int gy)
	{
		// orgY keeps the real row so ResetTempPush can restore it; -1 means no push is active.
		orgY = GetGY();
		b.SetGY(gy);
		b.JumpToPos();
		
		DrawTrajectory(false);
	}
	
	// Reset temporary push.
	public void ResetTempPush()
	{
		// Only restores when a push was recorded, so calling it twice is harmless.
		if (orgY != -1)
		{
			b.SetGY(orgY);
			b.JumpToPos();
		
			DrawTrajectory(false);
			orgY = -1;
		}
	}
	
	// Draw trajectory of bullet as seen in visial representation.
	public Vector2 DrawTrajectory(Vector3 vel, bool forceTargetHL = false)
	{
		Vector2 target = Vector2.zero;

		// A trajectory is drawn only when the unit can fire, is active, is not imprisoned, is not
		// the unit currently speeding, and trajectories are not globally locked; the current unit
		// gets the highlighted variant.
		if (lockShotMode == false && GunUtils.I.lockTrajectories == false && canFire && active && inPrison == false && GunUtils.I.speedGun != this) {
			target = trajectory.Draw(vel, trajectoryColor, GunUtils.I.current == this, forceTargetHL);
		}
		
		// Runs after the draw check, so a unit that cannot fire or is swimming always ends up with
		// no trajectory shown.
		if (canFire == false || isSwimming) RemoveTrajectory();
		
		return target;
	}
	
	// Draw trajectory of bullet as seen in visial representation.
	public Vector2 DrawTrajectory(bool forceTargetHL = false)
	{
		Vector2 target = Vector2.zero;
		
		if (lockShotMode == false && GunUtils.I.lockTrajectories == false && canFire && active && inPrison == false && GunUtils.I.speedGun != this) {
			target = trajectory.Draw(GunUtils.I.GetVelocityFromGun(this), trajectoryColor, GunUtils.I.current == this, forceTargetHL);
		}
		
		if (canFire == false || isSwimming) RemoveTrajectory();
		
		return target;
	}
	
	// Remove draw of trajectory.
	public void RemoveTrajectory()
	{
		trajectory.Remove();
	}
	
	// Set angle by ID and nothing else!
	public void SetAngle(int angleID)
	{
		this.angleID = angleID;
		// Angle index 0 is the "no fire" angle, and every angle setter updates canFire through
		// this line.
		canFire = (angleID != 0);
		
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().UpdateAngle();
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().UpdateAngle();
			break;
		}
	}
	
	public void SetNextAngle()
	{
		// Stepping stays within 1..Length-1; index 0 can only be reached through Mute or a direct
		// SetAngle(0).
		if (angleID < GunUtils.I.gunAngles.Length-1)
		{
			angleID++;
			SoundManager.SM.PlaySound(SOUND_ID.ChangeAngle, SOUND_ID.ChangeAngle_vol);
			SetAngle(angleID);
		}
	}
	
	public void SetPrevAngle()
	{
		// Stops at 1 so stepping never lands on the no-fire angle 0.
		if (angleID > 1)
		{
			angleID--;
			SoundManager.SM.PlaySound(SOUND_ID.ChangeAngle + "1", SOUND_ID.ChangeAngle_vol);
			SetAngle(angleID);
		}
	}
	
	// Angled 0 so it won't fire.
	public void Mute()
	{
		// The current angle is saved so Unmute can return to it.
		oldAngle = angleID;
		SetAngle(0);
		DrawTrajectory(false);
	}
	
	// Angle back to original state.
	public void Unmute()
	{
		// Restores only while the unit is still muted; if the angle was changed in between, that
		// change is kept.
		if (angleID == 0) {
			SetAngle(oldAngle);
			DrawTrajectory(false);
		}
	}

	// Upon hit of other object.
	public int Hit(int power, Gun owner, bool melee = false)
	{
		// Evaluated before damage is applied: a non-enemy that is already at 0 hp is knocked out,
		// and one more hit kills it for good.
		bool wasKnockedOut = hp == 0 && !isEnemy;
		
		// Abs makes a negative power damage the unit too. For example, hp 2 hit by 3 gives -1.
		hp -= Mathf.Abs(power);
		
		Explosion.Create(this.gameObject);
		
		if (charType == CHAR_TYPE.DRONE && melee == true)
		{
			GetComponent<Drone>().Explode();
		}
		
		if (hp <= 0)
		{
			// Drones are never destroyed on this path; their death goes through the knocked-out
			// branch below.
			bool isDrone = GetComponent<Drone>() != null;
			
			SoundManager.SM.PlaySound(SOUND_ID.Hit, SOUND_ID.Hit_vol);
			SoundManager.SM.PlaySound(SOUND_ID.Explosion, SOUND_ID.Explosion_vol);
			
			Smoke.Create(this.gameObject, 5, 1.0f);
			
			
			// hp < 0 needs a hit that overshoots. A knocked-out player hit for 1 goes from 0 to -1
			// and is destroyed.
			if ((isEnemy || (!isEnemy && wasKnockedOut && hp < 0)) && !isDrone) // Enemies or miners die totally.
			{
				b.CreateGunHitParticles(30);
				
				// The unit is taken out of the global list before it is destroyed, so lookups stop
				// returning it.
				GunUtils.I.guns.Remove(this);
				
				if (GameManager.GM.currentMap != MAP_ID.SPACE_SHIP)
				{
					int itemType;
					
					// The integer Random.Range excludes its upper bound, so this is always 1 drop
					// unless loot is 0 or less.
					int numLoot = Random.Range(1, 2);
					
					if (dataObj.loot <= 0) numLoot = 0;
					
					for (int i = 0; i < numLoot;i++) {
						// Each drop has an even chance of being item type 2 or item type 3.
						if (UnityEngine.Random.value > 0.5f) itemType = (int)ITEM.AMMO;
						else itemType = (int)ITEM.ARMOR;
						
						Item.Create(itemType, GetGX(), GetGY(), BlockField.BF.gameObject, true);
					}
				}
				
				Object.Destroy(this.gameObject);
			}
			else // The player's characters only die temporarily.
			{
				b.CreateGunHitParticles(5);
				
				// Negative hp is clamped back to 0 so the armor gauge and later hits see a plain
				// knockout.
				hp = 0;
				active = false;
				
				UpdateArmor();
				
				// Any sibling component may react with a damage animation; if none handles it,
				// nothing fails.
				SendMessage("SetDamageAni", this, SendMessageOptions.DontRequireReceiver);
			}
			
			if (GunUtils.I.observer != null) { GunUtils.I.observer.SendMessage("NoticeGunHit", this, SendMessageOptions.DontRequireReceiver); }
		}
		else
		{
			SoundManager.SM.PlaySound(SOUND_ID.Hit, SOUND_ID.Hit_vol);
			
			b.CreateGunHitParticles(3);
			
			Smoke.Create(this.gameObject, 2, 1.0f);
			
			UpdateArmor();
			
			if (GunUtils.I.observer != null) { GunUtils.I.observer.SendMessage("NoticeGunHit", this, SendMessageOptions.DontRequireReceiver); }
		}
			
		return hp;
	}
	
	public void Remove()
	{
		GunUtils.I.guns.Remove(this);
		SendMessage("Remove", this, SendMessageOptions.DontRequireReceiver);
		Object.Destroy(this.gameObject);
	}
	
	// Set hp value.
	public void SetHP(int hp)
	{
		hp = Mathf.Min(hp, HP_MAX);
		hpStart = this.hp = hp;
	}
	
	// Return hp value.
	public int GetHP()
	{
		return hp;
	}
	
	// Returns true if hp is full, else false.
	public bool IsHPFull()
	{
		return hp == hpStart;
	}

	// Add armor to character.
	public bool AddArmor(int delta)
	{
		// The check uses the old hp, so a large delta still gets capped. For example, 7 + 3
		// becomes 8.
		if (hp < HP_MAX) // Only if possible.
		{
			hp += delta;
			hp = Mathf.Min(hp, HP_MAX);
			
			UpdateArmor();	
			
			return true;
		} else {
			return false;
		}
	}
	
	// Set power value.
	public void SetPower(int power)
	{
		power = Mathf.Min(power, POWER_MAX);
		this.power = power;
	}
	
	// Get power value.
	public int GetPower()
	{
		return power;
	}
	
	// Add power to weapon.
	public bool AddPower(int delta)
	{
		// Same rule as armor: with power 5 and delta 4 the result is capped at 6.
		if (power < POWER_MAX) // Only if possible.
		{
			power += delta;
			power = Mathf.Min(power, POWER_MAX);
			UpdateAmmo();
			
			return true;
		} else {
			return false;
		}
	}
	
	// Initialize speed up project and activates it.
	public void InitSpeedUp()
	{
		// The unit gets one round's worth of moves; while it is the speedGun, all trajectories are
		// hidden and locked.
		steps = GameSim.I.numMovesPerRound;
		
		GunUtils.I.speedGun = this;
		GunUtils.I.RemoveTrajectories();
		GunUtils.I.lockTrajectories = true;
		
		TryMoving();
	}
	
	// Upgrade aim.
	public bool UpgradeAim()
	{
		if (bulletVel < BULLETVEL_MAX)
		{
			// Starting from 25, steps of 2 reach 27, 29 and 31, then the check stops further
			// upgrades.
			bulletVel += BULLET_VEL_UPGRADE;
			
			return true;
		}
			
		return false;
	}
	
	public void NextSpeedStep()
	{
		// steps is decremented only when the unit is not busy. If busy, the speed phase ends at
		// once. With steps 3 the unit makes two further moves.
		if (busy == false && --steps > 0) {
			TryMoving();
		} else {
			// Clears the speedGun marker; lockTrajectories is left as it is here.
			GunUtils.I.speedGun = null;
		}
	}
	
	// Start to swim with character.
	public void StartSwimming()
	{
		isSwimming = true;
		
		DrawTrajectory(false);
		
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().StartSwimAni();
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().StartSwimAni();
			break;
		}
	}
	
	// Stop to swim with character.
	public void StopSwimming()
	{
		isSwimming = false;
		
		DrawTrajectory(false);
		
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().StopSwimAni();
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().StopSwimAni();
			break;
		}
	}
	
	// Upgrade preview.
	public bool ShowArmorUpgrade()
	{
		if (hp < HP_MAX) {
			StartCoroutine("UpdateArmorPreview");
			return true;
		} else {
			return false;
		}
	}
	
	// Preview armor upgrade.
	public IEnumerator UpdateArmorPreview()
	{
		int delta = 1;
		
		while (true)
		{
			// At maximum hp the preview shows only the current value instead of blinking.
			if (delta+hp > HP_MAX) delta = 0;
			
			armor.SetFrameNum(hp+delta);
			
			// The gauge alternates between hp+1 and hp at every preview tick.
			delta = delta == 1 ? 0 : 1;
			
			yield return new WaitForSeconds(GunUtils.I.ITEM_PREVIEW_TIME);
		}
	}
	
	// Stop preview armor upgrade.
	public void StopArmorUpgrade()
	{
		// Stopping by name works because the coroutine was started with the string form.
		StopCoroutine("UpdateArmorPreview");
		UpdateArmor(); // Reset armor state.
	}
	
	// Upgrade preview.
	public bool ShowAmmoUpgrade()
	{
		if (power < POWER_MAX) {
			StartCoroutine("UpdateAmmoPreview");
			return true;
		} else {
			return false;
		}
	}
	
	// Preview power upgrade.
	public IEnumerator UpdateAmmoPreview()
	{
		int delta = 1;
		
		while (true)
		{
			if (delta+power > POWER_MAX) delta = 0;
			
			ammo.SetFrameNum(power+delta);
			
			delta = delta == 1 ? 0 : 1;
			
			yield return new WaitForSeconds(GunUtils.I.ITEM_PREVIEW_TIME);
		}
	}
	
	// Stop preview power upgrade.
	public void StopAmmoUpgrade()
	{
		StopCoroutine("UpdateAmmoPreview");
		UpdateAmmo(); // Reset ammo state.
	}
	
	//  Preview speed upgrade.
	public void ShowSpeedUpgrade()
	{
		StartCoroutine("UpdateSpeedPreview");
	}
	
	// Stop preview speed upgrade.
	public void StopSpeedUpgrade()
	{
		StopCoroutine("UpdateSpeedPreview");
	}
	
	// Preview speed upgrade.
	public IEnumerator UpdateSpeedPreview()
	{
		while (true)
		{
			AniJump(ANI_JUMP_TIME / 2f);
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	// Upgrade preview.
	public bool ShowAimUpgrade()
	{
		if (bulletVel < BULLETVEL_MAX) {
			StartCoroutine("UpdateAimPreview");
			return true;
		} else {
			return false;
		}
	}
	
	// Preview aim upgrade.
	public IEnumerator UpdateAimPreview()
	{
		// The first tick shows the upgraded velocity, then it alternates with the current one.
		int speed = 0;
		
		while (true)
		{
			speed = speed == 1 ? 0 : 1;
			
			DrawTrajectory(GunUtils.I.GetVelocityFromGun(this, BULLET_VEL_UPGRADE*speed), false);

			yield return new WaitForSeconds(GunUtils.I.ITEM_PREVIEW_TIME);
		}
	}
	
	// Stop preview aim upgrade.
	public void StopAimUpgrade()
	{
		StopCoroutine("UpdateAimPreview");
		// Draws with the current, non-upgraded velocity and then redraws through the normal path,
		// which also applies the hide rules.
		DrawTrajectory(GunUtils.I.GetVelocityFromGun(this), false);
		DrawTrajectory(false);
	}
	
	// Show icon for upgrade attempt.
	public void ShowIncompatibleUpgrade()
	{
		GameObject incompObj = (GameObject)Instantiate(Resources.Load("Incompatible"));
		incompObj.transform.parent = transform;
		incompObj.transform.position = new Vector3(0, 0, 0);
		incompObj.transform.localPosition = new Vector3(0, 0, -0.001f);
	}
	
	// Stop icon for upgrade attempt.
	public void StopIncompatibleUpgrade()
	{
		// Removes only the first Incompatible icon found among the children.
		Incompatible incompObj = GetComponentInChildren<Incompatible>();
		if (incompObj != null)
		{
			Destroy(incompObj.gameObject);
		}
	}
	
	private ParticleSystem sweatParticle;
	
	// Start sweating.
	public void StartSweating()
	{
		GameObject sweatObj = (GameObject)Instantiate(Resources.Load("SweatParticle"));
		
		sweatObj.transform.parent = transform;
		sweatObj.transform.position = new Vector3(0, 0, 0);
		sweatObj.transform.localPosition = new Vector3(0.5f, 0, 0.0f);
			
		sweatParticle =  sweatObj.GetComponent<ParticleSystem>();
		// Light blue at half alpha.
		sweatParticle.startColor = new Color(0.835f, 0.96f, 1.0f, 0.5f);

	}
	
	// Stop sweating.
	public void StopSweating()
	{
		sweatParticle.Stop();
		// The one-second delay lets particles already emitted fade out before the object is
		// removed.
		Object.Destroy(sweatParticle.gameObject, 1.0f);
	}
	
	public void ActivateInfos(bool ani = true)
	{
		float addTime = 0.2f;

		if (!ani) 
			addTime = 0.0f;

		armor.gameObject.renderer.enabled = showArmor;

		// Frames 1..hp play as a fill-up animation, e.g. hp 3 gives {1,2,3}; with hp 0 the
		// animation is empty.
		int[] animArmor = new int[hp];
		
		for (int i = 1; i <= hp; i++)
		{
			animArmor[i-1] = i;
		}
		
		int aniArmor = armor.AddAnim(animArmor, addTime, false);
		armor.Play(aniArmor, true);
		
		ammo.gameObject.renderer.enabled = showAmmo;

		int[] animPower = new int[power];
		
		for (int i = 1; i <= power; i++)
		{
			animPower[i-1] = i;
		}
		
		int aniPower = ammo.AddAnim(animPower, addTime, false);
		ammo.Play(aniPower, true);
	}
	
	public void DeactivateInfos()
	{
		armor.gameObject.renderer.enabled = false;
		ammo.gameObject.renderer.enabled = false;
	}
	
	// Display current hp.
	private void UpdateArmor()
	{
		armor.SetFrameNum(hp);
	}
	
	// Display current power.
	public void UpdateAmmo()
	{
		// Frame row 0 is the normal gauge; UpdateEmptyAmmo uses row 1 with the same power count.
		ammo.SetFrame(0, power);
	}
	
	public void UpdateEmptyAmmo()
	{
		ammo.SetFrame(1, power);
	}
	
	// Actives character.
	public void Activate(bool force = false)
	{
		// force skips both the "already active" and the "knocked out" checks.
		if ((active == false && hp > 0) || force == true)
		{
			// The observer is notified even when lockActivation then blocks the actual activation.
			if (GunUtils.I.observer != null) { GunUtils.I.observer.SendMessage("NoticeEnemyActivation", this, SendMessageOptions.DontRequireReceiver); }
			
			if (lockActivation == false)
			{
				switch (charType) {
					case CHAR_TYPE.GUNCHAR:
						GetComponent<Gunchar>().Activate(force);
					break;
					
					case CHAR_TYPE.GUNDIAN:
						GetComponent<Gundian>().Activate();
					break;
					
					case CHAR_TYPE.DRONE:
						GetComponent<Drone>().Activate();
					break;
				}
			}
		}
	}
	
	// Checking under-block action.
	public void CheckBottomBlockAction()
	{
		// A liquid cell directly below the unit starts swimming; leaving the liquid is not handled
		// here.
		if (BlockLevel.GetCell(GetGX(), GetGY()-1).type == BLOCK_TYPE.LIQUID)
		{
			StartSwimming();
		}
	}
	
	// Check if we on top of passengers.
	public void CheckCarrying()
	{
		if (isEnemy == false)
		{
			// Only a non-enemy unit standing in the cell directly above counts as a passenger;
			// enemy units are ignored.
			if (GunUtils.I.PickGunAt(GetGX(), GetGY()+1) != null && GunUtils.I.PickGunAt(GetGX(), GetGY()+1).isEnemy == false)
			{
				if (!isCarrying)
				{
					StartCarry();
				}
			}
			else
			{
				if (isCarrying)
				{
					StopCarry();
				}
			}
		}
	}
	
	// Start character to carry passenger.
	public void StartCarry()
	{
		// A carrier cannot act and hides its gauges until the passenger leaves.
		active = false;
		isCarrying = true;
		
		DeactivateInfos();
		StartSweating();
		
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().StartCarryAni();
			break;
		}
	}

	// Stop character to carry passenger.
	public void StopCarry()
	{
		// Ending a carry always reactivates the unit, whatever its active state was before.
		active = true;
		isCarrying = false;

		ActivateInfos(true);
		StopSweating();
		
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().StopCarryAni();
			break;
		}
	}


	// Repair to full health.
	public void Repair()
	{
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().EndDamageAni();
			break;
		}
	}

	// Start firing animation.
	public void StartShootAni()
	{
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().StartShootAni();
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().StartShootAni();
			break;
		}
	}
	
	public void AniJump(float time)
	{
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().AniJump(time);
			break;
		
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().AniJump(time);
			break;
		}
	}
	
	public void AniUp()
	{
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().AniUp();
			break;
		
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().AniUp();
			break;
		}
	}

	public void AniFall(bool ani)
	{
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().AniFall(ani);
			break;
		
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().AniFall(ani);
			break;
		}
	}

	public void AniMove()
	{
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().AniMove();
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().AniMove();
			break;
			
			case CHAR_TYPE.CLEANBOT:
				GetComponent<CleanBot>().AniMove();
			break;
		}
	}
	
	public void AniFly()
	{
		switch (charType) {
			
			case CHAR_TYPE.DRONE:
				GetComponent<Drone>().AniFly();
			break;
		}
	}
	
	public void TryMoving(bool enemies = false)
	{
		switch (charType) {
				
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().TryMoving(enemies);
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().TryMoving(enemies);
			break;
			
			case CHAR_TYPE.DRONE:
				GetComponent<Drone>().TryMoving(enemies);
			break;
		}
	}
	
	public void FinishAni()
	{
		switch (charType) {
			case CHAR_TYPE.GUNCHAR:
				GetComponent<Gunchar>().FinishAni();
			break;
			
			case CHAR_TYPE.GUNDIAN:
				GetComponent<Gundian>().FinishAni();
			break;
		}
	}
}
