/*
 * Shows one muzzle-flash frame and fades it by 0.098 alpha per fixed step, destroying it after 11
 * steps.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour 
{			
	Spritemap spritemap;
	float a = 1;
	
	void Awake()
	{
		spritemap = GetComponent<Spritemap>();
	}
	
	void Start()
	{
		spritemap.Initialize(ATLAS_ID.MUZZLE_FLASH);
		spritemap.SetFrameNum(1);
	}
	
	void FixedUpdate()
	{
		a -= 0.098f;
		Block.Colorize(gameObject, new Color(1, 1, 1, a));
		
		if(a <= 0)
		{
			Destroy(gameObject);
		}
	}
}
