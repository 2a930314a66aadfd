/*
 * Sets up each worldmap object from its level data. Start calls Init, which names the object after
 * its level so Worldmap.getCurrentSprite can find it, and shows the level's minimap frame. Sun and
 * moon blink every few seconds, clouds drift back and forth, and other level sprites are hidden
 * except for a few listed maps. Update turns each sprite to face the camera.
 */
using UnityEngine;
using System.Collections;

public class WorldmapSprite : MonoBehaviour
{
  public Spritemap spritemap;
  public MAP_ID mapID = MAP_ID.GRASSLAND;

  protected int ANI_ID;
  public Quaternion rot;


  /*
   * -------------------------------------------------------------------------------------------------------------------
   */
  public void Init()
    {
      LevelInfo li = LevelInfo.GetLevelInfo(mapID);
      this.name = li.name;
      int frame = li.miniMapFrame;

      spritemap = gameObject.GetComponent<Spritemap>();
      spritemap.Initialize(li.atlasID);
      spritemap.SetFrameNum(frame);

      // atm only relevant for sun and moon
      if (mapID == MAP_ID.SUN || mapID == MAP_ID.MOON)
        {
          // Five steps alternate frame and frame+1 at 0.1 s without looping, so one blink lasts
          // half a second.
          ANI_ID = spritemap.AddAnim(new int[] { frame, frame + 1, frame, frame + 1, frame }, .1f, false);

          StartCoroutine(Blink());
        }
      else if (mapID == MAP_ID.CLOUD_1 || mapID == MAP_ID.CLOUD_2 || mapID == MAP_ID.CLOUD_3
        || mapID == MAP_ID.CLOUD_4 || mapID == MAP_ID.CLOUD_5)
        {
          // Speed per step ranges from 0.0002 to just under 0.002, e.g. 5000 gives 0.001;
          // Random.Range(1, 3) returns 1 or 2, giving a random direction.
          float crossSpeed = UnityEngine.Random.Range(1000, 9999) / 5000000f;

          if (UnityEngine.Random.Range(1, 3) == 1)
            crossSpeed *= -1;

          StartCoroutine(MoveCloud(crossSpeed));
        }
      else
        {
          // Level sprites are hidden by default; GRASSLAND is always shown, STONE_VILLAGE and
          // SPACE_SHIP only outside demo mode.
          renderer.enabled = false;

          // for testing
          if (mapID == MAP_ID.GRASSLAND || (!GameManager.I.Demo && (mapID == MAP_ID.STONE_VILLAGE || mapID == MAP_ID.SPACE_SHIP)))
            {
              renderer.enabled = true;
            }
        }
    }

  public IEnumerator MoveCloud(float speed)
    {
      float delta = 0f;

      while (true)
        {
          Vector3 pos = transform.position;
          pos.x += speed;
          delta += speed;

          transform.position = pos;

          // Reverses once the offset from the start passes ±1, so the cloud swings over about two
          // units; at 0.001 per 0.05 s step, one unit takes 50 s.
          if (delta > 1f || delta < -1f)
            speed *= -1;

          yield return new WaitForSeconds(.05f);
        }
    }

  /*
   * -------------------------------------------------------------------------------------------------------------------
   */
  private void Awake()
    {
    }

  /*
   * -------------------------------------------------------------------------------------------------------------------
   */
  private void Start()
    {
      Init();
    }
		
  /*
   * -------------------------------------------------------------------------------------------------------------------
   */
  private void Update()
    {
      // -> billboarding
      transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
    }

  public IEnumerator Blink()
    {
      while (true)
        {
          spritemap.Play(ANI_ID);

          // Random.Range on ints excludes the maximum, so the pause between blinks is 3, 4 or 5
          // seconds.
          yield return new WaitForSeconds(UnityEngine.Random.Range(3, 6));
        }
    }
}
