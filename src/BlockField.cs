using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Temporary flags are set in the constructor only; Clear resets only type, tileID and block.
/// </summary>
public class Cell {
	
	public BLOCK_TYPE type;
	public int tileID;
	
	public bool tmpPending;
	public bool tmpVisited;
	public PILLOWED tmpPillowed;

	public GunInitObj gunInitObj;
	public BlockInitObj blockInitObj;
	public ItemInitObj itemInitObj;

	public GameObject block;
	
	public Cell(){
		Clear();
		tmpPillowed = PILLOWED.UNKNOWN;
		tmpVisited = false;
	}
	
	public void Clear()
	{
		type = BLOCK_TYPE.NONE;
		// A tileID of -1 marks an empty cell.
		tileID = -1;
		block = null;
	}
	
	/// <summary>
	/// Copies only type, tileID and block, not the init objects or the temporary flags.
	/// </summary>
	public void CopyFrom( Cell other ) { 
		type = other.type;
		tileID = other.tileID;
		block = other.block;
	}

}

public class GunInitObj {
	
	public CHAR_TYPE charType;
	public CHAR_SUBTYPE charSubType;

	public string label;

	public int hp;
	public int power;
	public int angleStart;
	public int angleEnd;
	public int fireRange;

	public bool holdOnActivation;

	public bool inPrison;	
	/// <summary>
	/// Loot defaults to 1 and is not set in the constructor.
	/// </summary>
	public int loot = 1;
	
	public GunInitObj(){
		label = "default";
		hp = 1;
		power = 1;
		angleStart = 3;
		angleEnd = 6;
		inPrison = false;
		fireRange = Gun.FIRE_RANGE;
		holdOnActivation = false;
	}


}

public class BlockInitObj {

	public int topDeco;
	public int bottomDeco;
	public AnimalInitObj animal;
	public bool isFG;
	public int hp;
	public int damage;
	public BLOCK_TYPE blockType;

	public BlockInitObj(){
		topDeco = 0;
		bottomDeco = 0;
		hp = 0;
		damage = 0;
		blockType = BLOCK_TYPE.NONE;
		animal = new AnimalInitObj();
		isFG = false;
	}

}

public class AnimalInitObj {
	
	public string id;
	public int dir;
	public int xOffset;
	public int yOffset;
	
	/// <summary>
	/// A dir of -1 is the default direction.
	/// </summary>
	public AnimalInitObj(){
		dir = -1;
		xOffset = yOffset = 0;
	}


}



public class ItemInitObj {

	public GOAL_TYPE goalType;
	
	public ItemInitObj(){
		goalType = GOAL_TYPE.NONE;
	}

}

public class LevelObject {
	
	public string name;
	public Vector2 pos;
	public Vector2 size;
	public bool isBG;
	public bool isFG;
	public ATLAS_ID atlasID;
	
	public LevelObject(){
		name = "noname";
		pos = Vector2.one;
		size = Vector2.one;
		isBG = false;
		isFG = false;
		atlasID = ATLAS_ID.ARMOR;
	}

}

/// <summary>
/// The playing field: the view of GRID_WIDTH x GRID_HEIGHT cells standing at gridPos in the level
/// grid of BlockLevel, the falling block with its ghost, and the scroll steps of the turn loop.
/// Blocks keep level coordinates, so a scroll step moves the view and the camera, not the blocks.
/// </summary>
public class BlockField : MonoBehaviour
{
	public static BlockField I;
	public static BlockField BF;

	public static float BLOCK_SIZE = 1f;
	public static int GRID_WIDTH;
	public static int GRID_HEIGHT;

	public static int[] DROPPING_TILES;

	/// <summary>
	/// Shapes are indexed [x][y] with y going up, as DropBlock reads them.
	/// </summary>
	public static int[][][] BLOCK_SHAPES = new int[][][] {
		new int[][] {new int[] {1,1,1}, new int[] {1,0,0}},
		new int[][] {new int[] {1,0,0}, new int[] {1,1,1}},
		new int[][] {new int[] {1,0}, new int[] {1,1}, new int[] {0,1}},
		new int[][] {new int[] {0,1}, new int[] {1,1}, new int[] {1,0}},
		new int[][] {new int[] {1,1}, new int[] {1,0}},
		new int[][] {new int[] {0,1}, new int[] {1,1}, new int[] {0,1}},
		new int[][] {new int[] {1,1,1,1}},
		new int[][] {new int[] {0,1,0}, new int[] {1,1,1}},
		new int[][] {new int[] {1,1}, new int[] {1,1}}
	};

	// A shape index of -1 draws the next shape at random.
	public static int nextBlockShape = -1;

	public static DropBlock currentBlock;
	public static Vector2 gridPos;

	public List<GameObject> objectsToWait = new List<GameObject>();
	public BlockPhysic physic;
	public int currentMoveCounter;
	public int currentRoundCounter;

	// A block landing with its origin on desiredPos is reported to desiredPosObserver.
	public Vector2 desiredPos;
	public GameObject desiredPosObserver;

	public bool IsScrolling { get; private set; }

	DropBlock ghostBlock;

	public static void SetGridDim(int w, int h)
	{
		GRID_WIDTH = w;
		GRID_HEIGHT = h;
	}

	public static int GetGridX()
	{
		return (int)gridPos.x;
	}

	public static int GetGridY()
	{
		return (int)gridPos.y;
	}

	/// <summary>
	/// The top row of the view; a new block appears with its top in this row.
	/// </summary>
	public static int GetGridHeight()
	{
		return GetGridY() + GRID_HEIGHT - 1;
	}

	/// <summary>
	/// Row 0 of the view is the abyss: guns below this field row are lost and blocks never rest there.
	/// </summary>
	public static int GetBottomLimit()
	{
		return 1;
	}

	/// <summary>
	/// Items pushed above this row are collected.
	/// </summary>
	public static int GetBuildingLimit()
	{
		return GetGridHeight();
	}

	public static bool CheckIdx(int idx, int count)
	{
		return idx >= 0 && idx < count;
	}

	public static bool IsInViewXY(int gx, int gy)
	{
		return CheckIdx(gx - GetGridX(), GRID_WIDTH) && CheckIdx(gy - GetGridY(), GRID_HEIGHT) && IsInLevel(gx, gy);
	}

	public static bool IsInViewPos(Vector3 pos)
	{
		return IsInViewXY(Mathf.FloorToInt(pos.x / BLOCK_SIZE), Mathf.FloorToInt(pos.y / BLOCK_SIZE));
	}

	public static bool IsInRangeY(int gy)
	{
		return CheckIdx(gy, BlockLevel.grid.GetLength(1));
	}

	static bool IsInLevel(int gx, int gy)
	{
		return CheckIdx(gx, BlockLevel.grid.GetLength(0)) && CheckIdx(gy, BlockLevel.grid.GetLength(1));
	}

	/// <summary>
	/// Depth of a layer; the LAYER values are tenths of a unit.
	/// </summary>
	public static float GetLayer(LAYER layer)
	{
		return (int)layer / 10f;
	}

	public static Cell GetCell(int gx, int gy)
	{
		return BlockLevel.grid[gx, gy];
	}

	public static Block GetBlockFromCell(int gx, int gy)
	{
		if (IsInLevel(gx, gy) && GetCell(gx, gy).block != null) {
			return GetCell(gx, gy).block.GetComponent<Block>();
		}
		return null;
	}

	/// <summary>
	/// A gun first, then an item, then the cell's block.
	/// </summary>
	public static Block GetObjectAt(int gx, int gy)
	{
		Gun g = GunUtils.I.PickGunAt(gx, gy);
		if (g != null) {
			return g.b;
		}
		GameObject item = Item.PickItemAt(gx, gy);
		if (item != null) {
			return item.GetComponent<Block>();
		}
		return GetBlockFromCell(gx, gy);
	}

	/// <summary>
	/// Guns and items are not held in the grid, so only an empty cell counts.
	/// </summary>
	public static bool IsPassable(int gx, int gy)
	{
		return IsInLevel(gx, gy) && GetCell(gx, gy).type == BLOCK_TYPE.NONE;
	}

	/// <summary>
	/// A gun steps into the next cell in dir, or climbs one row onto it when the cells above are free.
	/// </summary>
	public static bool IsGunPassable(int gx, int gy, int dir)
	{
		return IsPassable(gx + dir, gy) || (IsPassable(gx + dir, gy + 1) && IsPassable(gx, gy + 1));
	}

	public static int GetNextBlockID()
	{
		return DROPPING_TILES[Random.Range(0, DROPPING_TILES.Length)];
	}

	/// <summary>
	/// Returns a copy, since the callers write variation and shade into the shape.
	/// </summary>
	public static int[][] GetNextShape()
	{
		int[][] shape = BLOCK_SHAPES[nextBlockShape >= 0 ? nextBlockShape : Random.Range(0, BLOCK_SHAPES.Length)];
		int[][] copy = new int[shape.Length][];
		for (int x = 0; x < shape.Length; x++) {
			copy[x] = (int[])shape[x].Clone();
		}
		return copy;
	}

	/// <summary>
	/// The variations of a tile lie in the atlas rows below it, 16 frames apart.
	/// </summary>
	public static int GetVariation(int tileID)
	{
		return Random.Range(0, BlockLevel.GetTypeInfo(tileID).variations) * 16;
	}

	void Awake()
	{
		I = this;
		BF = this;
		// The statics outlive a scene, so a restarted level starts from the left again.
		gridPos = Vector2.zero;
		currentBlock = null;
		nextBlockShape = -1;
	}

	/// <summary>
	/// Creates the blocks, guns and items of the map. Gun cells are cleared, because a gun in a
	/// filled cell is pushed up.
	/// </summary>
	public void Initialize()
	{
		Cell[,] grid = BlockLevel.grid;
		for (int x = 0; x < grid.GetLength(0); x++) {
			for (int y = 0; y < grid.GetLength(1); y++) {
				Cell cell = grid[x, y];
				if (cell.type == BLOCK_TYPE.GUN) {
					GunUtils.I.Create(cell.gunInitObj.charType, x, y, gameObject).dataObj = cell.gunInitObj;
					cell.Clear();
				} else if (cell.type == BLOCK_TYPE.ITEM) {
					Item.Create(cell.tileID, x, y, gameObject, true).GetComponent<Item>().initObj = cell.itemInitObj;
				} else if (cell.type != BLOCK_TYPE.NONE) {
					Block b = TerrainBlock.Create(cell.type, cell.tileID, x, y, gameObject);
					b.GetComponent<TerrainBlock>().initObj = cell.blockInitObj;
					cell.block = b.gameObject;
				}
				if (BlockLevel.gridBG != null && BlockLevel.gridBG[x, y].type != BLOCK_TYPE.NONE) {
					TerrainBlock.CreateBG(BlockLevel.gridBG[x, y].type, BlockLevel.gridBG[x, y].tileID, x, y, gameObject);
				}
			}
		}

		// The ship lights share one parent, as SpaceshipLight expects.
		GameObject lights = new GameObject("ShipLights");
		lights.transform.parent = transform;
		foreach (LevelObject o in BlockLevel.levelObjects) {
			if (o.isBG || o.isFG) {
				GameObject go = (GameObject)Instantiate(Resources.Load("TemplateBlock"));
				go.transform.parent = (o.atlasID == ATLAS_ID.SPACESHIP_LIGHT) ? lights.transform : transform;
				go.transform.localPosition = new Vector3(o.pos.x * BLOCK_SIZE, o.pos.y * BLOCK_SIZE, GetLayer(o.isFG ? LAYER.FOREGROUND : LAYER.BACKGROUND));
				go.transform.localScale = new Vector3(o.size.x, o.size.y, 1);
				if (o.atlasID == ATLAS_ID.SPACESHIP_LIGHT) {
					go.AddComponent<SpaceshipLight>();
				} else {
					go.GetComponent<Spritemap>().Initialize(o.atlasID);
					go.GetComponent<Spritemap>().SetFrameNum(1);
				}
			}
		}

		physic = gameObject.AddComponent<BlockPhysic>();
	}

	public int GetCenterPos()
	{
		return GetGridX() + GRID_WIDTH / 2;
	}

	/// <summary>
	/// The new block appears over the centre column with its top in the top row. It waits one
	/// fall step before it starts to fall.
	/// </summary>
	public void AddNewBlock(Block block)
	{
		currentBlock = block.GetComponent<DropBlock>();
		currentBlock.SetPos(GetCenterPos(), GetGridHeight() - currentBlock.GetShapeHeight() + 1);
		GameSim.I.skipFallBlockUpdate = true;
	}

	public void AddGhostBlock(Block block)
	{
		ghostBlock = block.GetComponent<DropBlock>();
		ghostBlock.isGhost = true;
		UpdateGhost();
	}

	/// <summary>
	/// The ghost shows where the falling block would land.
	/// </summary>
	public void UpdateGhost()
	{
		if (currentBlock != null && ghostBlock != null) {
			if (ghostBlock.shape != currentBlock.shape) {
				ghostBlock.shape = currentBlock.shape;
				ghostBlock.UpdateBlocks();
			}
			int gy = currentBlock.GetGY();
			while (IsFree(currentBlock.shape, currentBlock.GetGX(), gy - 1)) {
				gy--;
			}
			ghostBlock.SetPos(currentBlock.GetGX(), gy);
		}
	}

	public void RemoveDropBlock()
	{
		Destroy(currentBlock.gameObject);
		currentBlock = null;
		if (ghostBlock != null) {
			Destroy(ghostBlock.gameObject);
			ghostBlock = null;
		}
	}

	public void MoveLeft()
	{
		if (currentBlock != null && IsFree(currentBlock.shape, currentBlock.GetGX() - 1, currentBlock.GetGY())) {
			currentBlock.SetLeft();
			UpdateGhost();
		}
	}

	public void MoveRight()
	{
		if (currentBlock != null && IsFree(currentBlock.shape, currentBlock.GetGX() + 1, currentBlock.GetGY())) {
			currentBlock.SetRight();
			UpdateGhost();
		}
	}

	/// <summary>
	/// One row down; a block that cannot go lower lands.
	/// </summary>
	public void MoveDown()
	{
		if (currentBlock != null) {
			if (IsFree(currentBlock.shape, currentBlock.GetGX(), currentBlock.GetGY() - 1)) {
				currentBlock.SetDown();
			} else {
				SetBlock();
			}
		}
	}

	public void RotateRight()
	{
		Rotate(1);
	}

	/// <summary>
	/// DropBlock turns clockwise only, so three turns make one to the left.
	/// </summary>
	public void RotateLeft()
	{
		Rotate(3);
	}

	/// <summary>
	/// A turn that does not fit is taken back.
	/// </summary>
	void Rotate(int turns)
	{
		if (currentBlock != null && !currentBlock.rotationLocked) {
			int[][] shape = currentBlock.shape;
			int gx = currentBlock.GetGX();
			int gy = currentBlock.GetGY();
			for (int i = 0; i < turns; i++) {
				currentBlock.Rotate();
			}
			if (!IsFree(currentBlock.shape, currentBlock.GetGX(), currentBlock.GetGY())) {
				currentBlock.shape = shape;
				currentBlock.SetPos(gx, gy);
				currentBlock.UpdateBlocks();
			}
			UpdateGhost();
		}
	}

	/// <summary>
	/// One fall step of the falling block.
	/// </summary>
	public void UpdateLevel()
	{
		MoveDown();
	}

	/// <summary>
	/// The falling block may only take empty cells of the view above the abyss row.
	/// </summary>
	bool IsFree(int[][] shape, int gx, int gy)
	{
		for (int x = 0; x < shape.Length; x++) {
			for (int y = 0; y < shape[0].Length; y++) {
				if (shape[x][y] >= 1 && (!IsInViewXY(gx + x, gy + y) || gy + y - GetGridY() < GetBottomLimit() || !IsPassable(gx + x, gy + y))) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The landed block joins the grid as field blocks with the variation and shade of its shape;
	/// a dropped item is used by the gun it lands on, else a plant grows there and any other item
	/// becomes a map item.
	/// </summary>
	void SetBlock()
	{
		DropBlock db = currentBlock;
		if (db.isItem) {
			Gun gun = GunUtils.I.PickGunAt(db.GetGX(), db.GetGY());
			if (gun != null) {
				UseItem(gun, (ITEM)db.tileID);
			} else if ((ITEM)db.tileID == ITEM.PLANT) {
				Growgine.GrowPlant(db.GetGX(), db.GetGY());
			} else {
				Item.Create(db.tileID, db.GetGX(), db.GetGY(), gameObject, true);
			}
		} else {
			List<Block> blocks = new List<Block>();
			for (int x = 0; x < db.GetShapeWidth(); x++) {
				for (int y = 0; y < db.GetShapeHeight(); y++) {
					if (db.IsShape(x, y)) {
						Block b = TerrainBlock.Create(db.type, db.tileID, db.GetGX() + x, db.GetGY() + y, gameObject);
						b.variations = DropBlock.GetVariationFromShape(db.shape[x][y]);
						b.shade = DropBlock.GetShadeFromShape(db.shape[x][y]);
						Cell cell = GetCell(b.gx, b.gy);
						cell.type = db.type;
						cell.tileID = db.tileID;
						cell.block = b.gameObject;
						blocks.Add(b);
					}
				}
			}
			foreach (Block b in blocks) {
				b.CheckBottomTopping();
			}
		}

		if (desiredPosObserver != null) {
			if (desiredPos == new Vector2(db.GetGX(), db.GetGY())) {
				desiredPos = Vector2.one;
				desiredPosObserver.SendMessage("FlagBlockSuccess");
				desiredPosObserver = null;
			} else {
				desiredPosObserver.SendMessage("FlagBlockFailed");
			}
		}
		if (GameSim.I.observer != null) {
			GameSim.I.observer.SendMessage("NoticeSetBlock", db, SendMessageOptions.DontRequireReceiver);
		}

		RemoveDropBlock();
		GameSim.I.BlockIsFinish();
	}

	/// <summary>
	/// The gun takes the item by the method its name matches, one step of it; a speed item starts
	/// the speed-gun steps after the settle.
	/// </summary>
	void UseItem(Gun gun, ITEM item)
	{
		switch (item) {
		case ITEM.AMMO:
			gun.AddPower(1);
			break;
		case ITEM.ARMOR:
			gun.AddArmor(1);
			break;
		case ITEM.REPAIR:
			gun.Repair();
			break;
		case ITEM.AIM:
			gun.UpgradeAim();
			break;
		case ITEM.SPEED:
			gun.InitSpeedUp();
			GameSim.I.InitSpeedGun();
			break;
		}
		CoreScript.I.NoticeCollectItem(item);
	}

	/// <summary>
	/// Moves the view one step through the level; the camera follows while IsScrolling. When the
	/// view would leave the map, the field has reached the end of its map and the level is won.
	/// </summary>
	public void MoveBlocks(Vector2 dir)
	{
		if (GetGridX() + (int)dir.x + GRID_WIDTH > BlockLevel.grid.GetLength(0) || GetGridY() + (int)dir.y + GRID_HEIGHT > BlockLevel.grid.GetLength(1)) {
			GameSim.I.GameWon();
			// The turn loop sets its next mode after this call, so it is stopped here.
			GameSim.I.StopLevel();
		} else {
			gridPos += dir;
			StartCoroutine(Scroll(dir));
		}
	}

	IEnumerator Scroll(Vector2 dir)
	{
		IsScrolling = true;
		Vector3 start = Camera.main.transform.position;
		Vector3 end = start + new Vector3(dir.x, dir.y, 0) * BLOCK_SIZE;
		float t = 0;
		while (t < 1) {
			t = Mathf.Min(1, t + Time.deltaTime / GameSim.I.GetModeTime());
			Camera.main.transform.position = Vector3.Lerp(start, end, t);
			yield return null;
		}
		IsScrolling = false;
	}
}
