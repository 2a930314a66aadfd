using UnityEngine;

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
	
	// Constructor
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
