/*
 * Drives the tutorial screen in the cockpit, and objects of this class take one of two roles. The
 * object named TutorialDisplayFlicker shows the LINES frame and toggles its renderer every 1/20 s
 * forever. Any other instance becomes INSTANCE, starts on the EMPTY frame and registers four short
 * animations. Show sets the frame for a label and plays the matching animation for FACE, SET, AIM
 * or ROTATE. It reads INSTANCE and its animation IDs, so it works only after that instance's Awake
 * and Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// zeigt die Anzeige im Cockpit

public class SpaceshipTutDisplay : MonoBehaviour
{
    private Spritemap spritemap;
    public static SpaceshipTutDisplay INSTANCE;

    private int ANI_ID;
    private int ANI_FACE_ID;
    private int ANI_SET_ID;
    private int ANI_AIM_ID;
    private int ANI_ROT_ID;

    /// <summary>
    /// Uses the last display to wake, never the flicker object; labels without an animation just
    /// show their frame.
    /// </summary>
    public static void Show(TUT_FRAME label)
    {
        INSTANCE.spritemap.SetFrameNum((int)label);
        if (label == TUT_FRAME.FACE)
        {
            INSTANCE.spritemap.Play(INSTANCE.ANI_FACE_ID, true);
        }
        else if (label == TUT_FRAME.SET)
        {
            INSTANCE.spritemap.Play(INSTANCE.ANI_SET_ID, true);
        }
        else if (label == TUT_FRAME.AIM)
        {
            INSTANCE.spritemap.Play(INSTANCE.ANI_AIM_ID, true);
        }
        else if (label == TUT_FRAME.ROTATE)
        {
            INSTANCE.spritemap.Play(INSTANCE.ANI_ROT_ID, true);
        }
    }

    void Awake()
    {
        // Only the non-flicker object may claim INSTANCE; with several such objects, the last one
        // to wake wins.
        if (gameObject.name != "TutorialDisplayFlicker")
        {
            INSTANCE = this;
        }
        spritemap = GetComponent<Spritemap>();
    }

    void Start()
    {
        spritemap.Initialize(ATLAS_ID.TUTORIAL_DISPLAY);
        if (gameObject.name == "TutorialDisplayFlicker")
        {
            spritemap.SetFrameNum((int)TUT_FRAME.LINES);
            StartCoroutine("Flicker");
        }
        else
        {
            
            spritemap.SetFrameNum((int)TUT_FRAME.EMPTY);

            // Each animation blinks between two frames for six or seven steps. FACE uses frames 7
            // and 8 at 1/10, and the others pair frame 1 with frame 2, 3 or 5 at 1/20.
            ANI_FACE_ID = spritemap.AddAnim(new int[] { 7, 8, 7, 8, 7, 8, 7 }, 1 / 10f, false);
            ANI_SET_ID = spritemap.AddAnim(new int[] { 1, 2, 1, 2, 1, 2 }, 1 / 20f, false);
            ANI_AIM_ID = spritemap.AddAnim(new int[] { 1, 3, 1, 3, 1, 3 }, 1 / 20f, false);
            ANI_ROT_ID = spritemap.AddAnim(new int[] { 1, 5, 1, 5, 1, 5 }, 1 / 20f, false);
        }
    }

    IEnumerator Flicker()
    {
        while (true)
        {
            this.renderer.enabled = !renderer.enabled;
            yield return new WaitForSeconds(1 / 20f);
        }
    }
}
