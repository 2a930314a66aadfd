/*
 * Shows a frame from the damage atlas; Initialize sets the atlas and a tiny z offset, and must
 * come before SetFrame.
 */
using UnityEngine;

public class BlockDamage : MonoBehaviour {

	public void SetFrame( int frame )
	{
		Spritemap s = GetComponent<Spritemap>();
		s.SetFrameNum( frame );
		
	}
	
	
	public void Initialize( int frame )
	{
		transform.localPosition = new Vector3( 0, 0, 0.0001f );
		Spritemap s = GetComponent<Spritemap>();
		s.Initialize( ATLAS_ID.DAMAGE ); 
		s.SetFrameNum( frame );
		
	}

}
