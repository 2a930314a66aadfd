/*
 * Spawns smoke puffs at a random spot near a target, then makes them rise, grow and fade on each
 * fixed step until destroyed. The Create variants set the target and size, and optionally the
 * offset, spread, decay and rise divisor, before Start reads them.
 */
using UnityEngine;

public class Smoke : MonoBehaviour 
{
	public bool loop = false;
	GameObject target = null;
	Spritemap spritemap;
	float decay = 0.006f;
	float a = 0.5f;
	float g = 0.005f;
	float up = 800;
	float size = 1;
	Vector3 offset = new Vector3(0, 0, -2.0f);	
	Vector3 range = new Vector3(0.2f, 0.2f, 1f);
	
	public static void Create(GameObject target, int cnt, float size = 1)
	{	
		for (int i = 0; i < cnt; i++)
		{
			GameObject gobj = (GameObject)Instantiate(Resources.Load("Smoke"));
			gobj.GetComponent<Smoke>().target = target;
			gobj.GetComponent<Smoke>().size = size;
		}
	}
	
	public static void Create(GameObject target, int cnt, float size, Vector3 offset, Vector3 range, float decay, float up=800)
	{	
		for (int i = 0; i < cnt; i++)
		{
			GameObject gobj = (GameObject)Instantiate(Resources.Load("Smoke"));
			gobj.transform.parent = target.transform;
			gobj.GetComponent<Smoke>().target = target;
			gobj.GetComponent<Smoke>().size = size;
			gobj.GetComponent<Smoke>().offset = offset;
			gobj.GetComponent<Smoke>().range = range;
			gobj.GetComponent<Smoke>().decay = decay;
			gobj.GetComponent<Smoke>().up = up;
		}
	}
	
	public static void CreateLoop(GameObject target, int cnt, float size = 1)
	{	
		for (int i = 0; i < cnt; i++)
		{
			GameObject gobj = (GameObject)Instantiate(Resources.Load("Smoke"));
			gobj.GetComponent<Smoke>().target = target;
			gobj.GetComponent<Smoke>().loop = true;
			gobj.GetComponent<Smoke>().size = size;
			gobj.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		}
	}
	
	void Awake()
	{
		spritemap = GetComponent<Spritemap>();
	}
	
	void Start()
	{
		spritemap.Initialize(ATLAS_ID.SMOKE);
		spritemap.SetFrameNum(1);
		
		Vector3 pos = target.transform.position+offset;
		pos.x += Random.Range(-range.x, range.x);
		pos.y += Random.Range(-range.y, range.y);
		// Outside the world map init state, z is replaced by the smoke layer depth; inside it, the
		// target's z plus the offset is kept.
		if(GameManager.I.state != GAME_STATE.WORLDMAP_INIT)
		{
			pos.z = BlockField.GetLayer(LAYER.SMOKE);
		}
		transform.position = pos;
		
		// Random.value runs from 0 to 1, so the factor runs from 0.7 to 1 after capping. For
		// example, 0.5 gives 1 and 0.2 gives 0.9.
		float scale = Mathf.Min((Random.value+0.7f),1.0f)*size;
		transform.localScale = new Vector3(scale, scale, 1);
		
		Block.Colorize(gameObject, new Color(1, 1, 1, 1));
		// The integer Random.Range excludes its upper bound, so g is 1 to 4 divided by up. With
		// the default 800, a puff rises 0.00125 to 0.005 per step.
		g = Random.Range(1, 5)/up;
	}
	
	void FixedUpdate()
	{
		// With the default decay of 0.006 and a starting alpha of 0.5, a puff lasts about 84 fixed
		// steps.
		a -= decay;
		
		Vector3 pos = transform.position;
		pos.y += g;
		transform.position = pos;
		
		Vector3 scale = transform.localScale;
		scale.x += 0.005f*size;
		scale.y += 0.005f*size;	
		transform.localScale = scale;
		
		Block.Colorize(gameObject, new Color(1, 1, 1, a));
		
		if(a <= 0)
		{
			// A looping puff spawns a new looping puff at its target when it fades, so the count
			// stays the same.
			if (loop)
			{
				Smoke.CreateLoop(target, 1, size);
			}
			Destroy(gameObject);
		}
	}
}
