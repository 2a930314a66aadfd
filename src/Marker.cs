/*
 * Places a blinking, bobbing marker sprite on a grid cell, parented to the block field unless a
 * parent is given. Start positions it through Block, then AniDown loops a downward tween while
 * Blink alternates the sprite's alpha.
 */
using UnityEngine;
using System.Collections;

public class Marker : MonoBehaviour 
{
	public int gx;
	public int gy;
	public GameObject spriteGO = null;
	private bool blinkSwitch = false;

    public static GameObject Create(int gx, int gy, GameObject parent = null)
    {
        GameObject m = (GameObject)GameObject.Instantiate(Resources.Load("Marker"));
        if (parent == null)
        {
            m.transform.parent = BlockField.BF.gameObject.transform;
        }
        else
        {
            m.transform.parent = parent.transform;
        }
        m.GetComponent<Marker>().gx = gx;
        m.GetComponent<Marker>().gy = gy;
        return m;
    }
	
	void Awake()
	{
		spriteGO = transform.gameObject.transform.FindChild("MarkerSprite").gameObject;
	}
	
	void Start()
	{
		Spritemap spritemap = spriteGO.GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.TERRAIN);
		spritemap.SetFrameNum((int)FRAME.MARKER);
		GetComponent<Block>().SetPos(gx, gy);
		
		AniDown();
		StartCoroutine("Blink", spriteGO);

	}

	private void AniDown()
	{
		spriteGO.transform.localPosition = new Vector3(0, 0, -0.001f);
		// The oncomplete handler calls AniDown again, which snaps the sprite back to y 0, so the
		// 0.5 second drop to -0.3 repeats.
		iTween.MoveTo(spriteGO, iTween.Hash("position", new Vector3(0, -0.3f, -0.001f), "time", 0.5f, "isLocal", true, "easetype", "easeInQuad", "oncomplete", "AniDown", "oncompletetarget", gameObject));
	}
	
	IEnumerator Blink(GameObject go)
	{
        while(true)
		{
			if (blinkSwitch) {
				Block.Colorize(go, new Color(1, 1, 1, 1));
			}
			else{
				Block.Colorize(go, new Color(1, 1, 1, 0.5f));
			}
            blinkSwitch = !blinkSwitch;
            // Alpha alternates between 0.5 and 1 every 0.1 seconds, starting at 0.5.
            yield return new WaitForSeconds(0.1f);
		}
	}

}
