/*
 * Drives a falling piece built from a grid of encoded cells, where shape[x][y] indexes the column
 * first. CreateBlock and CreateItem instantiate the prefab under the field with its own renderer
 * hidden. Start then builds child sprites, either one item or one TerrainBlock per filled cell.
 * Grid position lives on the attached Block b, and Rotate rebuilds the children after turning the
 * grid.
 */
using UnityEngine;

public class DropBlock:MonoBehaviour
{
	public BLOCK_TYPE type;
	public Block b;
	
	public int tileID=1;
	public bool rotationLocked=false;
	public bool isGhost=false;
	public bool isItem=false;
	
	public int[][] shape=new int[][] {new int[] {1}};
	public int[][] orgShape=new int[][] {new int[] {1}};
	
	/// <summary>
	/// The last two digits of a cell value hold the variation plus one. For example, 8105 gives
	/// variation 4, and a short value such as 7 gives 6.
	/// </summary>
	public static int GetVariationFromShape(int shape)
	{
		string extShape=shape.ToString();
		if (extShape.Length<=2) {
			return shape-1;
		} else {
			string variationString=extShape.Substring(extShape.Length-2,2);
			return int.Parse(variationString)-1;
		}
	}
	
	/// <summary>
	/// Digits above the last three are the shade in tenths. For example, 8105 gives 0.8, and a
	/// value of three or fewer digits gives full shade 1.
	/// </summary>
	public static float GetShadeFromShape(int shape)
	{
		string extShape=shape.ToString();
		if (extShape.Length<=3) {
			return 1;
		} else {
			string shadeString=extShape.Substring(0,extShape.Length-3);
			return int.Parse(shadeString)/10f;
		}
	}
	
	public static Block CreateItem(int tileID,int gx,int gy)
	{
		GameObject o=(GameObject)Instantiate(Resources.Load("DropBlock"));
		o.transform.parent=BlockField.BF.transform;
		DropBlock db=o.GetComponent<DropBlock>();
		db.type=BLOCK_TYPE.ITEM;
		db.tileID=tileID;
		db.isItem=true;
		o.renderer.enabled=false;
		return o.GetComponent<Block>();
		
	}
	
	/// <summary>
	/// shape and orgShape receive the same array reference.
	/// </summary>
	public static Block CreateBlock(BLOCK_TYPE type,int tileID,int[][] shape,int gx,int gy)
	{
		GameObject o=(GameObject)Instantiate(Resources.Load("DropBlock"));
		o.transform.parent=BlockField.BF.transform;
		DropBlock db=o.GetComponent<DropBlock>();
		db.type=type;
		db.tileID=tileID;
		db.shape=shape;
		db.orgShape=shape;
		o.renderer.enabled=false;
		return o.GetComponent<Block>();
	}
	
	public BLOCK_TYPE GetBlockType()
	{
		return type;
	}
	
	public int GetTileID()
	{
		return tileID;
	}

	

	public int GetGX()
	{
		return b.gx;
	}

	public int GetGY()
	{
			return b.gy;
	}
	
	/// <summary>
	/// This is the exclusive right edge: b.gx plus the number of columns.
	/// </summary>
	public int GetGX2()
	{
		return shape.Length+b.gx;
	}
	
	public int GetGY2()
	{
		return shape[0].Length+b.gy;
	}
	
	public int GetShapeWidth()
	{
		return shape.Length;
	}
	
	public int GetShapeHeight()
	{
		return shape[0].Length;
	}
	
	public bool IsShape(int x,int y)
	{
		return shape[x][y]>=1;
	}
	
	public void SetPos(int gx,int gy)
	{
		b.gx=gx;
		b.gy=gy;
		b.JumpToPos();
	}
	
	public void SetLeft()
	{
		b.SetLeft();
	}
	
	public void SetRight()
	{
		b.SetRight();
	}
	
	public void SetUp()
	{
		b.SetUp();
	}
	
	public void SetDown()
	{
		b.SetDown();
	}
	
	void Awake()
	{
		b=gameObject.GetComponent<Block>();
	}

	void Start()
	{
		// Square grids such as 2x2 never rotate.
		rotationLocked=(GetShapeWidth()==GetShapeHeight());
		if (isGhost) {
			b.transform.position=new Vector3(b.transform.position.x,b.transform.position.y,0.001f);
		}
		if (isItem) {
			UpdateItem();
		} else {
			UpdateBlocks();
		}
	}

	public void InitItem(int tileID)
	{
		this.tileID=tileID;
	}
	
	public void Rotate()
	{
		if (!rotationLocked) {
			shape=MathUtils.Rotate2DArray(shape);
			// After a 4-long piece turns vertical it shifts by +1 x and -2 y. The horizontal case
			// applies the opposite shift, so turning back and forth returns it to the same cells.
			if (GetShapeHeight()==4) {
				b.gx+=1;
				b.gy-=2;
				b.JumpToPos();
			} else if (GetShapeWidth()==4) {
				b.gx-=1;
				b.gy+=2;
				b.JumpToPos();
			}
			UpdateBlocks();
		}
	}
	
	public void UpdateItem()
	{
		Block item=Item.Create(tileID, 0, 0, gameObject, false);
		item.isDropping=true;
		item.GetComponent<Item>().isGhost=isGhost;
	}
	
	public void UpdateBlocks()
	{
		int count=transform.childCount;
		// Old children are destroyed from the last one down before the rebuild, so repeated calls
		// do not stack duplicate cells.
		for (int i=count-1;i>=0;i--) {
			Destroy(transform.GetChild(i).gameObject);
		}
		int variation=0;
		for (int x=0;x<GetShapeWidth();x++)
		{
			for (int y=0;y<GetShapeHeight();y++)
			{
				if (shape[x][y]>=1) {
					variation=GetVariationFromShape(shape[x][y]);
					Block block=TerrainBlock.Create(type,tileID,x,y,gameObject);
					block.isDropping=true;
					block.variations=variation;
					block.shade=GetShadeFromShape(shape[x][y]);
					block.GetComponent<TerrainBlock>().isGhost=isGhost;
					block.GetComponent<TerrainBlock>().forceAlpha=true;
				}
			}
		}
	}
}
