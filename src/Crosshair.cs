/*
 * Plays crosshair frames 1 and 2 in turn at 0.2 per frame, using the spritemap fetched in Awake.
 */
using UnityEngine;

public class Crosshair:MonoBehaviour
{
	Spritemap spritemap;
	int ANIM_ID;

	void Awake()
	{
		spritemap=GetComponent<Spritemap>();
	}

	void Start()
	{
		spritemap.Initialize(ATLAS_ID.CROSSHAIR);
		ANIM_ID=spritemap.AddAnim(new int[] {1,2},0.2f);
		spritemap.Play(ANIM_ID);
		
	}
}
