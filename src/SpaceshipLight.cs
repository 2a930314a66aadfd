/*
 * Controls the ship's lights. Each light's Awake stores its parent in the static INSTANCE, and
 * StartRedAlert and StopRedAlert loop over that parent's children. Red alert pulses a light red
 * with chained iTween value tweens: FadeOut takes alpha to 0.1 in 0.3 s, then calls FadeIn, which
 * takes it to 1 in 0.6 s and calls FadeOut again. NormalLight ends the pulse and flashes green and
 * white three times, 0.1 s apart, ending white. Lights whose name contains "broken" also flicker
 * on a random timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SpaceshipLight : MonoBehaviour
{
    private Spritemap spritemap;
    public static GameObject INSTANCE;

    /// <summary>
    /// Current alpha, written by UpdateBlink on each tween step; every fade starts from it, so a
    /// pulse continues from wherever the last one stopped.
    /// </summary>
    public float a = 1;

    public static void StartRedAlert()
    {
        GameObject p = SpaceshipLight.INSTANCE;
        for (var i = p.transform.childCount - 1; i >= 0; --i)
        {
            p.transform.GetChild(i).GetComponent<SpaceshipLight>().RedAlert();
        }

    }
    public static void StopRedAlert()
    {
        GameObject p = SpaceshipLight.INSTANCE;
        for (var i = p.transform.childCount - 1; i >= 0; --i)
        {
            p.transform.GetChild(i).GetComponent<SpaceshipLight>().NormalLight();
        }
    }

    public void RedAlert()
    {
        FadeOut();
    }

    public void NormalLight()
    {
        // Stopping the tween first ends the FadeOut/FadeIn chain; otherwise its oncomplete
        // callbacks would keep restarting the red pulse.
        iTween.Stop(this.gameObject);

        Block.Colorize(this.gameObject, new Color(0, 1, 0f, 1));
        GameManager.DelayCallback(0.1f, () =>
        {
            Block.Colorize(this.gameObject, new Color(1, 1, 1, 1));

            GameManager.DelayCallback(0.1f, () =>
            {
                Block.Colorize(this.gameObject, new Color(0, 1, 0f, 1));

                GameManager.DelayCallback(0.1f, () =>
                {
                    Block.Colorize(this.gameObject, new Color(1, 1, 1, 1));

                    GameManager.DelayCallback(0.1f, () =>
                    {
                        Block.Colorize(this.gameObject, new Color(0, 1, 0f, 1));

                        GameManager.DelayCallback(0.1f, () =>
                        {
                            Block.Colorize(this.gameObject, new Color(1, 1, 1, 1));
                        });
                    });
                });
            });
        });
    }

    public void FadeOut()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", a, "to", 0.1f, "time", 0.3f, "onupdate", "UpdateBlink", "oncomplete", "FadeIn", "oncompletetarget", this.gameObject));
    }

    public void FadeIn()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", a, "to", 1f, "time", 0.6f, "onupdate", "UpdateBlink", "oncomplete", "FadeOut", "oncompletetarget", this.gameObject));
    }

    public void UpdateBlink(float val)
    {
        a = val;
        // The colour is always red here, so the light turns white again only through NormalLight's
        // own Colorize calls.
        Block.Colorize(this.gameObject, new Color(1, 0f, 0f, a));
    }

    void Awake()
    {
        // Every light writes its own parent here, so the last light to wake decides which group
        // the static alert methods reach.
        INSTANCE = this.transform.parent.gameObject;
        spritemap = GetComponent<Spritemap>();
    }

    void Start()
    {
        spritemap.Initialize(ATLAS_ID.SPACESHIP_LIGHT);
        spritemap.SetFrameNum(1);
        if (gameObject.name.IndexOf("broken") != -1)
        {
            StartCoroutine("Blink");
        }
    }

    IEnumerator Blink()
    {
        while (true)
        {
            this.gameObject.renderer.enabled = !this.gameObject.renderer.enabled;
            // Off phases last 0.03 s and on phases a random 0 to 15 s, giving rare short blinks.
            float r = UnityEngine.Random.value * 15;
            if (!this.gameObject.renderer.enabled)
            {
                r = 0.03f;
            }
            yield return new WaitForSeconds(r);
        }
    }
}
