/*
 * Plays the small spaceship's landing intro when Worldmap.showIntroFly is set; otherwise the ship
 * simply rests on frame 3. The landing chains iTween completion callbacks. The descent ends in
 * Landed. The tilt ends in RotateBack, whose own tween ends in Hit with smoke, a crash sound, and
 * a stop to the shake and the landing sound.
 */
using UnityEngine;

public class MiniSpaceship : MonoBehaviour
{
  private Spritemap spritemap;
  private int ANI_ID;

  private Shake shake;

  void Awake()
    {
      spritemap = this.GetComponent<Spritemap>();
      spritemap.Initialize(ATLAS_ID.MINI_SPACESHIP);
     }
      
  void Start()
    {
      if (Worldmap.showIntroFly) {
          // Flickers between frames 1 and 2 every 0.1 s during the descent; Landed stops this
          // animation.
          ANI_ID = spritemap.AddAnim(new int[]{ 1, 2, 1, 2, 1, 2 }, 0.1f, true);
          spritemap.Play(ANI_ID);

          SoundManager.I.PlaySound(SOUND_ID.Landing);
          SoundManager.I.FadeVolumeTo(SoundManager.I.GetSoundClip(SOUND_ID.Landing), SOUND_ID.Landing_vol, 25f);

          // Shakes the grandparent object; Hit stops this shake, and Hit is only reached from this
          // branch.
          shake = Shake.Create(transform.parent.transform.parent.gameObject, 0.04f, 0.00004f, 
            SHAKE_TYPE.TWO_D, 100);

          // The ship starts 10 units up and tilted -16 degrees, then eases down over 11 seconds.
          Vector3 shipPos = transform.localPosition;
          shipPos.y = 10.0f;
          transform.localPosition = shipPos;

          transform.Rotate(new Vector3(0.0f,0.0f,-16.0f));
      
          iTween.MoveTo(gameObject, iTween.Hash("y", 0.09477642f, "time", 11, "isLocal", true, "easetype", "easeOutQuad", "oncomplete","Landed", "oncompletetarget", gameObject));
          // The tilt finishes after 7 s and RotateBack adds 3.5 s, so Hit fires at 10.5 s, before
          // the 11 s descent ends.
          iTween.RotateTo(gameObject, iTween.Hash("z", -10, "time", 7, "isLocal", true, "easetype", "easeInOutQuad",  "oncomplete", "RotateBack", "oncompletetarget", gameObject));
        } else {
          spritemap.SetFrameNum(3);
        }
    }

  void Landed()
    {
      spritemap.Stop(ANI_ID);
      spritemap.SetFrameNum(3);
    }

  void RotateBack()
    {
      iTween.RotateTo(gameObject, iTween.Hash("z", 0, "time", 3.5f, "isLocal", true, "easetype", "easeInQuad",  "oncomplete", "Hit", "oncompletetarget", gameObject));
    }

  void Hit()
    {
      Smoke.Create(gameObject, 12, 0.13f, new Vector3(0.6f, -0.7f, -0.3f), new Vector3(0.5f, 0.05f, 0.0f), 0.001f, 3800f);

      SoundManager.I.PlaySound(SOUND_ID.ShipCrash, SOUND_ID.ShipCrash_vol);
      shake.Stop();
      SoundManager.I.StopSound(SOUND_ID.Landing, 0.5f);
    }
}
