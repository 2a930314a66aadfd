/*
 * Shows a step number over a Gun from the NUMBERS atlas and turns off the gun's infos while the
 * number is up. Create attaches the prefab at local offset (0.125, 1). Each show and hide method
 * returns at once unless the current map is GRASSLAND. Number n uses frame n + 1. Init also slides
 * the number down one unit over 0.3 s, and keeps the object in BlockField.I.objectsToWait for 0.4
 * s, a little longer than the slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StepNum : MonoBehaviour
{
    private Gun g;
    static float yPos = 1;

    private Spritemap spritemap;

    public static StepNum Create(Gun parent)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("StepNum"));
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(0.125f, yPos, 0);
        go.GetComponent<StepNum>().g = parent;
        return go.GetComponent<StepNum>();
    }

    public void Init(int num = 1)
    {
        if (IsLocked())
        {
            return;
        }
        renderer.enabled = true;
        spritemap.SetFrameNum(num + 1);
        BlockField.I.objectsToWait.Add(this.gameObject);

        // Starts one unit higher so the MoveBy of -1 ends at the normal offset.
        transform.localPosition = new Vector3(0.125f, yPos + 1, 0);

        iTween.MoveBy(this.gameObject, iTween.Hash("y", -1, "time", 0.3f, "easeType", iTween.EaseType.easeOutBack));

        g.DeactivateInfos();
        GameManager.DelayCallback(0.4f, () =>
        {
            BlockField.I.objectsToWait.Remove(this.gameObject);
        });
    }

    public void Show(int num = 1)
    {
        if (IsLocked())
        {
            return;
        }
        // A number of 0 or less hides the renderer, but still sets the frame and deactivates the
        // gun's infos.
        renderer.enabled = (num > 0);
        spritemap.SetFrameNum(num + 1);
        g.DeactivateInfos();
    }

    public void ShowWithDelay(int num = 1)
    {
        if (IsLocked())
        {
            return;
        }
        // The renderer comes on at once, still with the old frame, while the coroutine sets the
        // new frame 0.2 s later.
        renderer.enabled = true;
        StartCoroutine("ShowWithDelayCoroutine", num);
    }

    public void Hide()
    {
        if (IsLocked())
        {
            return;
        }
        renderer.enabled = false;
        g.ActivateInfos(false);
    }

    public void Hide(float time)
    {
        if (IsLocked())
        {
            return;
        }
        StartCoroutine("HideWithDelayCoroutine", time);
    }

    public bool IsLocked()
    {
        return GameManager.GM.currentMap != MAP_ID.GRASSLAND;
    }

    void Awake()
    {
        spritemap = GetComponent<Spritemap>();
    }

    void Start()
    {
        spritemap.Initialize(ATLAS_ID.NUMBERS);
        // Starts hidden on frame 10 until Init or a Show call makes it visible.
        spritemap.SetFrameNum(10);
        renderer.enabled = false;
    }

    IEnumerator ShowWithDelayCoroutine(int num)
    {
        while (true)
        {
            // Waits once, runs Show, then stops itself, so the number appears a single time per
            // call.
            yield return new WaitForSeconds(0.2f);
            Show(num);
            StopCoroutine("ShowWithDelayCoroutine");
        }
    }

    IEnumerator HideWithDelayCoroutine(float d = 1)
    {
        while (true)
        {
            // Hide(time) leaves the number up for d seconds, then runs the normal Hide, which
            // checks IsLocked again.
            yield return new WaitForSeconds(d);
            Hide();
            StopCoroutine("HideWithDelayCoroutine");
        }
    }
}
