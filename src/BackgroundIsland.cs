/*
 * Spawns a minimap-atlas sprite under the level object and fades it from transparent to opaque,
 * then fires a one-shot callback. Create sets the frame before Start runs, Start applies that
 * frame and begins the fade, and hasFadeFinished is set once alpha reaches 1.
 */
using UnityEngine;
using System.Collections;

public class BackgroundIsland : MonoBehaviour {
	
	public int frame;
	public System.Action OnFadeInCallback;
	
	public bool hasFadeFinished;
	
	private float alpha;
	
	public static BackgroundIsland Create( int frame ){
		
		GameObject go = Instantiate( Resources.Load("BackgroundIsland") ) as GameObject;
		go.transform.parent = BlockLevel.I.gameObject.transform;
		
		BackgroundIsland bg = go.GetComponent<BackgroundIsland>();
		bg.frame = frame;
		
		return bg;
		
	}
	
	
	public void FadeIn(){
		hasFadeFinished = false;
		StartCoroutine("FadeInUpdate");
	}
	
	
	void Awake(){
	
	}
	
	// Use this for initialization
	void Start () {
		
		
		Spritemap s = GetComponent<Spritemap>();
		s.Initialize( ATLAS_ID.MINIMAP_WIDE );
		s.SetFrameNum(frame);
		
		Block.Colorize( gameObject, new Color(1,1,1,0) );

		FadeIn();
	
	}
	
	IEnumerator FadeInUpdate(){
		
		while( alpha<1 ){
			
			// Steps of 0.003 with waits of at least 0.01 s take about 334 steps, so the fade lasts
			// no less than about 3.3 seconds.
			alpha+= 0.003f;
			
			Block.Colorize( gameObject, new Color(1,1,1,alpha) );
			
			yield return new WaitForSeconds(0.01f);
			
		}
		
		hasFadeFinished = true;
		
		if( OnFadeInCallback!=null ){
			OnFadeInCallback();
			// Cleared after the call, so a later FadeIn does not fire it a second time.
			OnFadeInCallback = null;
		}
		
		StopCoroutine("FadeInUpdate");
		
	}
	
}
