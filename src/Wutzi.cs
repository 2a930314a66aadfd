/*
 * Animates an animal with an inactive gun. Awake registers a stand loop and a one-shot eat
 * animation, and Init in Start starts the stand loop, or shows a fixed frame for the
 * "Crew_WutziCaptain" label. PlayAniEat returns to standing through the spritemap callback, and
 * EatAniLoop repeats eating on a timer until StopAniEatLoop.
 */
using UnityEngine;
using System.Collections;

public class Wutzi:MonoBehaviour
{
	public Block b;
	public Gun g;
	
	GameObject main;
	GameObject bodyGO;
	
	Spritemap body;

	public int ANI_STAND;
	public int ANI_EAT;

	public int GetGX() {
		return b.GetGX();
	}

	public int GetGY() {
		return b.GetGY();
	}

	void Awake()
	{
		b=GetComponent<Block>();
		g=GetComponent<Gun>();
		g.active=false;
		main=transform.FindChild("Main").gameObject;
		bodyGO=main.transform.FindChild("Body").gameObject;
		body=bodyGO.GetComponent<Spritemap>();
		ANI_STAND=body.AddAnim(new int[] {1,2},0.6f);
		ANI_EAT=body.AddAnim(new int[] {3,3,4,5,4,5,4,5,4,5,4,5,4,5,4,5,4,5,3},0.3f,false);
	}

	void Start()
	{
		Init();
	}

	public void PlayAniEatLoop()
	{
		StartCoroutine("EatAniLoop");
	}
	
	public void StopAniEatLoop()
	{
		StopCoroutine("EatAniLoop");
	}

	public void PlayAniEat()
	{
		// Stand is stopped so eating can play. The callback resumes stand when eating ends.
		body.Stop(ANI_STAND);
		body.callback=delegate() {
			body.Play(ANI_STAND);
		};
		body.Play(ANI_EAT);
	}
	
	public void SetFrame(WUTZI_FRAME f)
	{
		// Stops the stand loop so the fixed frame is not overwritten.
		body.Stop(ANI_STAND);
		body.SetFrameNum((int)f);
	}
	
	public void Init()
	{
		body.Initialize(ATLAS_ID.WUTZI);
		if (g.label!=null && g.label=="Crew_WutziCaptain") {
			SetFrame(WUTZI_FRAME.CAPTAIN);
		} else {
			body.Play(ANI_STAND);
		}
	}

	IEnumerator EatAniLoop()
	{
		while(true) {
			PlayAniEat();
			// The integer Range gives a gap of 10 to 14 s between meals.
			yield return new WaitForSeconds(UnityEngine.Random.Range(10,15));
		}
	}
}
