/*
 * Shows one frame of the minimap cloud atlas and can drift it sideways. A cloud placed at negative
 * z becomes a foreground cloud: it moves to layer 0, is tinted with the theme's fog colour, and
 * shifts against the camera's velocity each frame for a parallax effect. A nonzero speed starts a
 * coroutine that moves the cloud by that amount every 0.05 s.
 */
using UnityEngine;
using System.Collections;

public class Cloud:MonoBehaviour
{
	Vector2 parallax=new Vector2(0.005f,0);
	public float speed;
	public bool isForeground;
	
	public int frame=1;
	
	/// <summary>
	/// Only stores the step size. Scroll is started from Start and only when speed is nonzero, so a
	/// call made after Start changes an already running Scroll but does not begin one.
	/// </summary>
	public void StartScrolling(float speed)
	{
		this.speed=speed;
	}
	
    void Start()
    {
    	Spritemap map=GetComponent<Spritemap>();
    	map.Initialize(ATLAS_ID.MINIMAP_CLOUDS);
    	map.SetFrameNum(frame);
    	if (transform.position.z<0) {
    		gameObject.layer=0;
    		Block.Colorize(gameObject,GameManager.GetCurrentTheme().fog*GameManager.GetCurrentTheme().fogDensity*2.4f);
    		isForeground=true;
    	}
    	if (speed!=0) {
    		StartCoroutine(Scroll());
    	}
    }
    
    void Update()
    {
    	if (isForeground) {
    		// Parallax y is 0, so only horizontal camera motion matters. For example, a camera x
    		// velocity of 10 moves the cloud by -0.05 in that frame.
    		Vector3 v=transform.position+new Vector3(-Camera.main.velocity.x*parallax.x,-Camera.main.velocity.y*parallax.y,0);
    		transform.position=v;
    	}
    }
    
    public IEnumerator Scroll()
    {
    	while(true) {
			Vector3 pos=transform.position;
			pos.x+=speed;
			transform.position=pos;
			yield return new WaitForSeconds(0.05f);
		}
    }
}
