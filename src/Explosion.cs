/*
 * Spawns explosion sprites on grid cells or at objects, optionally hitting the block in that cell,
 * then fades each one out. Each explosion stays in the block field's wait list until its alpha
 * falls below 0.5.
 */
using UnityEngine;

public class Explosion : MonoBehaviour 
{
	/// <summary>
	/// Hit power for each cell, centred on the target cell; cells holding zero are skipped.
	/// </summary>
	static public int[,] TNT_SHAPE = new int[,] 
		{{0, 0, 1, 0, 0},
		{0, 1, 2, 1, 0}, 
		{1, 2, 3, 2, 1}, 
		{0, 1, 2, 1, 0},  
		{0, 0, 1, 0, 0}};
		
	Spritemap spritemap;
	float a = 1;

	public static void Create(GameObject target)
	{
		GameObject gobj = (GameObject)Instantiate(Resources.Load("Explosion"));

		Vector3 pos = target.transform.position;
		pos.z -= 2.5f;
		gobj.transform.position = pos;
	}
	public static void Create(int gx, int gy)
	{
		GameObject gobj = (GameObject)Instantiate(Resources.Load("Explosion"));
		gobj.transform.position = new Vector3(gx*BlockField.BLOCK_SIZE, gy*BlockField.BLOCK_SIZE, 0);
	}
	
	public static void CreateAndHit(int gx, int gy, int power, Gun owner)
	{
		GameObject gobj = (GameObject)Instantiate(Resources.Load("Explosion"));
		gobj.transform.position = new Vector3(gx*BlockField.BLOCK_SIZE, gy*BlockField.BLOCK_SIZE, 0);
		Block b = BlockField.GetObjectAt(gx, gy);
		if (b != null)
		{
			b.Hit(power, owner, true, false);
		}
	}
	
	public static void CreateShapeExplosionAndHit(int gx, int gy, int[,] shape)
	{
		// Integer division gives the centre index. A 5x5 shape gives 2, so shape[2,2] lands on
		// (gx, gy) and shape[0,2] lands on (gx-2, gy).
		Vector2 rad = new Vector2(Mathf.RoundToInt(shape.GetLength(0)/2), Mathf.RoundToInt(shape.GetLength(1)/2));
		for (int i = 0; i < shape.GetLength(0); i++)
		{
			for (int j = 0; j < shape.GetLength(1); j++)
			{
				if (shape[i, j] > 0)
				{
					CreateAndHit(gx+i-(int)rad.x, gy+j-(int)rad.y, shape[i, j], null);
				}
			}
		}
	}

    public static void CreateCircle(int gx, int gy, int radius)
    {
        // Midpoint circle: each pass mirrors one octant point into all eight octants, and d
        // decides when y steps inward. Radius 1 gives d = 0 and a single pass at x=0, y=1, which
        // spawns each of the four neighbour cells twice.
        int d = (5 - radius * 4) / 4;
        int x = 0;
        int y = radius;

        do
        {
            Create(gx + x, gy + y);
            Create(gx + x, gy - y);
            Create(gx - x, gy + y);
            Create(gx - x, gy - y);
            Create(gx + y, gy + x);
            Create(gx + y, gy - x);
            Create(gx - y, gy + x);
            Create(gx - y, gy - x);
            if (d < 0)
            {
                d += 2 * x + 1;
            }
            else
            {
                d += 2 * (x - y) + 1;
                y--;
            }
            x++;
        }
        while (x <= y);
    }
	
	
	void Awake()
	{
		spritemap = GetComponent<Spritemap>();
	}
	
	void Start()
	{
		spritemap.Initialize(ATLAS_ID.EXPLOSION);
		spritemap.SetFrameNum(1);
		int ANI = spritemap.AddAnim(new int[]{1, 2, 3, 4, 5, 6, 7}, 0.15f, false);
		spritemap.Play(ANI, true);
		BlockField.I.objectsToWait.Add(gameObject);
	}
	
	void FixedUpdate()
	{
		// At 0.03 per fixed step the sprite leaves the wait list after about 17 steps and is
		// destroyed after about 34.
		a -= 0.03f;
		Block.Colorize(gameObject, new Color(1, 1, 1, a));
		
		if (a < 0.5f && BlockField.I.objectsToWait.Contains(gameObject))
		{
			BlockField.I.objectsToWait.Remove(gameObject);
		}
		if(a <= 0)
		{
			Destroy(gameObject);
		}
	}
}
