/*
 * Places a random bottom-deco frame under its block and, when animate is set, grows it from 0.7 to
 * full height in one second.
 */
using UnityEngine;

public class BlockBottom : MonoBehaviour {

	public bool animate;
	public int  gx;
	public int gy;
	public DECO_TYPE decoType;

	// Use this for initialization
	void Start () {
		Spritemap s = GetComponent<Spritemap>();
		s.Initialize( ATLAS_ID.DECO );
 
		transform.localPosition = new Vector3( 0, -0.7516708f, BlockField.GetLayer(LAYER.BLOCKBOTTOM) );


		// Woodland deco becomes cave deco where the background cell is a float tile at or past
		// caveTiles.
		DECO_TYPE type = BlockLevel.decoType;

		if (type == DECO_TYPE.WOODLAND){
			if (BlockLevel.GetBGCell (gx, gy).type == BLOCK_TYPE.FLOAT){
				if (BlockLevel.GetBGCell (gx, gy).tileID >= TerrainBlock.caveTiles){
					type= DECO_TYPE.CAVE;
				}
			}
		}



		// Starts from DECO's bottom entry, adds a random row of DECO_WIDTH frames, then four more
		// rows.
		int frame = BlockDeco.DECO[ (int)type, 0 ] + UnityEngine.Random.Range( 0 ,BlockTop.COUNT ) * BlockDeco.DECO_WIDTH + BlockDeco.DECO_WIDTH * 4;
		s.SetFrameNum( frame );
		
		if( animate )
		{
			transform.localScale = new Vector3(1, 0.7f, 1);
			iTween.ScaleTo(gameObject, iTween.Hash("y",1,"time",1,"delay",0.01f,"easetype", iTween.EaseType.easeInOutQuad));
		}
		
	}
}
