/*
 * Drives the worldmap scene. This object is rotated so the chosen level's sprite faces the camera,
 * while fog, background gradient, sun size, stars and camera distance blend toward that level's
 * theme. Start sets up theme rendering, birds and wind, then runs scrollToCurrentMap. gotoNextMap
 * and gotoMap change GameManager's current map and scroll again, but only while no scroll is
 * running. The static fog, color and position fields keep the values reached by the last scroll,
 * and the next blend starts from them. With showIntroFly set, the scroll is slowed and ends by
 * loading GameScene.
 */
using UnityEngine;
using System.Collections;

public class Worldmap : MonoBehaviour
{
  /// <summary>
  /// Set in Awake; the static gotoMap starts its coroutine through it, so an instance must exist.
  /// </summary>
  public static Worldmap I;
  /// <summary>
  /// Tracks whether the shown theme is Night or DeepSpace; scrollToCurrentMap compares against it
  /// to decide whether stars and sun crossfade.
  /// </summary>
  public static bool isNight = false;

  public static Color fogColor;
  public static float fogDensity;
  /// <summary>
  /// Theme fog density is divided by 3 and multiplied by this factor, e.g. a density of 1 gives
  /// 0.06.
  /// </summary>
  public static float fogFactor = 0.18f;
  public static Color bgColor1;
  public static Color bgColor2;

  public static GameObject gradientBackground;
  public static GameObject starfield;
  public static GameObject sun;
  public static float starsAlpha = 0.3f;

  /// <summary>
  /// Multiplies the scroll duration; Start sets it to 3 for the intro, and every finished scroll
  /// resets it to 1.
  /// </summary>
  public static float flytimeModifier = 1.0f;

  public static bool showIntroFly = false;

  private float sunScale = 1.0f;
  public bool isScrolling = false;

  /// <summary>
  /// Start point for the distance-based scroll time; Start sets it to the camera position, and each
  /// finished scroll sets it to the reached sprite's position.
  /// </summary>
  private static Vector3 lastPos = new Vector3(0.0f, 0.0f, 0.0f);

  /// <summary>
  /// Added to the sprite's distance from this object to get how far back the camera ends.
  /// </summary>
  private static float CAM_DIST = 5f;
  /// <summary>
  /// Camera distance from the world origin, refreshed in every Update.
  /// </summary>
  public float camDist;

  /// <summary>
  /// Ensures the intro's closing fade starts only once per scroll; it is reset when each scroll
  /// begins.
  /// </summary>
  private bool jumpToLevel = false;

  /* Get the sprite-object of the selected level (there should be only one selected) */

  public static GameObject getCurrentSprite()
    {
      // Finds the sprite by the level name, which WorldmapSprite.Init assigns as the object name;
      // GameObject.Find returns null when no object matches.
      return GameObject.Find (LevelInfo.GetLevelInfo (GameManager.GM.currentMap).name);
    }

  /* Called when the selected level was chosen by the player and STONES should be transported to it */

  public static void DoAction()
    {
      // Acts only from WORLDMAP, and switching to LOADING at once makes repeated calls during the
      // fade do nothing.
      if (GameManager.I.state == GAME_STATE.WORLDMAP) {
          GameManager.I.state = GAME_STATE.LOADING;

   SaveGame.SG.SaveCurrentMap();

          SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetMusicClip(MUSIC_ID.Worldmap), 0, 2f);
          SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), 0, 1f);

          // The camera pushes forward 1 unit over 1.5 s while the screen fades to black; the level
          // is started in the fade's callback.
          iTween.MoveBy(Camera.mainCamera.gameObject, iTween.Hash("z", 1f, "time", 1.5f,
            "easetype", iTween.EaseType.easeInQuad));
          CameraFade.StartAlphaFade(Color.black, false, 1, 1, () =>
            {
              GameManager.StartLevel();
            }); 
        }
    }

  /* Selects the next map in a direction and moves the camera to it */

  public static void gotoNextMap(string dir)
    {
      LevelInfo currentLevel = GameManager.GetCurrentMapInfo();

      // Any other string does nothing, and a MAP_ID.NONE neighbour is ignored by gotoMap.
      switch (dir) {
      case "left":
        gotoMap(currentLevel.nextMap.left);
        break;
      case "right":
        gotoMap(currentLevel.nextMap.right);
        break;
      case "top":
        gotoMap(currentLevel.nextMap.top);
        break;
      case "bottom":
        gotoMap(currentLevel.nextMap.bottom);
        break;
      }
    }

  public static void gotoMap(MAP_ID map)
    {
      // Ignored while a scroll runs or when there is no neighbour, so currentMap never changes
      // mid-scroll.
      if (!I.isScrolling && map != MAP_ID.NONE) {
          GameManager.GM.currentMap = map;
          I.StartCoroutine(I.scrollToCurrentMap(null));
        }
    }

  void Awake()
    {
      I = this;
    }

  void Start()
    {
      // DoAction does nothing until OnIntroFinished switches the state to WORLDMAP.
      GameManager.GM.state = GAME_STATE.WORLDMAP_INIT;

      // The intro begins from the spaceship map with a preset rotation and triples the scroll
      // time.
      if (showIntroFly) {
          flytimeModifier = 3;
          GameManager.GM.currentMap = MAP_ID.SPACE_SHIP;

          this.transform.rotation = new Quaternion(0.2459208f, -0.7206299f, -0.02045747f, 0.6479174f);
        }

      bgColor1 = GameManager.GetCurrentTheme().color1;
      bgColor2 = GameManager.GetCurrentTheme().color2;

      starfield = GameObject.Find("starfield");

      RenderSettings.fogColor = fogColor = GameManager.GetCurrentTheme().fog;
      // Uses the same scaling as scrollToCurrentMap, so the first blend starts from matching
      // values.
      RenderSettings.fogDensity = fogDensity = GameManager.GetCurrentTheme().fogDensity/3f * fogFactor;

      // remove stars when on day level
      if (GameManager.GetCurrentMapInfo().themeID != THEME_ID.Night && GameManager.GetCurrentMapInfo().themeID != THEME_ID.DeepSpace) {
          Starfield.INSTANCE.setAlpha(0f);
        } else {
          // Night themes show stars at starsAlpha and hide the sun; isNight lets later scrolls
          // know this.
          isNight = true;
          Starfield.INSTANCE.setAlpha(starsAlpha);

          Sun.I.SetAlpha(0f);
        }

      // Fades in from black over 2 seconds.
      CameraFade.StartAlphaFade(Color.black, true, 2f);

      // The camera starts at z -20, and the scroll then lerps it to the level's distance.
      Vector3 newCamPosition = Camera.mainCamera.transform.position;
      newCamPosition.z = -20f;
      Camera.mainCamera.transform.position = newCamPosition;
      lastPos = Camera.mainCamera.transform.position;

      // The spaceship map served only for the theme setup above; the scroll flies to GRASSLAND,
      // which is also saved.
      if (showIntroFly) {
          GameManager.GM.currentMap = MAP_ID.GRASSLAND;
           SaveGame.SG.SaveCurrentMap();
        }

      // Without the intro, the state becomes WORLDMAP only once this first scroll has finished.
      StartCoroutine (scrollToCurrentMap (() => {
        if (!showIntroFly) {
          OnIntroFinished ();
        }
      })); // preselect the current map

      BlockLevel.InitTileInfos();

      if (showIntroFly) {
          // During the intro the sun starts tiny and grows toward the level's sun scale as the
          // scroll runs, and the birds start lower.
          sunScale = .01f;
          Bird.CreateWorldmapSwarm(new Vector3(-0.5f, 0.1f, -0f), this.gameObject, 1, 20);
          Bird.CreateWorldmapSwarm(new Vector3(-0.54f, 0.1f, .03f), this.gameObject, 1, 20);
        } else {
          Bird.CreateWorldmapSwarm(new Vector3(-0.5f, 0.25f, -0f), this.gameObject, 1, 20);
          Bird.CreateWorldmapSwarm(new Vector3(-0.54f, .25f, .03f), this.gameObject, 1, 20);
        }

      // Wind starts silent and fades up to its volume over 4 seconds.
      SoundManager.SM.PlaySound(SOUND_ID.Wind, 0f, false);
      SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), SOUND_ID.Wind_vol, 4f);
    }

  public void OnIntroFinished()
    {
      // DoAction responds only once this state is set.
      GameManager.GM.state = GAME_STATE.WORLDMAP;

      ItemBar.SAFE.ShowSafe ();

      SoundManager.SM.PlayMusic(MUSIC_ID.Worldmap);
    }

  /* Smoothly moves the camera to the current level and updates the theme if necessary */

  public IEnumerator scrollToCurrentMap(System.Action callback)
    {
      // Reset so that the intro's closing fade can trigger during this scroll.
      jumpToLevel = false;

      // Set before the first yield, so gotoMap rejects new targets for the whole scroll.
      this.isScrolling = true;

      LevelInfo levelInfo = GameManager.GetCurrentMapInfo();
      Theme currentTheme = GameManager.GetCurrentTheme();

      // The target rotation for this object comes from the level data.
      Quaternion targetPos = levelInfo.worldmapPos;
      Quaternion startPos = this.transform.rotation;

      Color targetColor = currentTheme.fog;
      float targetDensity = (currentTheme.fogDensity/3f)*fogFactor;

      Color bgColorTarget1 = currentTheme.color1;
      Color bgColorTarget2 = currentTheme.color2;

      // 1 fades the stars in and the sun out, -1 does the reverse, and 0 leaves both unchanged.
      int fadeStarfield = 0;

      if (levelInfo.themeID == THEME_ID.Night || levelInfo.themeID == THEME_ID.DeepSpace) {
          if (!isNight) {
              isNight = true;
              fadeStarfield = 1;
            }
        } else {
          if (levelInfo.themeID != THEME_ID.Night && levelInfo.themeID != THEME_ID.DeepSpace && isNight == true) {
              isNight = false;
              // Leaving a night theme fades the stars out and the sun in.
              fadeStarfield = -1;
            }
        }

      Vector3 distStart = Camera.mainCamera.transform.position;
      Vector3 distEnd = distStart;
      // The camera ends CAM_DIST beyond the sprite's distance from this object, e.g. a sprite 2
      // units away puts it at z -7.
      distEnd.z = -(Vector3.Distance(this.transform.position, getCurrentSprite().transform.position) + CAM_DIST);
      if (showIntroFly) {
          // The intro ends 3 units closer.
          distEnd.z += 3;
        }
      float t = 0.0f;
      // The duration is a quarter of the distance, at least 1 s, times flytimeModifier; e.g.
      // distance 8 gives 2 s, or 6 s during the intro, and distance 2 gives 1 s.
      float time = Mathf.Max(Vector3.Distance(getCurrentSprite().transform.position, lastPos) / 4f, 1f) * flytimeModifier; // move slower if target is closer
      while (t <= 1f)
        { 
          // Near the end of the intro flight the fade to black starts once, and its callback loads
          // GameScene.
          if (showIntroFly && t > 0.95f && !jumpToLevel) {
              jumpToLevel = true;

              CameraFade.StartAlphaFade(Color.black, false, 2, 0, () => {
                 this.StopCoroutine("scrollToCurrentMap");
                 showIntroFly = false;
                 SoundManager.I.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), 0, 2);
                 GameManager.I.state = GAME_STATE.LOADING;
                  Application.LoadLevel("GameScene");
                });
            }

          // Advancing by frame time over duration makes progress independent of frame rate; the
          // last step can carry t slightly past 1.
          t += Time.deltaTime / time;
          float delta = Mathf.SmoothStep(0.0f, 1.0f, t);

          this.transform.rotation = Quaternion.Slerp(startPos, targetPos, delta);
          // Blends from the static values of the last finished scroll, which are updated only
          // after this loop.
          RenderSettings.fogColor = Color.Lerp(fogColor, targetColor, delta);
          RenderSettings.fogDensity = Mathf.Lerp(fogDensity, targetDensity, delta);
          GradientBackground.INSTANCE.updateColors(Color.Lerp(bgColor1, bgColorTarget1, delta), 
            Color.Lerp(bgColor2, bgColorTarget2, delta));
          Sun.I.Scale(Mathf.Lerp(sunScale, levelInfo.sunScale, delta));

          // The star and sun fades use the linear t rather than the eased delta.
          if (fadeStarfield == 1) {
              Starfield.INSTANCE.setAlpha(starsAlpha * t);
              Sun.I.SetAlpha(1f-t);
            } else if (fadeStarfield == -1) {
              Starfield.INSTANCE.setAlpha(starsAlpha - (starsAlpha * t));
              Sun.I.SetAlpha(t);
            }

          Camera.mainCamera.transform.position = Vector3.Lerp (distStart, distEnd, delta);

          yield return null;
        }

      // just to be accurate in case of rounding errors
      sunScale = levelInfo.sunScale;

      // Stores the reached values as start points for the next scroll.
      isScrolling = false;
      bgColor1 = bgColorTarget1;
      bgColor2 = bgColorTarget2;
      fogColor = targetColor;
      fogDensity = targetDensity;
      // The next scroll's duration is measured from this sprite.
      lastPos = getCurrentSprite().transform.position;

      // The intro's slower flight applies to one scroll only.
      flytimeModifier = 1.0f;

      // The callback is optional; gotoMap passes null.
      if (callback != null)
        {
          callback.Invoke ();
        }
    }

  /// <summary>
  /// Raises the alpha of GrassLand's shared material from 0 to 1 over half a second; being shared,
  /// the change reaches every renderer using that material.
  /// </summary>
  public IEnumerator FadeIn()
    {
      float t = 0f;
      GameObject currentSprite = GameObject.Find("GrassLand");
      Color c = currentSprite.renderer.sharedMaterial.GetColor("_Color");
      while (t <= 1f) {
          t += Time.deltaTime / .5f;

          c.a = t;
         currentSprite.renderer.sharedMaterial.SetColor("_Color", c);

          yield return null;
        }
    }

  void Update()
    {
      camDist = Vector3.Distance(Vector3.zero, Camera.main.transform.position);

      // Holding y runs time 20 times faster, which speeds the scroll because it advances by
      // deltaTime; releasing y restores normal speed.
      if (Input.GetKeyDown("y"))
        Time.timeScale = 20f; // fast-forward worldmap scrolling

      else if (Input.GetKeyUp("y"))
        Time.timeScale = 1f;
    }

  /// <summary>
  /// Copies the quaternion's components into a Vector4 in x, y, z, w order.
  /// </summary>
  private Vector4 QuaternionToVector4(Quaternion q)
    {
      return new Vector4(q.x, q.y, q.z, q.w);
    }
}
