/*
 * Places a top-deco frame: DECO's top entry for the level's deco type plus a random row from 0 to
 * COUNT-2, times DECO_WIDTH.
 */
using UnityEngine;
using System;

public class BlockDeco : MonoBehaviour {


	
	public static int COUNT = 8;
	public static int DECO_WIDTH = 12;
	
	public static int[,] DECO =  new int[,]{
		
		// BOTTOM,TOP
		{ 0, 0 },
		{ 3, 4 },
		{ 3, 4 },
		{ 1, 2 },
		
		
		{ 5, 6 },
		{ 5, 6 }
		
	};	
	
	// Use this for initialization
	void Start () {
		
		transform.localPosition = new Vector3( 0, 0, BlockField.GetLayer(LAYER.TOP) );
		Spritemap s = GetComponent<Spritemap>();
		s.Initialize( ATLAS_ID.DECO ); 
		
		int frame = DECO[ (int)BlockLevel.decoType, 1 ] + UnityEngine.Random.Range( 0 ,COUNT-1 ) * DECO_WIDTH;
		s.SetFrameNum( frame );
		
	}

}
