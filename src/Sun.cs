/*
 * Shows a single sun, stored in I, whose body rotates slowly while its eyes blink and tween to one
 * of six positions. Each frame it turns to face the same way as the main camera. Start finds the
 * Body and Eyes children, starts the Rot and Blink coroutines, and looks toward mainEyeDir.
 */
using UnityEngine;
using System.Collections;

public class Sun:MonoBehaviour
{
	public enum EYEPOS
	{
		LEFT=1,
		CENTER=10,
		RIGHT=2,
		LEFT_DOWN=3,
		CENTER_DOWN=11,
		RIGHT_DOWN=4
	}
	
	public EYEPOS mainEyeDir=EYEPOS.RIGHT;
	public EYEPOS currentEyeDir;
	public float eyeposZ=-0.03f;

	GameObject body;
	GameObject eyes;
	
	Spritemap bodySM;
	Spritemap eyesSM;

	int ANI_BLINK;
	
	float EYE_Y=0.5f;
	float EYE_MAX_X=0.55f;
	float EYE_MAX_Y=-0.1f;
	
	float startScale;
	
	public static Sun I;
		
	public int dir=1;
	
	/// <summary>
	/// body is null until Start runs, so a call before then does nothing.
	/// </summary>
	public void SetAlpha(float a) {
		if (body!=null) {
			body.renderer.material.SetColor("_Color",new Color(1,1,1,a));
			eyes.renderer.material.SetColor("_Color",new Color(1,1,1,a));
		}
	}
	
	public void Scale(float s)
	{
		// Scales relative to the size captured in Awake: startScale 2 with s 0.5 gives 1 on x and
		// y, and z stays 1.
		transform.localScale=new Vector3(startScale*s,startScale*s,1);
	}
	
	public void LookAt(EYEPOS pos)
	{
		currentEyeDir=pos;
		float x=0;
		float y=0;
		switch (pos) {
		case EYEPOS.CENTER:
			x=0;y=EYE_Y;
			break;
		case EYEPOS.LEFT:
			x=-EYE_MAX_X;y=EYE_Y;
			break;
		case EYEPOS.RIGHT:
			x=EYE_MAX_X;y=EYE_Y;
			break;
		case EYEPOS.CENTER_DOWN:
			x=0;y=EYE_MAX_Y;
			break;
		case EYEPOS.LEFT_DOWN:
			x=-EYE_MAX_X;y=EYE_MAX_Y;
			break;
		case EYEPOS.RIGHT_DOWN:
			x=EYE_MAX_X;y=EYE_MAX_Y;
			break;
		}
		
		// Only LEFT positions change dir here, setting it to -1.
		if (pos.ToString().IndexOf("LEFT")!=-1) {
				dir=-1;
			}
		
		// Only x and y are tweened, so the eyes keep the z set in Start.
		iTween.MoveTo(eyes.gameObject,iTween.Hash("x",x,"y",y,"time",1f,"isLocal",true,"easetype","easeInOutQuad"));
	}
	
	void Awake()
	{
		I=this;
		// Resetting here overrides any value assigned in the inspector.
		eyeposZ=-0.03f;
		startScale=transform.localScale.x;
	}
	
	void Start()
	{
		body=transform.FindChild("Body").gameObject;
		bodySM=body.GetComponent<Spritemap>();
		bodySM.Initialize(ATLAS_ID.SUN);
		bodySM.SetFrameNum(1);
		eyes=transform.FindChild("Eyes").gameObject;
		Vector3 o=eyes.transform.localPosition;
		o.z=eyeposZ;
		eyes.transform.localPosition=o;
		eyesSM=eyes.GetComponent<Spritemap>();
		eyesSM.Initialize(ATLAS_ID.SUN_EYES);
		eyesSM.SetFrameNum(1);
		
		ANI_BLINK=eyesSM.AddAnim(new int[] {1,2,1,2,1},0.1f);

		
		StartCoroutine("Rot");
		StartCoroutine("Blink");
		LookAt(mainEyeDir);
	}
	
	IEnumerator Watch()
	{
		while(true) {
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(10,15));
			dir*=-1;
			// Steps the enum by its numeric value. RIGHT (2) with dir -1 gives 1, which is LEFT,
			// and CENTER (10) with +1 gives 11, which is CENTER_DOWN.
			LookAt((EYEPOS)System.Enum.Parse(typeof(EYEPOS),((int)(currentEyeDir+dir)).ToString()));
			yield return new WaitForSeconds(UnityEngine.Random.Range(3,6));
			dir*=-1;
			LookAt((EYEPOS)System.Enum.Parse(typeof(EYEPOS),((int)(currentEyeDir+dir)).ToString()));
			yield return new WaitForSeconds(UnityEngine.Random.Range(5,10));
		}
	}
	
	IEnumerator Rot()
	{
		while(true) {
			// -0.15 degrees every 0.05 s is 3 degrees per second about the z axis.
			body.transform.Rotate(Vector3.forward,-0.15f);
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	public IEnumerator Blink()
	{
		while(true) {
			eyesSM.Play(ANI_BLINK);
			// The integer Range gives a pause of 3, 4 or 5 s.
			yield return new WaitForSeconds(UnityEngine.Random.Range(3,6));
		}
		
	}
	
	void Update()
	{
		// Aims forward along the camera's forward vector with the camera's up, so the sprite stays
		// flat to the view however the camera turns.
		transform.LookAt(transform.position+Camera.main.transform.rotation*Vector3.forward,Camera.main.transform.rotation*Vector3.up);
	}
}
