/*
 * Keeps the lists of gun characters and animals behind a static instance `I`, which `Awake` sets,
 * and drives the turn-based actions of the guns. `Create` loads a character prefab and appends its
 * `Gun` to `guns`. `SortGunOrder` sorts that list by grid X, and the list order then decides
 * crosshair cycling and the order in which guns act. A round starts with `InitFireGuns`, then
 * `PrepareNextGun` and `StartAction` are repeated until no ready gun is left. `UpdateGunPos`
 * settles guns vertically, resolves clashes between opposing guns, removes fallen ones and
 * restarts the level when no player gun remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunUtils : MonoBehaviour
{
	public bool introMode = true;
	
	public string PATH = "Chars/";
	
	public string NAME_GUNCHAR = "Gunchar";
	
	public float ITEM_PREVIEW_TIME = 0.2f;
	
	public int[] gunAngles = new int[] {0, 2, 4, 5, 7, 9, 11, 13, 15, 17, 18, 20, 22, 24, 27, 30, 34, 40, 50, 60, 70, 80, 90};
	
	static public GunUtils I;
	
	public List<Gun> guns;
	
	public List<GameObject> animals;
	
	public Gun current;
	
	public Crosshair crosshair;
	
	/// <summary>
	/// Despite its name, this is the index of the next gun that `GetNextGun` examines;
	/// `InitFireGuns` resets it to 0 and it only counts up.
	/// </summary>
	public int shotGunsLeft;
	
	public int walkingGuns;
	
	public Gun speedGun;
	
	/// <summary>
	/// When true, `DrawTrajectories` draws nothing; `RemoveTrajectories` ignores this flag.
	/// </summary>
	public bool lockTrajectories;
	
	// animations

	private float JUMP_HEIGHT = 0.2f;
	
	private float BODY_ANI = 0.05f;
	
	public float ANI_JUMP_TIME = 0.2f;
	
	/// <summary>
	/// Optional receiver of the `NoticeGun...` messages; when it is null, no notice is sent.
	/// </summary>
	public GameObject observer;
	
	
	/// <summary>
	/// Rotates counterclockwise about the Z axis and keeps z; for example, (0,1,0) rotated by 90
	/// gives cos 0 and sin 1, so cx = -1 and cy = 0.
	/// </summary>
	static public Vector3 RotateXY(Vector3 p, float deg) {
		float cos = Mathf.Cos(deg*Mathf.Deg2Rad);
		float sin = Mathf.Sin(deg*Mathf.Deg2Rad);
		
		float cx = p.x*cos - p.y*sin;
		float cy = p.y*cos + p.x*sin;
		
		return new Vector3(cx, cy, p.z);
	}
	
	/// <summary>
	/// Sends the grid position as a `Vector2` to every animal still alive; destroyed (null) entries
	/// are skipped, and animals without a `Scare` handler are ignored.
	/// </summary>
	public void ScareAnimals(int gx, int gy) {
		for (int i=0; i<animals.Count; i++) {
			
			if (animals[i] != null)
				animals[i].SendMessage("Scare", new Vector2(gx, gy), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ScareLittleAnimals(int gx, int gy) {
		for (int i=0; i<animals.Count; i++) {
			
			if (animals[i] != null)
				animals[i].SendMessage("ScareLittle", new Vector2(gx, gy), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ShooAwayAnimals(int gx, int gy) {
		for (int i=0; i<animals.Count; i++) {
			if (animals[i] != null)
				animals[i].SendMessage("ShooAway", new Vector2(gx, gy), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Only the five listed character types load a prefab. The new gun is appended to the end of
	/// `guns`, so the list stays unsorted by X until `SortGunOrder` runs.
	/// </summary>
	public Gun Create(CHAR_TYPE charType, int gx, int gy, GameObject parent) {
		GameObject prefab = null;
		switch(charType) {
		case CHAR_TYPE.GUNCHAR: prefab = (GameObject)Instantiate(Resources.Load(PATH + "Gun")); break;
		case CHAR_TYPE.GUNDIAN: prefab = (GameObject)Instantiate(Resources.Load(PATH + "Gundian")); break;
		case CHAR_TYPE.DRONE: prefab = (GameObject)Instantiate(Resources.Load(PATH + "Drone")); break;
		case CHAR_TYPE.WUTZI: prefab = (GameObject)Instantiate(Resources.Load(PATH + "Wutzi")); break;
		case CHAR_TYPE.CLEANBOT: prefab = (GameObject)Instantiate(Resources.Load(PATH + "CleanBot")); break;
		}
		
		prefab.transform.parent = parent.transform;
		
		Block b = prefab.GetComponent<Block>();
		b.tileID = 0;
		b.type = BLOCK_TYPE.GUN;
		b.SetPos(gx, gy);
		b.AdaptOldPos();
		
		Gun g = prefab.GetComponent<Gun>();
		g.charType = charType;
		
		guns.Add(g);
		
		return prefab.GetComponent<Gun>();
	}
	
	public void ResetTempPush() {
		int count = guns.Count;
		
		for (int i=0; i<count; i++) {
			guns[i].ResetTempPush();
		}
	}
	
	/// <summary>
	/// Only resets each gun's `orgY` to -1.
	/// </summary>
	public void UpdateTempPush() {
		Gun src;
		int count = guns.Count;
		for (int i=0; i<count; i++) {
			src = guns[i];
			
			src.orgY = -1;
		}
	}
	
	/// <summary>
	/// When `source` is itself a player, it is in the list at distance 0 and is returned first.
	/// </summary>
	public Gun GetClosestPlayer(Gun source) {
		int count = guns.Count;
		Gun g;
		List<GameObject> players = new List<GameObject>();
		for(int i=0; i<count; i++) {
			g = guns[i];
			
			if (g.isPlayer)
				players.Add(g.gameObject);
		}
		
		// Orders player guns by squared distance to source; the list must hold at least one player
		// gun, or players[0] throws.
		players.Sort(delegate (GameObject a, GameObject b) {
			Vector3 cDistA = a.transform.position - source.transform.position;
			Vector3 cDistB = b.transform.position - source.transform.position;
			
			if (cDistA.sqrMagnitude > cDistB.sqrMagnitude) {
				return 1;
			}
			else if (cDistA.sqrMagnitude < cDistB.sqrMagnitude) {
				return -1;
			}
			
			return 0;
		});
		
		return players[0].GetComponent<Gun>();
	}
	
	public void AdjustAims() {
		int count = guns.Count;
		Gun g;
		for (int i=0; i<count; i++) {
			g = guns[i];
			
			if (g.isEnemy && g.active) {
				g.SendMessage("AdjustAim", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void ResetMutes() {
		int count = guns.Count;
		Gun g;
		for (int i=0; i<count; i++) {
			g = guns[i];
			
			if (!g.isEnemy && g.active) {
				g.Unmute();
			}
		}
	}
	
	/// <summary>
	/// Counts every gun with `isPlayer`, even ones that are inactive, in prison or swimming.
	/// </summary>
	public bool IsGunTeamAlive() {
		int cc = guns.Count;
		Gun g;
		int numPlayers = 0;
		for (int i=0; i<cc; i++) {
			g = guns[i];
			if (g.isPlayer)
				numPlayers++;
		}
		return numPlayers > 0;
	}
	
	/// <summary>
	/// Returns the first match in list order, or null when no gun has the label.
	/// </summary>
	public Gun FindByLabel(string label) {
		int count = guns.Count;
		Gun g;
		for (int i=0; i<count; i++) {
			g = guns[i];
			
			if (g.label == label) {
				return g;
			}
		}
		
		return null;
	}
	
	public void ActivateGunchars() {
		int cc = guns.Count;
		Gun g;
		for (int i=0; i<cc; i++) {
			g = guns[i];
			if (!g.isEnemy && isReadyForAction(g)) {
				g.ActivateInfos(true);
			}
		}
	}
	
	public void ActivateEnemies() {
		int cc = guns.Count;
		Gun g;
		for (int i=0; i<cc; i++) {
			g = guns[i];
			// Enemies wake only when a player is within range per `InFireRange`, and never on the
			// space ship map.
			if (g.isEnemy && InFireRange(g) && GameManager.GM.currentMap != MAP_ID.SPACE_SHIP)
				g.Activate(false);
		}
	}
	
	public void DrawTrajectories() {
		if (!lockTrajectories) {
			int cc = guns.Count;
			Gun g;
			for (int i=0; i<cc; i++) {
				g = guns[i];
				
				g.DrawTrajectory(false);
			}
		}
	}
	
	public void RemoveTrajectories() {
		int cc = guns.Count;
		Aim.I.Hide();
		Gun g;
		for (int i=0; i<cc; i++) {
			g = guns[i];
			
			g.RemoveTrajectory();
		}
	}
	
	/// <summary>
	/// Angle ID 0 works as the unmute case. A nonzero angle mutes the gun and restarts the firing
	/// sequence through `GameSim.I.InitFireGuns`.
	/// </summary>
	public void MuteCurrentGun() {
		if (current != null) {
			if (current.GetAngleID() != 0) {
				current.Mute();
				GameSim.I.InitFireGuns();
				
				if (observer != null) observer.SendMessage("NoticeGunMute", current, SendMessageOptions.DontRequireReceiver);
			}
			else {
				current.Unmute();
				
				if (observer != null) observer.SendMessage("NoticeGunUnmute", current, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// The guns are sorted before cycling, so with no current gun the crosshair lands on the
	/// leftmost eligible gun.
	/// </summary>
	public void InitCrosshair() {
		GameObject go = (GameObject)Instantiate(Resources.Load("Crosshair"));
		
		crosshair = go.GetComponent<Crosshair>();
		
		SortGunOrder();
		
		CycleCrosshair(1);
	}
	
	public void RemoveCrosshair() {
		if (crosshair != null) {
			Destroy(crosshair.gameObject);
		}
	}
	
	public void SetCrosshair(Gun g) {
		// `current` is switched before the previous gun redraws, so that gun redraws while it is
		// no longer current.
		if (current != null && current != g) {
			Gun previous = current;
			current = g;
			previous.DrawTrajectory(false);
		}
		
		current = g;
		current.DrawTrajectory(false);
		
		crosshair.transform.position = g.transform.position + new Vector3(-0.5f, 0.5f, 0);
	}
	
	public void CycleGunAngle(int dir) {
		if (current != null) {
			// A `dir` of 0 steps to the next angle; any other value steps to the previous one.
			if (dir == 0) current.SetNextAngle();
			else current.SetPrevAngle();
			
			current.DrawTrajectory(false);
			
			if (observer != null) observer.SendMessage("NoticeGunAngleCycle", current.GetAngleID(), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Searches from the current gun's index toward the end (`dir` 1) or the start (`dir` -1), with
	/// no wrap-around; other `dir` values do nothing. For example, with [A,B,C] and B current,
	/// `dir` 1 checks B (skipped) and then C; if C is an enemy, the selection stays on B.
	/// </summary>
	public void CycleCrosshair(int dir) {
		// search current index
		int idx = 0;
		int cc = guns.Count;
		if (current != null) {
			for (int i=0; i<cc; i++) {
				if (current == guns[i])
				{
					idx = i;
					break;
				}
			}
		}
		
		if (dir == 1) {
			for (int i=idx; i<cc; i++) {
				if ( FindNextCrosshair(guns[i]) )
					break;
			}
		}
		else if (dir == -1) {
			for (int i=idx; i>=0; i--) {
				if ( FindNextCrosshair(guns[i]) )
					break;
			}
		}
	}
	
	bool FindNextCrosshair(Gun g) {
		if (g != current && !g.isEnemy && !g.isSwimming && !g.inPrison && g.active) {
			SetCrosshair(g);
			return true;
		}
		
		return false;
	}
	
	public void InitFireGuns() {
		// The static bullet list is replaced, and the scan index and `current` are cleared; this
		// must run before the `PrepareNextGun` calls of a round.
		Bullet.bullets = new List<Bullet>();
		
		shotGunsLeft = 0;
		
		current = null;
	}
	
	public bool PrepareNextGun() {
		current = GetNextGun();
		
		return current != null;
	}
	
	public bool isReadyForAction(Gun g) {
		return !g.isSwimming && !g.inPrison && g.active && g.action != CHAR_ACTION.OFF;
	}
	
	/// <summary>
	/// Needs a non-null `current`. It returns FIRE even when `FireGun` shot nothing, for example at
	/// angle 0.
	/// </summary>
	public CHAR_ACTION StartAction() {
		Gun g = current;
		CHAR_ACTION ret = CHAR_ACTION.OFF;
		
		if (g.action == CHAR_ACTION.FIRE) {
			FireGun();
			ret = CHAR_ACTION.FIRE;
		} else if (g.action == CHAR_ACTION.MOVE) {
			g.TryMoving(true);
			ret = CHAR_ACTION.MOVE;
		}
		
		return ret;
	}
	
	public void FireGun() {
		Gun g = current;
		if (isReadyForAction(g) && g.GetAngleID() != 0)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load("Bullet"));
			go.transform.parent = BlockField.BF.transform;
			
			Bullet b = go.GetComponent<Bullet>();
			b.owner = g;
			b.power = g.GetPower();
			// The bullet starts offset by (0.5,-0.5) from the gun transform.
			b.pos = g.transform.position + new Vector3(0.5f, -0.5f, 0);
			b.vel = GetVelocityFromGun(g);
			
			Bullet.bullets.Add(b);
			
			g.UpdateEmptyAmmo();
			
			g.StartShootAni();
			
			SoundManager.SM.PlaySound(SOUND_ID.Shot, SOUND_ID.Shot_vol);
			
			ScareAnimals(g.GetGX(), g.GetGY());
		}
	}
	
	public void ReloadGuns() {
		int count = guns.Count;
		for (int i=0; i<count; i++) {
			guns[i].UpdateAmmo();
		}
	}
	
	/// <summary>
	/// Walks from last to first, and always returns false.
	/// </summary>
	public bool MoveGuns() {
		int count = guns.Count;
		Gun g;
		for (int i=count-1; i>=0; i--) {
			g = guns[i];
			g.TryMoving(false);
		}
		
		return false;
	}
	
	public Gun PickGunAt(int gx, int gy) {
		int count = guns.Count;
		Gun g;
		for (int i=0; i<count; i++) {
			g = guns[i];
			if (g.GetGX() == gx && g.GetGY() == gy) {
				return g;
			}
		}
		return null;
	}
	
	public Gun PickGunAt(int gx, int gy, Gun exclude) {
		int count = guns.Count;
		Gun g;
		for (int i=0; i<count; i++) {
			g = guns[i];
			if (g.GetGX() == gx && g.GetGY() == gy && g != exclude) {
				return g;
			}
		}
		return null;
	}
	
	public Vector3 GetVelocityFromGun(Gun g, int delta = 0) {
		// Starts straight up with speed `bulletVel` + `delta` and rotates it by -(dir*angle). For
		// example, dir 1 with angle 90 gives (v,0), along +x, and dir -1 gives (-v,0).
		return RotateXY(new Vector3(0, g.bulletVel + delta), g.dir*g.GetAngle()*-1);
	}
	
	/// <summary>
	/// The scan index passes each examined gun, including the one returned, so each ready gun is
	/// returned once per round; after the end it gives null until `InitFireGuns` runs.
	/// </summary>
	public Gun GetNextGun() {
		Gun ret = null;
		
		int gc = guns.Count;
		
		if (guns.Count > 0 && shotGunsLeft < gc) {
			while (shotGunsLeft < gc) {
				ret = guns[shotGunsLeft++];
				if (isReadyForAction(ret)) {
					return ret;
				}
			}
		}
		
		return null;
	}
	
	public bool IsBusy() {
		int count = guns.Count;
		for (int i=0; i<count; i++) {
			if (guns[i].busy) return true;
		}
		return false;
	}
	
	public bool InFireRange(Gun gun) {
		Gun g;
		int cc = guns.Count;
		for (int i=0; i<cc; i++) {
			g = guns[i];
			
			// The X difference is signed: with the gun at GX 10 and `fireRange` 3, a player at 6
			// gives 4 (out of range), while a player at 12 gives -2 (in range).
			if (g != gun && g.isPlayer && !g.inPrison && !g.isSwimming && g.active && gun.GetGX() - g.GetGX() <= gun.dataObj.fireRange) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// `List.Sort` is not stable, so guns with equal GX may come out in any order.
	/// </summary>
	static System.Comparison<Gun> compareGX = delegate(Gun g1, Gun g2) {
		return g1.GetGX().CompareTo(g2.GetGX());
	};
	
	public void SortGunOrder() {
		guns.Sort(compareGX);
	}
	
	public bool UpdateGunPos(GUN_UPDATE mode) {
		bool ret = false;
		bool destroy = false;
		int gx, gy;
		Gun g;
		GameObject go;
		Block block;
		// `i` is advanced by hand because `RemoveAt` shifts the next gun into slot `i`.
		for (int i=0; i<guns.Count; ) {
			g = guns[i];
			
			// dead gun, nothing to update
			if (g.ignorePhysics) {
				i++;
				continue;
			}
			
			// `InFireRange` skips `g` itself, so another player gun must be in range for `g` to
			// activate.
			if (!g.active && !g.isNPC && InFireRange(g) && GameManager.GM.currentMap != MAP_ID.SPACE_SHIP) {
				g.Activate(false);
			}
			
			go = g.gameObject;
			block = g.GetComponent<Block>();
			gx = block.GetGX();
			gy = block.GetGY();
			
			destroy = false;
			
			// If the cell is taken by a block or by a gun of the same side, the gun moves up. If
			// it is taken by a foe, each takes the other's HP as a hit, and `hp2` is read after
			// `g` was hit.
			if (mode == GUN_UPDATE.UP || mode == GUN_UPDATE.UP_DOWN) {
				if (BlockLevel.GetBlockType(go) != BLOCK_TYPE.NONE || PickGunAt(gx, gy, g) != null) {
					if (PickGunAt(gx, gy, g) != null && PickGunAt(gx, gy, g).isEnemy != g.isEnemy) {
						
						Gun other = PickGunAt(gx, gy, g);
						
						int hp = other.GetHP();
						
						g.Hit(hp, other, true);
						
						int hp2 = g.GetHP();
						
						// hit by foe
						other.Hit(hp2, g, true);
					}
					else {
						g.MoveUp();
						
						ret = true;
						
						if (g.isSwimming) g.StopSwimming();
					}
				}
			}
			
			// `ret` is shared across the loop: once any gun sets it, later guns in this pass skip
			// falling.
			if (!g.isFlying && !ret) {
				if (mode == GUN_UPDATE.DOWN || mode == GUN_UPDATE.UP_DOWN) {
					if (BlockLevel.GetBlockType(go, 0, -1) == BLOCK_TYPE.NONE && !g.busy) {
						// detect another gun
						Gun other = PickGunAt(gx, gy-1);
						if (other == null || other.isEnemy != g.isEnemy) {
							
							g.MoveDown(1);
							
							// `gy` is the position before the fall, so this checks for a gun that
							// was standing on top.
							if (PickGunAt(gx, gy+1) == null )
								ret = true;
						}
					}
					
					// give up - fell down!
					if (g.GetFieldGY() < BlockField.GetBottomLimit() || (!g.isNPC && g.GetGX() < BlockField.GetGridX()) ) {
						destroy = true;
					}
				}
			}
			
			// This runs for every gun that does not ignore physics, even one about to be
			// destroyed.
			block.AdaptOldPos();
			
			if (destroy) {
				Destroy(go);
				guns.RemoveAt(i);
			}
			else {
				// update sprite
				g.CheckCarrying();
				
				i++;
			}
		}
		
		// no gun left (team has been wiped out...)
		if (!IsGunTeamAlive()) {
			GameManager.RestartLevel();
		}
		
		return ret;
	}
	
	void Awake() {
		// Each `Awake` overwrites `I`, and the lists start empty.
		I = this;
		
		guns = new List<Gun>();
		animals = new List<GameObject>();
	}
	
}
