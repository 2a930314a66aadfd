/*
 * Animates a small bird sprite that either perches on the block field or flies as part of a swarm.
 * Create puts a perched bird on a grid cell, while CreateSwarm and CreateWorldmapSwarm spawn
 * flying birds. Start reads the flags these set: a flying bird gets a looping flight animation and
 * a movement coroutine, and a perched bird joins GunUtils.I.animals and starts an idle cycle. For
 * perched birds, the spritemap callback picks the next clip from mode. Scare, ScareLittle and
 * ShooAway react by distance, and the nearest range sends the bird off through an iTween move that
 * ends in Remove.
 */
using System.Collections;
using UnityEngine;

public class Bird : MonoBehaviour
{
    /// <summary>
    /// Flight is tracked by isFlyMode rather than by mode; the methods here only ever assign SIT,
    /// WATCH, PICK, SCARE and LIFTOFF.
    /// </summary>
    public enum MODE
    {
        SIT = 1,
        WATCH = 2,
        PICK = 3,
        SCARE = 5,
        LIFTOFF = 7,
        FLY = 1
    }
    
    public Bird.MODE mode = Bird.MODE.SIT;
    /// <summary>
    /// Horizontal facing: the value 1 selects the shifted atlas in GetAtlas, and the value
    /// multiplies the sideways part of the lift-off move. Create defaults it to -1.
    /// </summary>
    public int dir;
    public int xOffset;
    /// <summary>
    /// Vertical nudge applied in Start in steps of 0.0625: yOffset 0 lowers the bird by 0.0625, and
    /// yOffset 1 leaves it where it is.
    /// </summary>
    public int yOffset;
    public bool isFlyMode;
    public bool isWorldmap;
    public Vector3 velocity;
    /// <summary>
    /// Signed value that FlyWorldmap recomputes on each step from the camera distance.
    /// </summary>
    public float distance;
    private Vector3 lastPos;
    private Vector3 startPos;
    private Spritemap spritemap;
    private int ANI_WATCH;
    private int ANI_SIT;
    private int ANI_PICK;
    private int ANI_SCARE;
    private int ANI_LIFTOFF;
    private int ANI_FLY;
    private float speed = 0.05f;
    /// <summary>
    /// Frame offset: the sit and watch clips mix frame n with frame n + w, which gives 1 with 9 and
    /// 2 with 10.
    /// </summary>
    private int w = 8;

    /// <summary>
    /// Places a perched bird (isFlyMode stays false) at gx, gy times BLOCK_SIZE, on the foreground
    /// layer under BlockField. The fields set here are read later, when Start runs.
    /// </summary>
    public static void Create(int gx, int gy, int dir = -1, int xOffset = 0, int yOffset = 0)
    {
        GameObject bird = (GameObject)GameObject.Instantiate(Resources.Load(GunUtils.I.PATH + "Bird"));
        bird.transform.parent = BlockField.I.gameObject.transform;
        bird.transform.localPosition = new Vector3(gx * BlockField.BLOCK_SIZE, gy * BlockField.BLOCK_SIZE, BlockField.GetLayer(LAYER.FOREGROUND));
        bird.GetComponent<Bird>().dir = dir;
        bird.GetComponent<Bird>().xOffset = xOffset;
        bird.GetComponent<Bird>().yOffset = yOffset;
    }

    /// <summary>
    /// Spawns cnt flying birds at scale 3 around startpos, each moved up to 7 units in any
    /// direction, z included. isFlyMode makes Start choose the Fly coroutine.
    /// </summary>
    public static void CreateSwarm(Vector3 startpos, GameObject parent, int dir = 1, int cnt = 5)
    {
        for (int i = 0; i < cnt; i++)
        {
            GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Chars/Bird"));
            go.transform.parent = parent.transform;
            go.transform.localScale = new Vector3(3, 3, 1);
            go.transform.localPosition = startpos + Random.insideUnitSphere * 7;
            go.GetComponent<Bird>().dir = dir;
            go.GetComponent<Bird>().isFlyMode = true;
        }
    }

    /// <summary>
    /// Same as CreateSwarm at one hundredth of the scale and spread. isWorldmap makes Start use
    /// FlyWorldmap and the slower speed.
    /// </summary>
    public static void CreateWorldmapSwarm(Vector3 startpos, GameObject parent, int dir = 1, int cnt = 5)
    {
        for (int i = 0; i < cnt; i++)
        {
            GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Chars/Bird"));
            go.transform.parent = parent.transform;
            go.transform.localScale = new Vector3(0.03f, 0.03f, 1);
            go.transform.localPosition = startpos + Random.insideUnitSphere * 0.07f;
            go.GetComponent<Bird>().dir = dir;
            go.GetComponent<Bird>().isFlyMode = true;
            go.GetComponent<Bird>().isWorldmap = true;
        }
    }

    /// <summary>
    /// Uses three ranges from source to the bird's world x, y: within 4, ShooAway starts a
    /// lift-off; within 10, a scare clip of 4 to 9 frames plays; beyond that, nothing happens. A
    /// bird already lifting off ignores the call.
    /// </summary>
    public void Scare(Vector2 source)
    {
        if (this.mode == Bird.MODE.LIFTOFF)
        {
            return;
        }
        if (this.ShooAway(source))
        {
            return;
        }
        Vector3 v = base.transform.position;
        if (Vector2.Distance(source, new Vector2(v.x, v.y)) <= 10f)
        {
            this.StartScareAni(4);
        }
    }

    /// <summary>
    /// Reacts only within 1 unit and never lifts off. The minimum of 14 makes the scare clip 14 to
    /// 19 frames long.
    /// </summary>
    public void ScareLittle(Vector2 source)
    {
        if (this.mode == Bird.MODE.LIFTOFF)
        {
            return;
        }
        Vector3 v = base.transform.position;
        if (Vector2.Distance(source, new Vector2(v.x, v.y)) <= 1f)
        {
            this.StartScareAni(14);
        }
    }

    public void StartScareAni(int min = 4)
    {
        // Setting SCARE first means the spritemap callback sends the bird back to PlayAniSit once
        // this clip ends.
        this.mode = Bird.MODE.SCARE;
        // Random.Range with ints excludes its upper bound, so max runs from min to min + 5.
        int max = Random.Range(min, min + 6);
        int cur = 5;

        int[] frames = new int[max];
        // Fills pairs of 5, 6 and then forces the last slot to 6. For max 7 this gives
        // 5,6,5,6,5,6,6; with an even max the last 6 is simply written again.
        for (int i = 0; i < max - 1; i += 2)
        {
            frames[i] = cur;
            frames[i + 1] = cur + 1;
        }
        frames[max - 1] = cur + 1;

        this.ANI_SCARE = this.spritemap.AddAnim(frames, 0.1f, false);
        this.spritemap.Stop();
        this.spritemap.Play(this.ANI_SCARE, true);
    }

    /// <summary>
    /// Returns true when it started a lift-off, so Scare skips its own scare clip.
    /// </summary>
    public bool ShooAway(Vector2 source)
    {
        Vector3 v = base.transform.position;
        if (this.mode != Bird.MODE.LIFTOFF && Vector2.Distance(source, new Vector2(v.x, v.y)) <= 4f)
        {
            this.StartLiftOffAni();
            return true;
        }
        return false;
    }

    /// <summary>
    /// LIFTOFF has no case in the spritemap callback, so the looping frames 7 and 8 keep running
    /// until Remove.
    /// </summary>
    public void StartLiftOffAni()
    {
        this.mode = Bird.MODE.LIFTOFF;
        this.spritemap.Stop();
        this.spritemap.Play(this.ANI_LIFTOFF, true);
        SoundManager.I.PlaySound(SOUND_ID.BirdFlyAway, SOUND_ID.BirdFlyAway_vol, false);
        // Moves 9 to 13 units sideways in the facing direction and 25 units up, over 3 to 4
        // seconds. iTween then calls Remove on this object.
        iTween.MoveBy(base.gameObject, iTween.Hash(new object[]
        { "amount", new Vector3(this.dir * Random.Range(9, 14), 25f, 0f),
            "time", Random.value + 3f,
            "easetype", "linear",
            "oncomplete", "Remove",
            "oncompletetarget", base.gameObject
        }));
    }

    /// <summary>
    /// Takes the bird out of the shared animals list that Start filled for perched birds, then
    /// destroys the object one second later.
    /// </summary>
    public void Remove()
    {
        GunUtils.I.animals.Remove(base.gameObject);
        GameObject.Destroy(base.gameObject, 1f);
    }

    public void PlayAniSit()
    {
        this.mode = Bird.MODE.SIT;
        // Sit clip of 10 to 19 frames, mostly frame 1.
        int max = Random.Range(10, 20);
        int cur = 1;

        int[] frames = new int[max];
        for (int i = 0; i < max; i++)
        {
            // In each slot there is a 20% chance of writing the pair 1, 1 + w and skipping past
            // the second slot. The index guard lets a pair end on the last slot but never run past
            // it.
            if (i < max - 1 && Random.value > 0.8f)
            {
                frames[i] = cur;
                frames[i + 1] = cur + this.w;
                i++;
            }
            else
            {
                frames[i] = cur;
            }
        }

        this.ANI_SIT = this.spritemap.AddAnim(frames, 0.15f, false);
        this.spritemap.Stop();
        this.spritemap.Play(this.ANI_SIT, true);
    }

    public void PlayAniPick()
    {
        this.mode = Bird.MODE.PICK;
        // Pick clip of 6 to 13 frames alternating 3 and 4, always ending on 4 whatever the length.
        int max = Random.Range(6, 14);
        int cur = 3;

        int[] frames = new int[max];
        for (int i = 0; i < max - 1; i += 2)
        {
            frames[i] = cur;
            frames[i + 1] = cur + 1;
        }
        frames[max - 1] = cur + 1;

        this.ANI_PICK = this.spritemap.AddAnim(frames, 0.1f, false);
        this.spritemap.Stop();
        this.spritemap.Play(this.ANI_PICK, true);
    }

    /// <summary>
    /// For dir 1 the atlas's startX moves by 128 before use. Any other dir, including Create's
    /// default -1, keeps it unchanged.
    /// </summary>
    public Atlas GetAtlas(ATLAS_ID atlasID)
    {
        Atlas atlas = Atlas.GetAtlas(atlasID);
        if (this.dir == 1)
        {
            atlas.startX += 128;
        }
        return atlas;
    }

    /// <summary>
    /// Fetched in Awake so that Start, Scare and the Play methods can all use spritemap.
    /// </summary>
    private void Awake()
    {
        this.spritemap = base.GetComponent<Spritemap>();
    }

    private void Start()
    {
        this.lastPos = base.transform.position;
        
        if (this.isFlyMode)
        {
            this.spritemap.Initialize(this.GetAtlas(ATLAS_ID.BIRD_FLY));
            base.gameObject.layer = 12; 
            
            int max = 50;
            int cur = 1;
            // Only slots up to flaps (25 to 29) can start a flap triple 1, 3, 2, each with a 50%
            // chance and only where three slots remain. Every other slot holds frame 2, so the
            // 50-frame loop flaps first and then glides.
            int flaps = Random.Range(25, 30);

            int[] frames = new int[max];
            for (int i = 0; i < max; i++)
            {
                if (i > flaps)
                {
                    frames[i] = cur + 1;
                }
                else if (Random.value > 0.5f && i < max - 2)
                {
                    frames[i] = cur;
                    frames[i + 1] = cur + 2;
                    frames[i + 2] = cur + 1;
                    i += 2;
                }
                else
                {
                    frames[i] = cur + 1;
                }
            }

            this.ANI_FLY = this.spritemap.AddAnim(frames, 0.2f, true);
            this.spritemap.Play(this.ANI_FLY, true);

            // The coroutines are started by name, so renaming Fly or FlyWorldmap means changing
            // these strings too.
            if (this.isWorldmap)
            {
                this.speed = 0.005f;
                base.StartCoroutine("FlyWorldmap");
            }
            else
            {
                base.StartCoroutine("Fly");
            }
        }
        else
        {
            Vector3 pos = base.transform.localPosition;
            pos.y += this.yOffset * 0.0625f - 0.0625f;
            base.transform.localPosition = pos;
            
            this.spritemap.Initialize(this.GetAtlas(ATLAS_ID.BIRD));
            this.spritemap.keepCallback = true;
            // Chooses the next idle clip from mode. After WATCH, SCARE or PICK the bird sits
            // again. After SIT it watches with a 30% chance, picks with 35% (half of the remaining
            // 70%), and otherwise sits.
            this.spritemap.callback = delegate
            {
                switch (this.mode)
                {
                    case Bird.MODE.WATCH:
                        this.PlayAniSit();
                        break;
                    case Bird.MODE.SIT:
                        if (Random.value > 0.7f)
                        {
                            this.mode = Bird.MODE.WATCH;
                            this.spritemap.Play(this.ANI_WATCH, true);
                        }
                        else if (Random.value > 0.5f)
                        {
                            this.PlayAniPick();
                        }
                        else
                        {
                            this.PlayAniSit();
                        }
                        break;
                    case Bird.MODE.SCARE:
                        this.PlayAniSit();
                        break;
                    case Bird.MODE.PICK:
                        this.PlayAniSit();
                        break;
                }
            };

            int frame = 2;

            // Watch clip: frame 2 held, with frame 2 + w in two nearby slots, at 0.15 s per frame.
            this.ANI_WATCH = this.spritemap.AddAnim(new int[]
            {
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame + this.w,
                frame,
                frame + this.w,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame,
                frame
            }, 0.15f, false);


            frame = 7;

            // Lift-off loop of frames 7 and 8 at 0.08 s per frame, played by StartLiftOffAni.
            this.ANI_LIFTOFF = this.spritemap.AddAnim(new int[]
            {
                frame,
                frame + 1,
                frame,
                frame + 1
            }, 0.08f, true);


            // Starts the idle cycle. Only perched birds join GunUtils.I.animals, and Remove takes
            // them out again.
            this.PlayAniSit();

            GunUtils.I.animals.Add(base.gameObject);
        }
        
        // startPos is taken after the yOffset shift, and Fly resets the bird to it.
        this.startPos = base.transform.position;
    }

    private IEnumerator Fly()
    {
        while (true)
        {
            // Translate moves along the bird's local right axis by speed once per resumption. The
            // pace therefore depends on how often the coroutine resumes, not on elapsed time.
            base.transform.Translate(Vector3.right * this.speed);
            // Once the bird's world x passes startPos by 500 units it jumps back to startPos, so
            // the swarm loops without end.
            if (base.transform.position.x > 500f + this.startPos.x)
            {
                base.transform.position = this.startPos;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    private IEnumerator FlyWorldmap()
    {
        while (true)
        {
            // Positive when the bird is nearer the camera than camDist - 1.5, negative when it is
            // farther.
            this.distance = -1f * Vector3.Distance(base.transform.position, Camera.main.transform.position) + Worldmap.I.camDist - 1.5f;
            Vector3 scale = base.transform.localScale;
            // Scale x follows that value, capped at ±0.03: a distance of 0.5 gives 0.015, and a
            // negative distance mirrors the sprite. y and z keep their values.
            scale.x = Mathf.Clamp(this.distance * 0.03f, -0.03f, 0.03f);
            base.transform.localScale = scale;
            // Orbits the world origin about the up axis by 0.1 degrees per step, then turns the
            // sprite to face the way the camera faces.
            base.transform.RotateAround(Vector3.zero, Vector3.up, -0.1f);
            base.transform.LookAt(base.transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
            yield return new WaitForSeconds(0.01f);
        }
    }
}
