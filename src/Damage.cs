/*
 * Shows damage by picking a damage-atlas frame in proportion to hit points.
 */
using UnityEngine;

public class Damage:MonoBehaviour
{
	public static int MAX=8;
	
	public int total;
	
	Spritemap spritemap;

	public void Set(int hp)
	{
		// This is integer division: with MAX 8 and total 4 the step is 2, so hp 3 gives frame 6.
		int step=(int)Mathf.Round(MAX/total/1);
		int frame=hp*step;
		spritemap.SetFrameNum(frame);
	}

	void Awake()
	{
		spritemap=GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.DAMAGE);
	}

	void Start()
	{
		
	}
}
