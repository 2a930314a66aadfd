/*
 * Builds and dresses terrain blocks on the grid. Static helpers create Block objects from a
 * prefab, pick a random grey shade per tile type, and pass ignition from a burnt fuse to the four
 * neighbouring cells. On each instance, Start picks the atlas, frame, depth layer and material,
 * applies optional BlockInitObj overrides, and adds decorations. It also sets up the blink
 * animation for TNT and fuse or the loop for water. Ignition plays that blink, and the sprite map
 * callback explodes the block; top and bottom decorations follow changes to the cells above and
 * below.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainBlock : MonoBehaviour
{
	public static float GHOST_ALPHA = 0.5f;

	/// <summary>
	/// Darkening steps; GetRandomShade multiplies one of them by the tile type's shade factor and
	/// subtracts the result from 1.
	/// </summary>
	public static float[] shades = new float[] { 0f, 0.05f, 0.1f, 0.15f };

	public Block b;

	public Spritemap spritemap;

	public bool isGhost = false;

	public BlockInitObj initObj;

	public bool forceAlpha = false;

	private int ANI_ACTION_ID;

	public static int caveTiles = 16 * 12;

	/// <summary>
	/// Rewrites each filled cell (value 1 or more) in place as variation + 1 + shade x 10000,
	/// truncated. For example, variation 2 and shade 0.95 give 3 + 9500 = 9503. Each cell draws its
	/// own shade, every row is read as long as the first, and the same array is returned.
	/// </summary>
	public static int[][] CalculateVariationAndShade(int[][] shape, int tileID)
	{
		int variations = 0;
		float shade = 0f;

		for (int i = 0; i < shape.Length; i++)
		{
			for (int j = 0; j < shape[0].Length; j++)
			{
				if (shape[i][j] >= 1)
				{
					// variations
					variations = BlockField.GetVariation(tileID);
					shade = GetRandomShade(tileID) * 10000;
					shape[i][j] = variations + 1 + (int)shade;
				}
			}
		}
		return shape;
	}

	/// <summary>
	/// Colours the object only if the tile type has a shade factor or the block is a ghost. It
	/// returns the shade used, or 1 when no random shade was applied.
	/// </summary>
	public static float SetRandomShade(GameObject go, int tileID, bool isGhost)
	{
		if (BlockLevel.GetTypeInfo(tileID).shade > 0)
		{
			float shade = GetRandomShade(tileID);
			float alpha = 1f;
			
			if (isGhost)
			{
				alpha = GHOST_ALPHA;
			}

			Block.Colorize(go, new Color(shade, shade, shade, alpha));
			
			return shade;
		}

		else if (isGhost)
		{
			Block.Colorize(go, new Color(1, 1, 1, GHOST_ALPHA));
		}

		return 1;
	}

	public static float GetRandomShade(int tileID)
	{
		// The int overload of Random.Range excludes its upper bound, so the index is 0 to 2. With
		// a shade factor of 1, the result is 1, 0.95 or 0.9.
		return 1 - (shades[UnityEngine.Random.Range(0, shades.Length - 1)] * BlockLevel.GetTypeInfo(tileID).shade);
	}

	public static void SetShade(GameObject go, float c, bool isGhost)
	{
		float alpha = 1f;

		if (isGhost)
		{
			alpha = GHOST_ALPHA;
		}

		Block.Colorize(go, new Color(c, c, c, alpha));
	}

	public static float GetChanceFromTileID(int blockID)
	{
		float chance = 0.2f;

		switch (blockID)
		{
			case 65:
				chance = 0f; break;
			case 22:
				chance = 0f; break;
			case 23:
				chance = 0f; break;
			case 68:
				chance = 0.3f; break;
			case 7:
				chance = 1f; break;
		}

		return chance;
	}
	
	/// <summary>
	/// Foreground blocks take hp, variation and a random shade from their tile type. The shade is
	/// stored on the Block so that Start can apply it again.
	/// </summary>
	public static Block Create(BLOCK_TYPE type, int tileID, int gx, int gy, GameObject parent)
	{
		var go = (GameObject)GameObject.Instantiate(Resources.Load("Block"));
		go.transform.parent = parent.transform;

		var b = go.GetComponent<Block>();
		b.tileID = tileID;
		b.type = type;
		b.SetPos(gx, gy);
		b.hp = BlockLevel.GetTypeInfo(tileID).hp;
		b.variations = BlockField.GetVariation(tileID);
		
		b.shade = SetRandomShade(go, tileID, false);
		
		return b;
	}
	
	/// <summary>
	/// Background blocks skip hp, variation and shade and are only flagged isBG.
	/// </summary>
	public static Block CreateBG(BLOCK_TYPE type, int tileID, int gx, int gy, GameObject parent)
	{
		var go = (GameObject)GameObject.Instantiate(Resources.Load("Block"));
		go.transform.parent = parent.transform;
	
		var b = go.GetComponent<Block>();
		b.tileID = tileID;
		b.type = type;
		b.SetPos(gx, gy);
		b.isBG = true;
		
		return b;
	}

	/// <summary>
	/// Passes ignition to the four orthogonal neighbours. Only fuse and TNT tiles of standard type
	/// react, and cells outside the view are ignored.
	/// </summary>
	public static void CheckFuseBlocks(int gx, int gy)
	{
		CheckNextFuse(gx + 1, gy);
		CheckNextFuse(gx - 1, gy);
		CheckNextFuse(gx, gy + 1);
		CheckNextFuse(gx, gy - 1);
	}

	public static void CheckNextFuse(int gx, int gy)
	{
		if (BlockField.IsInViewXY(gx, gy))
		{
			var c = BlockLevel.GetCell(gx, gy);

			if (c.type == BLOCK_TYPE.STANDARD)
			{
				if (c.tileID == (int)FRAME.FUSE)
				{
					if (c.block != null)
					{
						c.block.GetComponent<TerrainBlock>().IgniteFuse();
					}
				}

				else if (c.tileID == (int)FRAME.TNT)
				{
					if (c.block != null)
					{
						c.block.GetComponent<TerrainBlock>().IgniteTNT();
					}
				}
			}
		}
	}

	private void Awake()
	{
		b = GetComponent<Block>();
		spritemap = gameObject.GetComponent<Spritemap>();
	}

	/// <summary>
	/// Start runs after Create has filled in the Block, so tile, variation, shade and isBG are
	/// already set here.
	/// </summary>
	private void Start()
	{		

		if (!b.isBG)
		{
			// Only opaque, non-ghost blocks without forceAlpha switch to the vertex-lit material;
			// the others keep their current material.
			if (BlockLevel.GetTypeInfo(b.tileID).trans == RENDER_MODE.OPAQUE && !isGhost && !forceAlpha)
			{
				renderer.material = (Material)Resources.Load("VertexLitMat");
			}
		}

		if (b.isBG)
		{
			spritemap.Initialize(ATLAS_ID.TERRAIN_BG);

			{
				var v = transform.position; v.z = BlockField.GetLayer(LAYER.BACKGROUND); transform.position = v;
			}	
		}

		else
		{
			spritemap.Initialize(ATLAS_ID.TERRAIN);
		}

		spritemap.SetFrameNum(b.tileID + b.variations);
		SetShade(gameObject, b.shade, isGhost);

		// initObj overrides apply only to foreground blocks. A block type other than NONE is also
		// written to the grid cell, and hp replaces the tile default only when above 0.
		if (!b.isBG)
		{
			if (initObj != null)
			{
				if (initObj.blockType != BLOCK_TYPE.NONE)
				{
					b.type = initObj.blockType;
					BlockField.GetCell(b.GetGX(), b.GetGY()).type = b.type;
				}

				if (initObj.hp > 0)
				{
					b.hp = initObj.hp;
				}

				if (initObj.isFG)
				{
					var v = transform.position;
					v.z = BlockField.GetLayer(LAYER.BLOCKFG);
					transform.position = v; 
				}

				if (initObj.animal.id != null)
				{
					switch (initObj.animal.id)
					{
						case "Bird": Bird.Create(b.GetGX(), b.GetGY() + 1, initObj.animal.dir, initObj.animal.xOffset, initObj.animal.yOffset); break;
						
					}
				}
			}
		}

		if (!b.isDropping)
		{
			CheckTopping();
		}

		if (!b.isBG)
		{
			if (BlockLevel.GetTypeInfo(b.tileID).deco > 0)
			{
				if (BlockLevel.decoType > DECO_TYPE.NONE)
				{
					var dp = (GameObject)GameObject.Instantiate(Resources.Load("BlockDeco"));
					dp.transform.parent = transform;
				}
			}
		}


		// top deco

		if (!b.isBG && initObj != null && initObj.topDeco > 0)
		{
			var go = (GameObject)GameObject.Instantiate(Resources.Load("TemplateBlock"));
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(0f, 1f, BlockField.GetLayer(LAYER.BLOCKBOTTOM));

			if (initObj.isFG)
			{
				go.transform.localPosition = new Vector3(0f, 1f, BlockField.GetLayer(LAYER.TOP));
			}

			var s = go.GetComponent<Spritemap>();
			s.Initialize(ATLAS_ID.TOPDECO_SPECIAL);
			s.SetFrameNum(initObj.topDeco);
		}


		// extra block

		if (b.tileID == 7)
		{
			// Tile 7 uses another frame range for snow (offset 64), otherwise for the Dawn theme
			// (offset 65), and still adds the variation.
			if (BlockLevel.decoType == DECO_TYPE.SNOW)
			{
				int offset = 64;
				spritemap.SetFrameNum(b.tileID + offset + b.variations);
			}

			else if (GameManager.GetCurrentMapInfo().themeID == THEME_ID.Dawn)
			{
				int offset = 65;
				spritemap.SetFrameNum(b.tileID + offset + b.variations);
			}
		}

		if (!b.isBG && b.tileID == (int)FRAME.TREE)
		{
			BlockTreeDeco.Create(b);
		}


		// animation

		if (b.tileID == (int)FRAME.TNT || b.tileID == (int)FRAME.FUSE)
		{
			int firstFrame = b.tileID + b.variations;
			// The red frame lies 16 frames further on per variation, so with 2 variations it is 32
			// frames after the first. TNT alternates eight frames at 0.1 s and the fuse five
			// frames at 0.06 s.
			int redFrame = firstFrame + (16 * BlockLevel.GetTypeInfo(b.tileID).variations);

			if (b.tileID == (int)FRAME.TNT)
			{
				float delay = 0.1f;
				ANI_ACTION_ID = b.spritemap.AddAnim(new int[] { firstFrame, redFrame, firstFrame, redFrame, firstFrame, redFrame, firstFrame, redFrame }, delay, false);
			}
			
			else if (b.tileID == (int)FRAME.FUSE)
			{
				ANI_ACTION_ID = b.spritemap.AddAnim(new int[] { firstFrame, redFrame, firstFrame, redFrame, firstFrame }, 0.06f, false);
			}
		}

		else if (b.tileID == (int)FRAME.WATER_TOP || b.tileID == (int)FRAME.WATER_DEEP)
		{
			{
				var v = transform.position;
				v.z = BlockField.GetLayer(LAYER.WATER);
				transform.position = v;
			}

			// Both water tiles share the WATER_TOP frames, stepping 16 frames each time; only the
			// top tile starts playing here.
			int firstFrame = (int)FRAME.WATER_TOP;
			ANI_ACTION_ID = b.spritemap.AddAnim(new int[] { firstFrame, firstFrame + 16, firstFrame + 32 }, 0.2f, true);

			if (b.tileID == (int)FRAME.WATER_TOP)
			{
				StartWaterTopAni();
			}
		}
	}

	public void StartWaterTopAni()
	{
		b.spritemap.Play(ANI_ACTION_ID, true);
	}

	public void IgniteTNT()
	{
		// Membership in objectsToWait marks the block as lit, so a second ignition does nothing.
		if (!BlockField.I.objectsToWait.Contains(gameObject))
		{
			b.spritemap.callback = delegate {
				Explode();
			};

			b.spritemap.Play(ANI_ACTION_ID, true);

			// add it to the block field objects to wait
			BlockField.I.objectsToWait.Add(gameObject);
		}
	}

	/// <summary>
	/// Shakes the camera, removes the block, then hits the TNT explosion shape around its grid
	/// cell.
	/// </summary>
	public void Explode()
	{
		Shake.Create(Camera.main.gameObject, SHAKE_TYPE.TWO_D);
		b.CreateMixedParticles(3);
		b.Remove();
		Explosion.CreateShapeExplosionAndHit(b.GetGX(), b.GetGY(), Explosion.TNT_SHAPE);
		SoundManager.I.PlaySound(SOUND_ID.Explosion, SOUND_ID.Explosion_vol, false);
	}

	public void IgniteFuse()
	{
		if (!BlockField.I.objectsToWait.Contains(gameObject))
		{
			b.spritemap.callback = delegate {
				ExplodeFuse();
			};

			b.spritemap.Play(ANI_ACTION_ID, true);

			// add it to the block field objects to wait
			BlockField.I.objectsToWait.Add(gameObject);
		}
	}

	/// <summary>
	/// Igniting the neighbours after removal makes a chain in which each fuse lights the next. The
	/// objectsToWait check stops already burning blocks from being relit.
	/// </summary>
	public void ExplodeFuse()
	{
		b.CreateMixedParticles(2);
		b.Remove();
		CheckFuseBlocks(b.GetGX(), b.GetGY());
	}

	/// <summary>
	/// Switches to the ship-damage atlas and loops frames 1, 2, 3, 2 at 0.2 s; any damage overlay
	/// gets alpha 0.
	/// </summary>
	public void ShowShipDamage()
	{
		spritemap.Initialize(ATLAS_ID.SHIP_DAMAGE);
		int animID = spritemap.AddAnim(new int[] { 1, 2, 3, 2 }, 0.2f, true);
		spritemap.Play(animID, true);

		if (b.damage != null)
		{
			b.damage.gameObject.SetAlpha(0);
		}
	}
	
	public void UpdateTopping()
	{
		CheckBottomBlockForTopping();
	}
	
	/// <summary>
	/// The block below rechecks its topping, unless it is an item, and the side neighbours recheck
	/// tree decoration. The check below runs only when gy is 2 or more.
	/// </summary>
	public void CheckBottomBlockForTopping()
	{
		if (b.gy - 1 > 0)
		{
			if (BlockLevel.grid[b.gx, b.gy - 1].block != null && BlockLevel.grid[b.gx, b.gy - 1].type != BLOCK_TYPE.ITEM)
			{
				BlockLevel.grid[b.gx, b.gy - 1].block.GetComponent<TerrainBlock>().CheckTopping();
			}
		}

		if (BlockLevel.grid[b.gx - 1, b.gy].block != null)
		{
			BlockLevel.grid[b.gx - 1, b.gy].block.GetComponent<TerrainBlock>().CheckTreeDeco();
		}

		if (BlockLevel.grid[b.gx + 1, b.gy].block != null)
		{
			BlockLevel.grid[b.gx + 1, b.gy].block.GetComponent<TerrainBlock>().CheckTreeDeco();
		}
	}

	public bool IsOnTop()
	{
		// The top row has no row above on the grid, so it gets no topping, as IsOnBottom does below.
		if (BlockField.IsInRangeY(b.gy + 1))
		{
			bool allowed = false;
			// The cell above counts as open when it is empty or holds an item. Any other block
			// allows the topping only if its type sets allowBottomTopping.
			var type = BlockLevel.grid[b.gx, b.gy + 1].type;
			
			if (type != BLOCK_TYPE.NONE && type != BLOCK_TYPE.ITEM)
			{
				allowed = BlockLevel.GetTypeInfo(BlockLevel.grid[b.gx, b.gy + 1].tileID).allowBottomTopping;
			}

			else if (type == BLOCK_TYPE.ITEM)
			{
				allowed = true;
			}

			return type == BLOCK_TYPE.NONE || allowed;
		}

		return false;
	}

	/// <summary>
	/// Bottom decoration needs an empty cell below; the bottom row gets none.
	/// </summary>
	public bool IsOnBottom()
	{
		if (BlockField.IsInRangeY(b.gy - 1))
		{
			var type = BlockLevel.grid[b.gx, b.gy - 1].type;

			return type == BLOCK_TYPE.NONE;
		}

		return false;
	}

	public void CheckTreeDeco()
	{
		BlockTreeDeco.Check(b);
	}
	
	public void CheckTopping()
	{
		// Background blocks, items, guns and levels without a deco type get neither top nor bottom
		// decoration.
		if (!b.isBG && BlockLevel.decoType > DECO_TYPE.NONE && b.type != BLOCK_TYPE.ITEM && b.type != BLOCK_TYPE.GUN)
		{
			if (BlockLevel.GetTypeInfo(b.tileID).topping)
			{
				if (IsOnTop())
				{
					// new
					if (gameObject.GetComponentInChildren<BlockTop>() == null)
					{
						// At most one BlockTop child is kept, and it stays still during intro
						// mode.
						var go = (GameObject)GameObject.Instantiate(Resources.Load("BlockTop"));
						go.transform.parent = transform;
						go.GetComponent<BlockTop>().gx = b.GetGX();
						go.GetComponent<BlockTop>().gy = b.GetGY();
						go.GetComponent<BlockTop>().animate = !GunUtils.I.introMode;
					}
				}

				else
				{
					if (gameObject.GetComponentInChildren<BlockTop>() != null)
					{
						Destroy(gameObject.GetComponentInChildren<BlockTop>().gameObject);
					}
				}
			}

			// bottom - also for initObj.bottomDeco
			if (BlockLevel.GetTypeInfo(b.tileID).topping || (initObj != null && initObj.bottomDeco > 0))
			{
				// Bottom decoration also applies to tiles without topping when initObj asks for
				// it. In woodland, tiles 17 and 2 never get one.
				if (IsOnBottom())
				{
					// new
					if (gameObject.GetComponentInChildren<BlockBottom>() == null)
					{
						bool skip = false;

						if (BlockLevel.decoType == DECO_TYPE.WOODLAND)
						{
							if (b.tileID == 17 || b.tileID == 2)
							{
								skip = true;
							}
						}

						if (!skip)
						{
							var go = (GameObject)GameObject.Instantiate(Resources.Load("BlockBottom"));
							go.transform.parent = transform;

							var bb = go.GetComponent<BlockBottom>();
							bb.gx = b.GetGX();
							bb.gy = b.GetGY();
							bb.animate = !GunUtils.I.introMode;
						}
					}
				}

				else
				{
					if (gameObject.GetComponentInChildren<BlockBottom>() != null)
					{
						Destroy(gameObject.GetComponentInChildren<BlockBottom>().gameObject);
					}
				}
			}
		}
	}
}
