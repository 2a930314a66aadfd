/*
 * Animates a worldmap flag. On Awake it looks up the level data for mapID, loads that level's
 * atlas, shows its minimap frame and registers a looping animation. On Start it waits a random
 * time before playing the animation, so that several flags don't flip in step.
 */
using System;
using UnityEngine;

/*
 * ---------------------------------------------------------------------------------------------------------------------
 */
public class MapFlag : MonoBehaviour
{
  public MAP_ID mapID = MAP_ID.FLAG_BLACK;

  protected int ANI_ID;
  private Spritemap spritemap;

  /*
   * -------------------------------------------------------------------------------------------------------------------
   */
  private void Awake()
  {
    LevelInfo li = LevelInfo.GetLevelInfo(mapID);
    int frame = li.miniMapFrame;

    spritemap = gameObject.GetComponent<Spritemap>();
    spritemap.Initialize(li.atlasID);
    spritemap.SetFrameNum(frame);

    // Alternates between frame and frame+4 every half second, looping.
    ANI_ID = spritemap.AddAnim(new int[] { frame, frame + 4 }, .5f, true);
  }

  /*
   * -------------------------------------------------------------------------------------------------------------------
   */
  private void Start()
  {
    // Random.Range on ints excludes the maximum, so the delay is 100 to 998 ms.
    GameManager.DelayCallback(UnityEngine.Random.Range(100, 999) / 1000f, () => spritemap.Play(ANI_ID, true));
  }

  /*
   * -------------------------------------------------------------------------------------------------------------------
   */
  private void Update()
  {
  }
}
