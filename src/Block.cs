/*
 * A block in the level grid: it keeps its cell and the previous one, resolves weapon hits by block
 * type, and animates moves. Hit passes damage to a gun, collects an item or wears down terrain hp.
 * At zero hp it ignites TNT or a fuse, or removes the block and may drop an item. Remove clears
 * the cell and has the neighbours refresh their deco. The Move methods glide with Scroll, while
 * the Set methods jump at once.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour {


	public static int BLOCK_TYPE_COL_COUNT = 9;
	public static int PIXEL_SIZE = 32;
	
	/// <summary>
	/// Receives ItemHitMessage, BlockHitMessage and NoticeBlockItem; each send is skipped when
	/// observer is null and needs no receiver.
	/// </summary>
	public static GameObject observer;
	
	public Spritemap spritemap;
	public int tileID;
	public BLOCK_TYPE type;
	public int hp;
	public int gx;
	public int gy;
	/// <summary>
	/// ogx and ogy hold the cell before the last SetGX, SetGY, SetPos or Set step; the Move methods
	/// leave them unchanged.
	/// </summary>
	public int ogx;
	public int ogy;
	
	public bool isBG;
	public bool isFG;
	public bool isTerrain = true;
	
	public int variations;
	public bool isDropping;
	public float shade = 1;
	

	public Damage damage;

	public static void Colorize( GameObject go, Color c )
	{
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Color[] colors = new Color[vertices.Length];
		
		for (int i = 0; i < vertices.Length; i++)
			colors[i] = c;
		
		mesh.colors = colors;
	}

	public int GetTileID()
	{
		return tileID;
	}
	
	public BLOCK_TYPE GetBlockType()
	{
		return type;
	}

	public void SetGX( int gx ){ ogx = this.gx; this.gx = gx; }
	public void SetGY( int gy ){ ogy = this.gy; this.gy = gy; }
	public int GetGX(){ return gx; }
	public int GetGY(){ return gy; }
	
	public int GetOGX(){ return ogx; }
	public int GetOGY(){ return ogy; }
	
	
	public void SetPos( int gx, int gy ){
		ogx = this.gx;
		ogy = this.gy;
		this.gx = gx;
		this.gy = gy;	
		JumpToPos();
	}
	
	public void AdaptOldPos(){
		ogx = gx;
		ogy = gy;
	}
	
	/// <summary>
	/// JumpToPos first snaps the block onto its old cell, so Scroll starts from there and glides by
	/// the same offset that gx or gy just took.
	/// </summary>
	public void MoveUp(){		
		JumpToPos();
		gy++;
		StartCoroutine( Scroll(0,1) );
	}
	/// <summary>
	/// MoveDown(3) lowers gy by 3, and the scroll covers those 3 units in the same time a single
	/// step takes.
	/// </summary>
	public void MoveDown(int steps=1){		
		JumpToPos();
		gy-= steps;
		StartCoroutine( Scroll(0,-steps) );
	}
	public void MoveLeft(){
		JumpToPos();
		gx--;
		StartCoroutine( Scroll(-1,0) );
	}
	public void MoveRight(){		
		JumpToPos();
		gx++;
		StartCoroutine( Scroll(1,0) );
	}
	
	public void SetUp(){		
		ogy = gy;
		gy++;
		JumpToPos();
	}
	public void SetDown(){
		ogy = gy;
		gy--;
		JumpToPos();
	}
	public void SetLeft(){
		ogx = gx;
		gx--;
		JumpToPos();
	}
	public void SetRight(){
		ogx = gx;
		gx++;
		JumpToPos();
	}
	
	void Awake()
	{
		this.spritemap = gameObject.GetComponent<Spritemap>();
	}

	void Start()
	{
	
	}
	
	/// <summary>
	/// Returns true when the weapon bounces. A terrain block with hp above zero stops it. A gun
	/// takes the hit when the owner is null, or when the owner is another gun on the other side; an
	/// item always lets it bounce.
	/// </summary>
	public bool Hit(int power, Gun owner, bool isTNT=false, bool hideExplosion=false)
	{
            GunUtils.I.ScareAnimals(this.GetGX(), this.GetGY());

		bool weaponBounced = true;
		if( this.type==BLOCK_TYPE.GUN )
		{
			Gun gun = this.GetComponent<Gun>();
			if( owner==null || (gun!=owner && gun.isEnemy!=owner.isEnemy) )
			{
				gun.Hit(power, owner);
				weaponBounced = false;
			}
		}else if( this.type==BLOCK_TYPE.ITEM ){
			// Only a player-side shot collects an item; enemy shots and shots with no owner only
			// bounce off it.
			if(owner!=null && !owner.isEnemy){
				Item.CollectAndRemoveItem( GetComponent<Item>() );
				if( observer!=null ) observer.SendMessage("ItemHitMessage", tileID, SendMessageOptions.DontRequireReceiver );
			}
			weaponBounced = true;
			
		}else{		
			if( observer!=null ) observer.SendMessage("BlockHitMessage", tileID, SendMessageOptions.DontRequireReceiver );
			
			if(hp>0){
				weaponBounced = false;
				if (!hideExplosion && this.type!=BLOCK_TYPE.LIQUID )
                    Explosion.Create (gameObject);
            }

			// Blocks whose hp equals the SOLID or TOUGH value are not worn down; others are
			// clamped at 0, so hp 3 hit with power 5 becomes 0, not -2.
			if( hp!= (int)HP_TYPE.SOLID && hp != (int)HP_TYPE.TOUGH )
			{
				hp -= power;
				hp = Mathf.Max( hp, 0 );
			}

			if (hp == (int)HP_TYPE.TOUGH && isTNT)
			{
				hp = 0;
			}

			
			if( hp <= 0)
			{
				SoundManager.I.PlaySound( SOUND_ID.Block, SOUND_ID.Block_vol );
				
				// A TNT or fuse tile at zero hp is ignited through its TerrainBlock and is not
				// removed here; any other tile is removed.
				if (this.tileID == (int)FRAME.TNT){
					//TNT
					this.GetComponent<TerrainBlock>().IgniteTNT();
				}else if (this.tileID == (int)FRAME.FUSE){
					//Fuse
					this.GetComponent<TerrainBlock>().IgniteFuse();
				}else{		
				
	
					int itemID = Item.GetBlockToItemID( this.tileID );
					if( itemID>0 )
					{
						
						float chance = TerrainBlock.GetChanceFromTileID(tileID);
						// The item drops only when Random.value exceeds the tile's chance, so a
						// chance of 0.8 drops it about one time in five.
						if( Random.value>chance ){						
							Block block = Item.Create( itemID, GetGX(), GetGY(), BlockField.BF.gameObject, true );
							if( observer!=null ) observer.SendMessage("NoticeBlockItem", block, SendMessageOptions.DontRequireReceiver );
						}
						
					}
					CreateMixedParticles( 4 );
					Remove();
				}

				
				
			}else{
				SoundManager.I.PlaySound( SOUND_ID.Block, SOUND_ID.Block_vol );
				CreateMixedParticles( 1 );
		
				// A damaged liquid block turns deep water directly above it into a surface tile
				// and starts that tile's top animation.
				if( this.type==BLOCK_TYPE.LIQUID )
				{
					// CHECK IF THE LAVA/WATER IS ON THE SURFACE OF THE MAP
					// if yes change graphics
					Cell cell_above = BlockLevel.GetCell( this.gx, this.gy+1 );
					if( cell_above.type==BLOCK_TYPE.LIQUID && cell_above.tileID == (int)FRAME.WATER_DEEP){

						cell_above.tileID = (int)FRAME.WATER_TOP; //becomes surface
						cell_above.block.GetComponent<TerrainBlock>().StartWaterTopAni();
					}
					
				}
				
				// The damage overlay is created on the first wearing hit and reused after that;
				// its total is the hp before that hit, so hp 2 after power 1 gives a total of 3.
				if( hp != (int)HP_TYPE.SOLID && hp != (int)HP_TYPE.TOUGH )
				{
					
					if( damage != null ){
						damage.Set( hp );
					}else{
						
						GameObject go = Instantiate(Resources.Load("Damage")) as GameObject;
						go.transform.parent = this.transform;
						go.transform.position = new Vector3(0,0,0);
						go.transform.localPosition = new Vector3(0,0,-0.1f);
						damage = go.GetComponent<Damage>();
						Block.Colorize(go, BlockLevel.GetTypeInfo(tileID).colVar1 );
						damage.total = hp +power;
						damage.Set( hp );
					}

					//damage mesh animation
					if (tileID == (int)FRAME.SHIP ){
						GetComponent<TerrainBlock>().ShowShipDamage();
					}



				}
			}
		}

		
		return weaponBounced;
	}
	
	/// <summary>
	/// Clears the cell first, so the deco checks that follow already find it empty.
	/// </summary>
	public void Remove()
	{
		BlockField.GetCell( this.gx, this.gy ).Clear();
		CheckBottomTopping();
		
		
		BlockField.I.objectsToWait.Remove( gameObject );
		Destroy(this.gameObject);
	}
	
	
	/// <summary>
	/// Three systems, one per colour variant of the tile, each emitting cnt*15 per second.
	/// </summary>
	public void CreateMixedParticles( int cnt )
	{

		string id = "TerrainParticle";
		
		CreateParticle( id, BlockLevel.GetTypeInfo(tileID).colVar1, cnt );
		CreateParticle( id, BlockLevel.GetTypeInfo(tileID).colVar2, cnt );
		CreateParticle( id, BlockLevel.GetTypeInfo(tileID).colVar3, cnt );
			
	}
	


	/// <summary>
	/// Puffs particles from the block this one rests on, if that cell is in view; the space-ship
	/// map shows none.
	/// </summary>
	public void ShowBottomParticles(){
		if (BlockField.IsInViewXY (gx,gy-1) && GameManager.GM.currentMap!=MAP_ID.SPACE_SHIP) {
			Cell cell = BlockField.GetCell (gx, gy - 1);
			if (cell.type != BLOCK_TYPE.NONE) {
				cell.block.GetComponent<Block> ().CreateBottomParticles ();
			}
		}
	}
	
	public void CreateBottomParticles(){

		ParticleSystem[] ps = new ParticleSystem[3];

		string id = "TerrainParticle";
		ps[0] = CreateParticle( id, BlockLevel.GetTypeInfo(tileID).colVar1, 1 );
		ps[1] = CreateParticle( id, BlockLevel.GetTypeInfo(tileID).colVar2, 1 );
		ps[2] = CreateParticle( id, BlockLevel.GetTypeInfo(tileID).colVar3, 1 );

		// CreateParticle offsets by +0.5 x and -0.5 y, so the +0.5 here brings the dust back to
		// the block's origin height, half a block in from the left.
		foreach (ParticleSystem p in ps) {
			p.gravityModifier = 4;
			p.startLifetime = 0.3f;
			Vector3 pos = p.gameObject.transform.position;
			pos.y+= 0.5f;
			p.gameObject.transform.position = pos;
		}

			
	}
	
	public void CreateGunHitParticles( int cnt )
	{
		
		ParticleSystem[] ps = new ParticleSystem[3];

		string id = "GunHitParticle";
		ps[0] = CreateParticle( id, SpriteUtils.HexToColor("ff6000",0.7f), cnt );
		ps[1] = CreateParticle( id, SpriteUtils.HexToColor("ffd800",0.7f), cnt );
		ps[2] = CreateParticle( id, SpriteUtils.HexToColor("ff3600",0.7f), cnt );
		
	}
	
	/// <summary>
	/// The particle object destroys itself two seconds after creation; its start size is a random
	/// value of at least 0.2.
	/// </summary>
	public ParticleSystem CreateParticle( string id, Color c, int cnt )
	{
		GameObject go = Instantiate( Resources.Load(id) ) as GameObject;
		Vector3 pos = transform.position;
		pos .x += 0.5f;
		pos.y-= 0.5f;

		go.transform.position = pos;
		
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		
		ps.emissionRate = cnt*15;
		ps.startColor = c;	
		ps.startSize = Mathf.Max(Random.value, 0.2f);
		
		Destroy( go, 2.0f );
		
		return ps;
		
	}
	
	/// <summary>
	/// After this cell changes, it refreshes the top deco of the terrain block below and the tree
	/// deco of terrain blocks to the left and right.
	/// </summary>
	public void CheckBottomTopping()
	{
		
		//just the cell below because we dont have decorations on the sides for now
		if( gy>0
			&& BlockField.GetBlockFromCell( gx, gy-1 )!=null
			&& BlockField.GetCell(gx, gy-1).type != BLOCK_TYPE.NONE
			&& BlockField.GetBlockFromCell( gx, gy-1 ).isTerrain)
		{
			BlockField.GetCell(gx, gy-1).block.GetComponent<TerrainBlock>().CheckTopping();	
		}
		
	
		// GetBlockFromCell returns null outside the level, so edge columns are skipped without a
		// bounds check here.
		if( BlockField.GetBlockFromCell( gx-1, gy )!=null && BlockField.GetBlockFromCell( gx-1, gy ).isTerrain)
		{
			//check for tree backside deco 
			BlockLevel.GetCell( gx-1, gy ).block.GetComponent<TerrainBlock>().CheckTreeDeco();
		}
		
		if( BlockField.GetBlockFromCell( gx+1, gy )!=null && BlockField.GetBlockFromCell( gx+1, gy ).isTerrain )
		{
			BlockLevel.GetCell( gx+1, gy ).block.GetComponent<TerrainBlock>().CheckTreeDeco();
		}
		
	}	
	
	public void JumpToPos(){
		transform.localPosition = new Vector3(gx * BlockField.BLOCK_SIZE, gy * BlockField.BLOCK_SIZE, transform.position.z);
	}
	
	
	/// <summary>
	/// A 0.2-unit hop up in 0.03 s; iTween's oncomplete then calls BounceBack, which drops it 0.2
	/// in 0.1 s.
	/// </summary>
	public void Bounce(){
		
		iTween.MoveBy(gameObject, iTween.Hash("y", 0.2, "time",0.03f,"isLocal", true, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "BounceBack","oncompletetarget", gameObject));
		
	}
	
	public void BounceBack(){
		iTween.MoveBy(gameObject, iTween.Hash("y", -0.2f, "time",0.1f, "isLocal", true, "easetype", iTween.EaseType.easeInQuad));
	}
	
	/// <summary>
	/// Any running iTween bounce is stopped first. t passes from 0 to just over 1 in GetModeTime
	/// seconds, so the block may overshoot slightly before JumpToPos snaps it onto its cell.
	/// </summary>
	public System.Collections.IEnumerator Scroll( int dx, int dy ){
		
		iTween.Stop( gameObject );
		
		float t = 0;
		Vector3 pos = transform.position;

		while( t <= 1 ){
			
			t += Time.deltaTime / GameSim.I.GetModeTime();
			transform.position = new Vector3( pos.x + dx*t, pos.y + dy*t, pos.z );
			yield return null;
		}
		
		JumpToPos();
		
		CheckBottomTopping();

        // A gun finishes its animation and bounces only after moving up; an item bounces after any
        // move.
        if (this.type == BLOCK_TYPE.GUN)
        {
            GetComponent<Gun>().FinishAni();

            if (dy > 0)
                Bounce();
        }
        else if (this.type == BLOCK_TYPE.ITEM)
        {
            Bounce();
        }

		
	}	
}
