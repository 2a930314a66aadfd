/*
 * Shows a crosshair sprite that plays one of two two-frame animations, block or gun. Awake
 * publishes the instance in the static field so other code can call it, and Hide stops both
 * animations and turns the renderer off.
 */
using UnityEngine;

public class Aim : MonoBehaviour 
{
	public static Aim I;
	Spritemap spritemap;
	int ANI_BLOCK;
	int ANI_GUN;
	
	public void PlayBlock()
	{
		renderer.enabled = true;
		spritemap.Stop(ANI_BLOCK);
		spritemap.Play(ANI_BLOCK, true);
	}
	
	public void PlayGun(bool isEnemy = true)
	{
		renderer.enabled = true;
		spritemap.Stop(ANI_GUN);
		spritemap.Play(ANI_GUN, true);
	}
	
	public void Hide()
	{
		spritemap.Stop(ANI_BLOCK);
		spritemap.Stop(ANI_GUN);
		renderer.enabled = false;
	}

	void Awake()
	{
		I = this;
		spritemap = GetComponent<Spritemap>();
	}

	void Start () 
	{
		spritemap.Initialize(ATLAS_ID.CROSSHAIR);
		ANI_BLOCK = spritemap.AddAnim(new int[]{6,5}, 0.3f, true);
		ANI_GUN = spritemap.AddAnim(new int[]{4,3}, 0.3f, true);
		spritemap.SetFrameNum(7);
	}
}
