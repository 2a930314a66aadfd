/*
 * Represents one entry in an item bar, drawn either as a single item sprite or as a grid of mini
 * tiles with drop shadows. InitItem or InitBlock sets it up right after instantiation. Start then
 * applies tileID as the frame and a depth. FlyTo and FlyDirectTo tween it into a slot of an
 * ItemBar, add it to ItemBar.objectsToWait, and have the bar's FlyIsFinished called on arrival.
 */
using UnityEngine;

public class ItemBarBlock : MonoBehaviour {
	public static float BOX_SIZE = 6.0f;
		
	public Spritemap spritemap;
	public BLOCK_TYPE type;
	public int tileID = 1;
	public int[][] shape = new int[][] {
				new int[] { 1 }
	};
	public bool isItem;
	public bool inItembar;
	
	private void Awake() {
		spritemap = gameObject.GetComponent<Spritemap>();
	}
	
	/// <summary>
	/// Start runs after the synchronous InitItem or InitBlock calls, so the frame comes from the
	/// tileID they set.
	/// </summary>
	private void Start() {
		spritemap.SetFrameNum(tileID);
		Vector3 pos = transform.position;
		pos.z = -0.0003f;
		transform.position = pos;
	}
	public void Hide() {
		
		if(isItem){
			renderer.enabled = false;
		} else {
			// Each child is a mini tile, and its first child is that tile's shadow copy.
			for (int i = transform.childCount-1; i >= 0; i--) {
				transform.GetChild(i).gameObject.renderer.enabled = false;
				transform.GetChild(i).transform.GetChild(0).gameObject.renderer.enabled = false;
			}
		}
	}
	public void Show() {
		if(isItem){
			renderer.enabled = true;
		} else {
			for (int i = transform.childCount-1; i >= 0; i--) {
				transform.GetChild(i).gameObject.renderer.enabled = true;
				transform.GetChild(i).transform.GetChild(0).gameObject.renderer.enabled = true;
			}
		}
	}
	
	public void InitItem(int tileID) {
		this.tileID = tileID;
		this.type = BLOCK_TYPE.ITEM;
		isItem = true;
		spritemap.Initialize(ATLAS_ID.ITEMS);
	}
	
	/**
	 * Initialize block by its type, id and shape.
	 */
	public void InitBlock(BLOCK_TYPE type, int tileID, int[][] shape) {
		this.type = type;
		this.tileID = tileID;
		this.shape = shape;
		
		spritemap.Initialize(ATLAS_ID.TERRAIN_MINI);
		// The block's own sprite is hidden, and only the mini tiles show.
		renderer.enabled = false;
		
		// Centers the grid. For example, 3 rows give u = -9 + 3 = -6, putting row centers at -6, 0
		// and 6.
		float u = -shape.Length*BOX_SIZE/2 + BOX_SIZE/2;
		float v = -shape[0].Length*BOX_SIZE/2 + BOX_SIZE/2;
		
		int variation = 0;
		float shade = 0;
		// This replaces only the parameter. this.shape keeps the shape as passed in.
		shape = TerrainBlock.CalculateVariationAndShade(shape, tileID);
		
		for (int i = 0; i < shape.Length; i++) {
			for (int j = 0; j < shape[0].Length; j++) {
				if(shape[i][j] >= 1) {
					variation = DropBlock.GetVariationFromShape(shape[i][j]);
					shade = DropBlock.GetShadeFromShape(shape[i][j]);
				
					GameObject miniBlockPrefab = (GameObject) Instantiate(Resources.Load("MiniBlock"));
					miniBlockPrefab.transform.parent = transform;
					
					Spritemap spritemap = miniBlockPrefab.GetComponent<Spritemap>();
					spritemap.Initialize(ATLAS_ID.TERRAIN_MINI);
					spritemap.SetFrameNum(tileID + variation);
					
					miniBlockPrefab.transform.localPosition = new Vector3(i * BOX_SIZE + u, j * BOX_SIZE + v, 0.0f);
					
					// The copy is made once the tile is set up, so it shares its frame. Parented
					// 1.5 units lower and tinted black at 0.4 alpha, it acts as a shadow.
					GameObject child = (GameObject) Instantiate(miniBlockPrefab);
					child.transform.parent = miniBlockPrefab.transform;
					child.transform.localPosition = new Vector3(0, -1.5f, 0.0001f);
					Block.Colorize(child,new Color(0f,0f,0f, 0.4f));
				}
			}
		}
	}
	
	public void SetPos(float x) {
		transform.localPosition = new Vector3(x, 0.0f, -0.002f);
	}
	
	public void FlyTo(GameObject item, ItemBar itemBar, Vector3 targetPos) {
		// Maps the item's world position through the main camera to screen space, then through
		// "GUICamera 2" back to world space, and finally into the bar's local space.
		Vector3 pos = Camera.main.camera.WorldToScreenPoint(item.transform.position);
		Vector3 guiPoint = GameObject.Find("GUICamera 2").camera.ScreenToWorldPoint(pos);
		
		Vector3 localPos = itemBar.transform.InverseTransformPoint(guiPoint);
		
		Vector3 pIn = transform.localPosition;
		pIn.x = localPos.x;
		pIn.y = localPos.y;
		transform.localPosition = pIn;
		
		// The y term measures from 0 rather than from targetPos.y.
		float dis = Mathf.Abs(pIn.x - targetPos.x) + Mathf.Abs(pIn.y);
		
		// Runs at 1000 units per second. For example, a start at x 300, y 50 with target x 120
		// gives 230 units, or 0.23 s.
		float time = dis/1000;
		
		iTween.MoveTo(this.gameObject, iTween.Hash(
			"position", targetPos,
			"time", time,
			"easetype", "easeInQuad",
			"oncomplete", "FlyIsFinished",
			"oncompletetarget", itemBar.gameObject,
			"oncompleteparams", this, 
			"isLocal", true));
		
		ItemBar.objectsToWait.Add(this.gameObject);
	}
	
	public void FlyDirectTo(ItemBar itemBar, Vector3 targetPos) {
		Vector3 pIn = transform.localPosition;
		
		float dis = Mathf.Abs(pIn.x - targetPos.x) + Mathf.Abs(pIn.y);
		
		// The block is already parented to the bar, so it leaves from where it is, at 640 units
		// per second.
		float time = dis/640;
		
		iTween.MoveTo(this.gameObject, iTween.Hash(
			"position", targetPos,
			"time", time,
			"easetype", "easeInQuad",
			"oncomplete", "FlyIsFinished",
			"oncompletetarget", itemBar.gameObject,
			"oncompleteparams", this, 
			"isLocal", true));
		
		ItemBar.objectsToWait.Add(this.gameObject);
	}
}
