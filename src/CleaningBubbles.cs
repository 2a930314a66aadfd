/*
 * Spawns a bubble effect on a grid cell under the block field. Start plays a twenty-frame
 * non-looping animation there, and the spritemap callback destroys the object 0.1 seconds after it
 * fires.
 */
using UnityEngine;

public class CleaningBubbles : MonoBehaviour 
{
	public int gx;
	public int gy;
	Block b;
	Spritemap spritemap;
	int ANI_ID;

	public static void Create(int gx, int gy)
	{
		GameObject cb = (GameObject) GameObject.Instantiate(Resources.Load("CleaningBubbles"));
		cb.transform.parent = BlockField.I.gameObject.transform;
		// These are set right after Instantiate returns, before Start runs, so Start places the
		// block at this cell.
		cb.GetComponent<CleaningBubbles>().gx = gx;
		cb.GetComponent<CleaningBubbles>().gy = gy;
	}

	void Awake()
	{
		b = GetComponent<Block>();
		spritemap = GetComponent<Spritemap>();
	}

	void Start () 
	{
		spritemap.Initialize(ATLAS_ID.CLEANBOT); 
		spritemap.callback = delegate() {
			Destroy(gameObject, 0.1f);
		};
		ANI_ID = spritemap.AddAnim(new int[] {17,18,19,20,21,17,18,19,20,21,17,18,19,20,21,17,18,19,20,21}, 0.3f, false); 
		spritemap.Play(ANI_ID, true);
		b.SetPos(gx, gy);
	}
}
