/*
 * Drives a four-step manual built from child objects that all carry this component, and each
 * object picks its atlas and frame from its own name in Start. On the parent, ShowNextStep makes
 * the new step's text child blink and turns the previous step's text green with a sound. Finish
 * does the same closing for Text3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* <summary> */
/* Manual that explains how to move blocks. */
/* </summary> */
public class Manual : MonoBehaviour 
{
	Spritemap spritemap;
	int ANI_ID;
	int step; //current step
	
	void Awake()
	{			
		spritemap = GetComponent<Spritemap>();
	}
	
	void Start () 
	{
		// Any name not listed here skips setup.
		switch (name)
		{
		case "Manual(Clone)":
		spritemap.Initialize(ATLAS_ID.MANUAL_LINES);
		spritemap.SetFrameNum(1);
		break;
		case "Flicker":
		spritemap.Initialize(ATLAS_ID.MANUAL_LINES);
		spritemap.SetFrameNum(1);
		StartCoroutine(Flicker());
		break;
		case "Text1":
		spritemap.Initialize(ATLAS_ID.MANUAL_TEXT);
		spritemap.SetFrameNum(1);
		break;
		case "Text2":
		spritemap.Initialize(ATLAS_ID.MANUAL_TEXT);
		spritemap.SetFrameNum(2);
		break;
		case "Text3":
		spritemap.Initialize(ATLAS_ID.MANUAL_TEXT);
		spritemap.SetFrameNum(3);
		break;
		case "Text4":
		spritemap.Initialize(ATLAS_ID.MANUAL_TEXT);
		spritemap.SetFrameNum(4);
		break;
		case "Num1":
		spritemap.Initialize(ATLAS_ID.MANUAL_NUM);
		spritemap.SetFrameNum(1);
		break;
		case "Num2":
		spritemap.Initialize(ATLAS_ID.MANUAL_NUM);
		spritemap.SetFrameNum(2);
		break;
		case "Num3":
		spritemap.Initialize(ATLAS_ID.MANUAL_NUM);
		spritemap.SetFrameNum(3);
		break;
		case "Num4":
		spritemap.Initialize(ATLAS_ID.MANUAL_NUM);
		spritemap.SetFrameNum(4);
		break;
		}
	}
	
	/* <summary> */
	/* Let the next step(of four) blink, change and stop the prev one */
	/* </summary> */
	public void ShowNextStep(int step)
	{
		// A step of 0 means no step is active yet, so the first call only starts blinking.
		if (this.step > 0)
		{
			StopBlinkText(this.step);
			SoundManager.SM.PlaySound(SOUND_ID.Bing, SOUND_ID.Bing_vol, false);
			Block.Colorize(transform.FindChild("Text"+this.step).gameObject, new Color(0, 1, 0));
		}
		this.step = step;
		StartBlinkText(this.step);
	}
	
	public void Finish()
	{
		StopBlinkText(3);
		SoundManager.SM.PlaySound(SOUND_ID.Bing, SOUND_ID.Bing_vol, false);
		Block.Colorize(transform.FindChild("Text3").gameObject, new Color(0, 1, 0));
	}
	
	public void StartBlinkText(int num)
	{
		// Blinking runs on the child's own Manual, so its coroutine toggles the child's renderer
		// rather than the parent's.
		Manual m = transform.FindChild("Text"+num).GetComponent<Manual>(); //only show next relevant one
		m.StartBlinking();
	}

	public void StopBlinkText(int num)
	{
		Manual m = transform.FindChild("Text"+num).GetComponent<Manual>();
		m.StopBlinking();
	}

	public void StartBlinking()
	{
		StartCoroutine("Blink");
	}

	/// <summary>
	/// Stopping mid-blink can leave the renderer off, so it is forced back on.
	/// </summary>
	public void StopBlinking()
	{
		StopCoroutine("Blink");
		renderer.enabled = true;
	}
	
	IEnumerator Blink()
	{
		while(true)
		{
			renderer.enabled = !renderer.enabled;
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Same toggle as Blink but every 0.05 seconds; it is started only for an object named Flicker.
	/// </summary>
	IEnumerator Flicker()
	{
		while(true)
		{
			renderer.enabled = !renderer.enabled;
			yield return new WaitForSeconds(0.05f);
		}
	}
}
