/*
 * Loops a two-frame animation from the item atlas once the object starts.
 */
using UnityEngine;

public class Incompatible : MonoBehaviour 
{
	Spritemap spritemap;

	void Awake()
	{
		spritemap = GetComponent<Spritemap>();
	}
	
	void Start()
	{
		spritemap.Initialize(ATLAS_ID.ITEMS);
		int ANI = spritemap.AddAnim(new int[] {63, 64}, 0.3f, true);
		spritemap.Play(ANI, true);
	}
}
