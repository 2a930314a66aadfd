/*
 * Spawns four short-lived corner sprites that fly apart where an item was collected. Create places
 * them on a half-unit square: 1 at the position, 2 to its right, 3 below, 4 diagonal. Each piece's
 * number picks its frame and horizontal direction, and FixedUpdate adds a fixed gravity step to
 * the velocity until the piece is destroyed after 0.2 seconds.
 */
using UnityEngine;

public class ItemBoxEdge : MonoBehaviour
{

    public int num;
    private Spritemap spritemap;
    private Vector3 vel;
    private Vector3 pos;
    static Vector3 g = new Vector3(0, -0.04f, 0);

    public static void Create(Vector3 pos)
    {
        for (int i = 1; i <= 4; i++)
        {
            GameObject gameObject = (GameObject)Instantiate(Resources.Load("ItemBoxEdge"));
            Vector3 p = pos;
            if (i == 2 || i == 4) p.x += 0.5f;
            if (i == 3 || i == 4) p.y -= 0.5f;
            gameObject.transform.position = p;
            gameObject.GetComponent<ItemBoxEdge>().num = i;
        }
    }

    void Awake()
    {
        spritemap = GetComponent<Spritemap>();
        spritemap.Initialize(ATLAS_ID.ITEMBOXEDGE);
    }

    void Start()
    {
        int dr = 1;
        // Left-hand pieces 1 and 3 drift left. Speeds per physics step are up to 1/3 upward and
        // 1/18 sideways.
        if (num == 1 || num == 3) dr = -1;
        float fy = Random.value / 3f;
        float fx = Random.value / 18f;
        vel = new Vector3(fx * dr, fy, 0);


        pos = this.transform.position;
        spritemap.SetFrameNum(num);

        Destroy(this.gameObject, 0.2f);
    }

    void FixedUpdate()
    {
        vel += g;
        pos += vel;
        this.transform.position = pos;
    }
}
