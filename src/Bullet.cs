using UnityEngine;
using System.Collections.Generic;

/*
 * Directional Bullet Class for Blocks And Guns
 */
public class Bullet : MonoBehaviour {

    public int power = 1;
    public static List<Bullet> bullets;
    public Gun owner;
    private Spritemap spritemap;
    private ParticleSystem ps;
    /// <summary>
    /// Gravity of 55 units per second squared, downward.
    /// </summary>
    public static Vector3 G = new Vector3(0f, -55f, 0f);


    public Vector3 vel = new Vector3(0, 0, 0);
    public Vector3 pos = new Vector3(10, 10, -0.001f);
    private Vector3 pivot = new Vector3(-0.25f, 0.25f, 0);
    private bool active = true;
    
    /// <summary>
    /// Checks the four grid cells around pos, with x shifted one column left. Priority per cell is
    /// a gun other than the owner, then an item, then a block. A hit needs the cell that pos lies
    /// in (the last one checked) to hold something; it then returns the nearest block within 1.8
    /// of its cell centre, else null.
    /// </summary>
    public static Block CheckCollisionFromPos(Vector3 pos, Gun owner) {
        Block hitBlock = null;
        if ( BlockField.IsInViewPos(pos) ) {
            int [,] points = new int[,] { 
                { Mathf.FloorToInt(pos.x) - 1, Mathf.FloorToInt(pos.y) },
                { Mathf.CeilToInt(pos.x) - 1, Mathf.FloorToInt(pos.y) }, 
                { Mathf.FloorToInt(pos.x) - 1, Mathf.CeilToInt(pos.y) }, 
                { Mathf.CeilToInt(pos.x) - 1, Mathf.CeilToInt(pos.y) } 
            };
                    
            Block cell_block = null;
            Block target = null;
            Gun g;
            Vector3 cell_centre;
            float dist = 0;
            float nearest_dist = 10;
            
            // go through neightbours
            for(  int i = 4, j = 0; j < i; j ++) {
                // Cells above the grid height are skipped.
                if ( BlockField.IsInViewXY(points [j, 0], points [j, 1]) && points [j, 1] <= BlockField.GetGridHeight() ) {

                    cell_block = null;
                    g = GunUtils.I.PickGunAt(points [j, 0], points [j, 1]);
                    // The owner's own gun is excluded so a bullet cannot hit the gun that fired
                    // it.
                    if ( g != null && g != owner ) { // check for remote control gun
                        cell_block = g.gameObject.GetComponent<Block>();
                    } else if ( Item.PickItemAt(points [j, 0], points [j, 1]) != null ) {
                        cell_block = Item.PickItemAt(points [j, 0], points [j, 1]).GetComponent<Block>();
                    } else if ( BlockField.GetCell(points [j, 0], points [j, 1]).type != BLOCK_TYPE.EMPTY ) {
                        cell_block = BlockField.GetCell(points [j, 0], points [j, 1]).block.GetComponent<Block>();
                    }

                    if ( cell_block != null ) {
                        // Distance is measured to the cell centre at (x + 0.5, y - 0.5).
                        cell_centre = new Vector3(points [j, 0] + 0.5f, points [j, 1] - 0.5f, 0);
                        dist = Vector3.Distance(cell_centre, pos);
                        
                        if ( dist < nearest_dist ) {
                            nearest_dist = dist;
                            target = cell_block;
                        }
                    }
                }
            }
        
            if ( cell_block != null && nearest_dist < 1.8 ) {
                hitBlock = target;
            }
        }
        
        return hitBlock;
    }

    private void Awake() {
        spritemap = GetComponent<Spritemap>();
        ps = GetComponentInChildren<ParticleSystem>();
    }

    void Start () {
        // Spawns two velocity steps ahead of pos.
        transform.position = pos + vel * 2; 
        spritemap.Initialize(ATLAS_ID.BULLETS);
        spritemap.SetFrameNum(1);
    } 

    /// <summary>
    /// Hidden but kept alive until its particles fade; Update then destroys it.
    /// </summary>
    private void Deactivate () {
        active = false;
        renderer.enabled = false;
        ps.Stop();
        bullets.Remove(this);
    }

    private void Remove () {
        Destroy(this.gameObject);
    }
    
    /**
     * Collision detection with blocks, items and other guns;
     * hits the nearest one and deactivates the bullet when its power is used up
     */
    private void CheckCollision () {
        if ( BlockField.IsInViewPos(pos) && active ) {
            Block frontBlock = CheckCollisionFromPos(pos, owner);

            // check if all two corner have blocks and select the nearest one for the damage
          
            if ( frontBlock != null ) {
                // A rejected hit uses up all remaining power, so the bullet stops.
                if ( !frontBlock.Hit(power, owner, false, false) ) {
                    power = 0;
                }
                
                // deactivate
                if ( power <= 0 ) {
                    Deactivate ();
                }
            }
        }
        else {
            Deactivate();
        }
    }
    
    void Update() {
        if ( active ) {
            // Advances by fixedDeltaTime on every Update call, so each rendered frame is one equal
            // step.
            vel += G * Time.fixedDeltaTime;
            pos += vel * Time.fixedDeltaTime;
            transform.position = pos + pivot;
            
            CheckCollision();
        } else if ( ps.particleCount == 0 ) {
            Remove();
        }
    }
}
