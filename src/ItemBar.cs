/*
 * Drives two item bars, the inventory queue and a ten-slot safe, each registered in a static field
 * by its itemBarType. The inventory keeps an ordered list: blocks are appended or put in front,
 * taken from the front with GetNext, and slid into their slots by tweens. The safe keeps fixed
 * slots in safeData. It stores the falling block, restores saved contents and sends entries to the
 * inventory. Every tween ends in FlyIsFinished, which clears the shared wait list, refreshes
 * visibility and spawns a one-time fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemBar : MonoBehaviour {
	public enum ItemBarType{SAFE,INVENTAR};
	/// <summary>
	/// These are set in Awake. A second bar of the same type replaces the earlier one.
	/// </summary>
	public static ItemBar INVENTAR;
	public static ItemBar SAFE;
	
	public static int MAX_SLOTS = 10;
	public static int MAX_TOTAL_SLOTS = 20;
	public static float YPOS = 205;
	/// <summary>
	/// This holds the flying blocks that have not landed. FlyTo and FlyDirectTo add to it, and
	/// FlyIsFinished removes from it. Each bar's Start replaces the list.
	/// </summary>
	public static List<GameObject> objectsToWait;
	/// <summary>
	/// While set, AniIn and AniOut leave the safe in place, and SafeCurrentBlock stores nothing.
	/// </summary>
	public static bool safeIsLocked;
	
	/// <summary>
	/// Inventory order. Index 0 is the next block GetNext returns.
	/// </summary>
	public List<ItemBarBlock> data;
	public ItemBarBlock[] safeData = new ItemBarBlock[MAX_SLOTS];
	private float offset = 3.0f;
	private float blocksize = 24.0f;
	private float blockItemZ = -0.002f;
	/// <summary>
	/// Slot 0 of the safe and the last visible inventory slot sit here. An item left of it is
	/// hidden.
	/// </summary>
	private float itemBaseX = -123.0f;
	private float itemBaseY;
	private Spritemap safeNumbers;
	
	
	
	public ItemBarType itemBarType;
	
	
	// STATIC METHODS //
	
	public static void ActivateItembars() {
		// The calls below reach every object tagged GUIOverlay, and objects without the method are
		// skipped.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("GUIOverlay");
		for (int i=0; i < objs.Length; i++) {
			objs[i].SendMessage("AniIn", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public static void DeactivateItembars() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("GUIOverlay");
		for (int i=0; i < objs.Length; i++) {
			objs[i].SendMessage("AniOut", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public static void DeactivateItembarsQuick() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("GUIOverlay");
		for (int i=0; i < objs.Length; i++) {
			objs[i].SendMessage("AniOutQuick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	
	// METHODS //
	
	private void Awake () {
		if (itemBarType == ItemBarType.INVENTAR) INVENTAR = this;
		else SAFE = this;
		Spritemap spritemap = GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.ITEMBAR);
		spritemap.SetFrameNum(2);
		
		// Only the safe has the slot-number sprite child.
		if (this == SAFE) {
			GameObject numbers = transform.FindChild("ItemBarSafeNum").gameObject;
			safeNumbers = numbers.GetComponent<Spritemap>();
			safeNumbers.Initialize(ATLAS_ID.ITEMBAR);
			safeNumbers.SetFrameNum(1);
		}
		
		// In this scene the bar starts at y 260, the same height AniOut moves it to.
		if (Application.loadedLevelName == "GameScene") {
			Vector3 pos = transform.position;
			pos.y = 260.0f;
			transform.position = pos;
		}
		
		Reset();
	}
	
	private void Start () {
		objectsToWait = new List<GameObject>();
		
		// At world-map start the bar and its number sprite are hidden. The lookup assumes the
		// ItemBarSafeNum child is present on either bar type.
		if (GameManager.GM.state == GAME_STATE.WORLDMAP_INIT) {
			renderer.enabled = false;
			GameObject safeNum = transform.FindChild("ItemBarSafeNum").gameObject;
			safeNum.renderer.enabled = false;
		}
	}
	
	// Methods to set the item bar in to the screen and back //
	
	public void AniIn() {
		// Reduces to: every bar except a locked safe slides in.
		if(this != SAFE || (this == SAFE && !safeIsLocked))
			iTween.MoveTo(this.gameObject, iTween.Hash("y", YPOS, "time", 1.0f, "easetype", "easeOutQuad") );
	}
	
	public void AniOut() {
		if(this != SAFE || (this == SAFE && !safeIsLocked))
			iTween.MoveTo(this.gameObject, iTween.Hash("y", 260, "time", 1.0f, "easetype", "easeOutQuad") ); 
	}
	
	public void AniOutQuick() {
		// This is the same move as AniOut over a near-zero time, and it ignores the safe lock.
		iTween.MoveTo(this.gameObject, iTween.Hash("y", 260, "time", 0.001f, "easetype", "easeOutQuad") ); 
	}
	
	// I N V E N T A R  <-->  C R U S H E R 
	
	public void Reset() {
		data = new List<ItemBarBlock>();
	}
	
	public bool IsEmpty() {
		return data.Count == 0;
	}
	
	/**
	 * Removes and returns the first block of the itembar and moves
	 * the remaining blocks to their new slots.
	 */
	public ItemBarBlock GetNext() {
		// Returns null when empty. Otherwise the remaining blocks tween one slot toward slot 0.
		if (data.Count > 0) {
			ItemBarBlock block = data[0];
			data.Remove(block);
			UpdateItemPos();
			return block;
		}
		
		return null;
	}
	
	/**
	 * Add a block to the end of the itembar.
	 */
	public void AddItem(int tileID, bool first = false) {
		GameObject prefab = (GameObject) Instantiate(Resources.Load("ItemBarBlock"));
		prefab.transform.parent = transform;
		
		ItemBarBlock itemBlock = prefab.GetComponent<ItemBarBlock>();		
		itemBlock.InitItem(tileID);
		
		Init(itemBlock, first);
	}
	
	public void AddItemWithAni(int tileID, GameObject item) {
		GameObject prefab = (GameObject) Instantiate(Resources.Load("ItemBarBlock"));
		prefab.transform.parent = transform;
		
		ItemBarBlock itemBlock = prefab.GetComponent<ItemBarBlock>();		
		itemBlock.InitItem(tileID);
		
		InitWithAni(itemBlock);
		
		// InitWithAni has already appended the block, so its slot is data.Count-1.
		itemBlock.FlyTo(item, this, new Vector3(GetSlotPos(data.Count-1), itemBaseY, blockItemZ));
	}
	
	public void AddItemBarBlockWithAni(ItemBarBlock b, GameObject item) {
		b.transform.parent = transform;
		
		InitWithAni(b);
		b.FlyDirectTo(this, new Vector3(GetSlotPos(data.Count-1), itemBaseY, blockItemZ));
	}
	
	/**
	 * Add a block to the end of the itembar.
	 */
	public void AddBlock(BLOCK_TYPE type, int tileID, int[][] shape) {
		GameObject prefab = (GameObject) Instantiate(Resources.Load("ItemBarBlock"));
		prefab.transform.parent = transform;
		
		ItemBarBlock itemBlock = prefab.GetComponent<ItemBarBlock>();
		// This marks the block as already in the bar, so a later FlyIsFinished spawns no fade for
		// it.
		itemBlock.inItembar = true;
		itemBlock.InitBlock(type, tileID, shape);
		
		Init(itemBlock);
	}
	
	public void AddBlockWithAni(BLOCK_TYPE type, int tileID, int[][] shape, GameObject item) {
		GameObject prefab = (GameObject) Instantiate(Resources.Load("ItemBarBlock"));
		prefab.transform.parent = transform;
		
		ItemBarBlock itemBlock = prefab.GetComponent<ItemBarBlock>();
		itemBlock.InitBlock(type, tileID, shape);
		
		InitWithAni(itemBlock);
		
		itemBlock.FlyTo(item, this, new Vector3(GetSlotPos(data.Count-1), itemBaseY, blockItemZ));
	}
	
	/**
	 * Initialize an ItemBlock by adding it to the itembar and setting its position.
	 * If requested, the new block is shown up at the beginning of the line.
	 * All following blocks are moved to the right automatically.
	 */
	public void Init(ItemBarBlock b, bool first = false) {
		// The new block is placed at slot 0 at once. UpdateItemPos then tweens every block, itself
		// included, to its index.
		if (first) {
			data.Insert(0, b);
			SetPos(b, 0);
			UpdateItemPos();
		} else {
			data.Add(b);
			SetPos(b, data.Count-1);
		}
		
		UpdateItemVisibility(b);
		UpdateInvisibleItems();
	}
	public void InitWithAni(ItemBarBlock b) {
		data.Add(b);
	}
	
	private void SetPos(ItemBarBlock b, int pos) {
		b.SetPos(GetSlotPos(pos));
		UpdateItemVisibility(b);
	}
		
	
	// C R U S H E R  <-->  S A F E 
	
	public void FlyIsFinished(ItemBarBlock item) {
		// List.Remove does nothing if the object is absent, so this also covers slide tweens that
		// never registered.
		objectsToWait.Remove(item.gameObject);
		if(this == INVENTAR) {
			UpdateItemVisibility(item);
			UpdateInvisibleItems();
		} else if (this == SAFE) {
			
		}
		
		ShowFade(item);
	}
	
	private void ShowFade(ItemBarBlock item) {
		// The fade spawns once per block. The flag is then set, so later slides skip it.
		if (!item.inItembar) {
			GameObject prefab = (GameObject) Instantiate(Resources.Load("ItemFade"));
			prefab.transform.parent = transform;
			
			Vector3 pos = item.transform.localPosition;
			pos.z = -0.001f;
			prefab.transform.localPosition = pos;
			
			item.inItembar = true;
		}
	} 
	
	private void UpdateItemVisibility(ItemBarBlock item) {
		if (item.transform.localPosition.x < itemBaseX) {
			item.Hide();
		} else {
			item.Show();
		}
	}
	
	private void UpdateInvisibleItems() {
		// Counts items beyond the ten visible slots. For example, 13 items show "3", and 10 or
		// fewer show an empty string.
		int count = data.Count - MAX_SLOTS;
		if(ItemBarText.I != null) {
			if (count <= 0) {
				ItemBarText.I.Show(string.Empty);
			} else {
				ItemBarText.I.Show(count.ToString());
			}
		}
	}
	
	private void MoveToPos(ItemBarBlock b, int pos) {
		Vector3 targetPos = b.gameObject.transform.localPosition;
		targetPos.x = GetSlotPos(pos);
		
		// Each slide calls back into FlyIsFinished with the block.
		iTween.MoveTo(b.gameObject, iTween.Hash(
				"position", targetPos,
				"islocal", true,
				"time", 0.5f,
				"oncomplete", "FlyIsFinished",
				"oncompletetarget", gameObject,
				"oncompleteparams", b
			));
	}
	
	// HELPER //
	
	/**
	 * Updates the position of the items in the matching slots of the items container.
	 */
	private void UpdateItemPos() {
		for (int i=0; i < data.Count; i++) {
			MoveToPos(data[i], i);
		}
		
		UpdateInvisibleItems();
	}
	
	public void ShowSafe() {
		RestoreSafe();
		renderer.enabled = true;
		Block.Colorize(this.gameObject, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		float dis = 1f;
		Vector3 pos = transform.position;
		pos.y -= dis;
		transform.position = pos;
		// The safe starts 1 unit low and rises over 2 s while FadeIn raises alpha over the same
		// time.
		iTween.MoveBy(this.gameObject, new Vector3(0.0f, dis, 0.0f), 2.0f);
		StartCoroutine("FadeIn");
	}
	
	public IEnumerator FadeIn() {
		float speed = 2.0f;
		float t = 0;
		while (t <= 1.0f) {
			// Dividing by 2 makes t reach 1 after about 2 s. The loop stops once t exceeds 1.
			t += Time.deltaTime / speed;
			Block.Colorize(this.gameObject, new Color(1.0f, 1.0f, 1.0f, t));
			yield return null;
		}
	}
	
	public void LockSsafe() {
		// This only hides the slot-number sprite. It does not change safeIsLocked.
		safeNumbers.renderer.enabled = false;
	}
	
	public void UnlockSsafe() {
		safeNumbers.renderer.enabled = true;
	}
	public void SafeCurrentBlock() {
		if (!safeIsLocked) {
			int freeSlot = GetFreeSafeSlot();
			if(BlockField.currentBlock != null && freeSlot > -1) {
				DropBlock current = BlockField.currentBlock;
				SafeObject safe = new SafeObject(current.type,current.tileID,current.orgShape);
				
				ItemBarBlock itemBarBlock = CreateItemBlock(safe);
				
				// FlyTo reads the falling block's position immediately, so it must run before
				// RemoveDropBlock.
				itemBarBlock.FlyTo(current.gameObject, this, new Vector3(GetSlotPos(freeSlot), itemBaseY, blockItemZ));
				BlockField.I.RemoveDropBlock();
				GameSim.I.BlockIsFinish();
				
				safeData[freeSlot] = itemBarBlock;
				
				SaveGame.SG.SaveCurrentSafe();
			}
		}
	}
	
	public void MoveIntoInventar(int num) {
		// num is 1-based, so num 1 reads safeData[0]. Values outside 1..MAX_SLOTS throw.
		if(safeData[num-1] != null) {
			ItemBarBlock itemBarBlock = safeData[num-1];
			// Clearing the flag makes the inventory spawn a fade when the block lands.
			itemBarBlock.inItembar = false;
			INVENTAR.AddItemBarBlockWithAni(itemBarBlock, itemBarBlock.gameObject);
			safeData[num-1] = null;
		}
	}
	
	public void RestoreSafe() {
		SafeObject[] safe = SaveGame.SG.GetSafe();
		for (int i=0; i < safeData.Length; i++) {
			// The saved array is indexed up to MAX_SLOTS-1. Null or NOTYPE entries leave the slot
			// as it is.
			if(safe[i] != null && safe[i].type != BLOCK_TYPE.NOTYPE) {
				ItemBarBlock itemBarBlock = CreateItemBlock(safe[i]);
				safeData[i] = itemBarBlock;
				itemBarBlock.SetPos(GetSlotPos(i));
			}
		}
	}
	
	private ItemBarBlock CreateItemBlock(SafeObject s) {
		GameObject prefab = (GameObject) Instantiate(Resources.Load("ItemBarBlock"));
		prefab.transform.parent = transform;
		
		ItemBarBlock itemBarBlock = prefab.GetComponent<ItemBarBlock>();
		
		// Item entries, and the TNT and CONTAINER tiles, are drawn as item sprites. Any other
		// entry is built from its shape.
		if(s.type == BLOCK_TYPE.ITEM) {
			itemBarBlock.InitItem(s.tileID);
		}
		else if(s.type == BlockLevel.GetTypeInfo((int)FRAME.TNT).type && s.tileID == (int)FRAME.TNT ) {
			itemBarBlock.InitItem((int)ITEM.TNT);
		}
		
		else if(s.type == BlockLevel.GetTypeInfo((int)FRAME.CONTAINER).type && s.tileID == (int)FRAME.CONTAINER ) {
			itemBarBlock.InitItem((int)ITEM.CONTAINER);
		} 
		
		else {
			itemBarBlock.InitBlock(s.type, s.tileID, s.shape);
		}
		return itemBarBlock;
	}
	
	private int GetFreeSafeSlot() {
		for (int i=0; i < safeData.Length; i++) {
			if(safeData[i] == null) return i;
		}
		// All slots are full.
		return -1;
	}
	
	public bool IsSafeEmpty() {
		for (int i=0; i < safeData.Length; i++) {
			if(safeData[i] != null) return false;
		}
		return true;
	}
	
	private float GetSlotPos(int pos) {
		// Safe slots run left to right, 27 units apart: slot 0 at -123, slot 9 at 120. Inventory
		// slots are mirrored, so slot 0 is at 120 and slot 9 at -123. Slot 10 lands at -150, left
		// of itemBaseX, which hides it.
		if (itemBarType == ItemBarType.SAFE) return itemBaseX + (pos) * (blocksize + offset);
		else return itemBaseX + (MAX_SLOTS-pos-1) * (blocksize + offset);
	}
}
