/*
 * Draws the coloured background behind an item, frame 57 of the ITEMS atlas, tinted by the goal
 * type in the parent Item's initObj; ghost items start at alpha 0.1. With a goal type it pulses
 * endlessly, FadeOut and FadeIn each starting the other when done. Without one it stays at alpha
 * 0.5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemBG : MonoBehaviour
{

    public bool isGhost;

    GOAL_TYPE goalType;

    Color c;
    /// <summary>
    /// Seconds for a full 0 to 1 change; each fade spans 1 - minAlpha = 0.7, so it lasts about 0.7
    /// seconds.
    /// </summary>
    float time = 1f;
    float minAlpha = 0.3f;

    void Start()
    {
        Spritemap spritemap = gameObject.GetComponent<Spritemap>();
        spritemap.Initialize(ATLAS_ID.ITEMS);
        spritemap.SetFrameNum(57);
        
        float alpha = 1;
        if (this.isGhost)
        {
            alpha = 0.1f;
        }

        if (this.transform.parent.GetComponent<Item>().initObj != null) {
            goalType = this.transform.parent.GetComponent<Item>().initObj.goalType;
            Block.Colorize(this.gameObject, Item.GetColorByGoalType(goalType, alpha));
        } else {
            Block.Colorize(this.gameObject, Item.GetColorByGoalType(GOAL_TYPE.NONE, alpha));
        }

        // c keeps the tint colour of the first mesh vertex, and the fades only change its alpha.
        c = this.GetComponent<MeshFilter>().mesh.colors[0];

        Vector3 pos = this.transform.position;
        // Offset +0.0005 on z from the item layer, the opposite side from ItemGlass's -0.0005.
        this.transform.position = new Vector3(pos.x, pos.y, BlockField.GetLayer(LAYER.ITEM) + 0.0005f);

        if (goalType != GOAL_TYPE.NONE)
        {
            StartCoroutine("FadeOut");
        }
        else
        {
            c.a = 0.5f;
            Block.Colorize(this.gameObject, c);
        }
    }

    IEnumerator FadeOut()
    {
        // FadeOut always restarts from 1 rather than the current alpha, which is where FadeIn ends
        // anyway.
        float t = 1f;
        while (t > minAlpha)
        {
            t -= Time.deltaTime / time;
            c.a = t;
            Block.Colorize(this.gameObject, c);
            yield return null;
        }
        StopCoroutine("FadeOut");
        StartCoroutine("FadeIn");
    }

    IEnumerator FadeIn()
    {
        float t = minAlpha;
        while (t <= 1f)
        {
            t += Time.deltaTime / time;
            c.a = t;
            Block.Colorize(this.gameObject, c);
            yield return null;
        }
        StopCoroutine("FadeIn");
        StartCoroutine("FadeOut");
    }

}
