/*
 * Static helpers that drive a speech bubble GameObject through its GuiSpeechBubble and
 * GuiSpeechBubbleFollow components. Longer PrepareBubble overloads call the shorter one first,
 * then apply their extra settings.
 */
using UnityEngine;

public class ScriptUtils
{
	public static void InitBubble(GameObject b, GameObject follow)
	{
		// Hides the bubble while wiring its follow target, so a later PrepareBubble only has to
		// show it.
		b.GetComponent<GuiSpeechBubble>().Hide();
		b.GetComponent<GuiSpeechBubbleFollow>().followThisGo = follow;
	}
	
	public static void PrepareBubble(GameObject b, string text, GuiSpeechBubble.TipMode tipMode, GameObject follow, GuiSpeechBubble.Mode bubbleMode, bool confirmRequired)
	{
		// confirmRequired must be set after this call, because the shorter overloads force it to
		// true.
		PrepareBubble(b, text, tipMode, follow, bubbleMode);
		b.GetComponent<GuiSpeechBubble>().confirmRequired = confirmRequired;
	}
	
	public static void PrepareBubble(GameObject b, string text, GuiSpeechBubble.TipMode tipMode, GameObject follow, GuiSpeechBubble.Mode bubbleMode)
	{
		PrepareBubble(b, text, tipMode, follow);
		b.GetComponent<GuiSpeechBubble>().confirmRequired = true;
		b.GetComponent<GuiSpeechBubble>().ChangeBubbleMode(bubbleMode);
	}
	
	public static void PrepareBubble(GameObject b, string text, GuiSpeechBubble.TipMode tipMode, GameObject follow)
	{
		b.GetComponent<GuiSpeechBubble>().Show();
		b.GetComponent<GuiSpeechBubble>().Text = text;
		b.GetComponent<GuiSpeechBubble>().tipMode = tipMode;
		b.GetComponent<GuiSpeechBubbleFollow>().followThisGo = follow;
		// Every overload that reaches here resets confirmRequired to true.
		b.GetComponent<GuiSpeechBubble>().confirmRequired = true;
	}
	
	public static void PrepareBubble(GameObject b, string text)
	{
		// Tip mode, follow target and confirmRequired keep their earlier values.
		b.GetComponent<GuiSpeechBubble>().Show();
		b.GetComponent<GuiSpeechBubble>().Text = text;
	}
	
	public static void LockBubbleSfx(GameObject b)
	{
		b.GetComponent<GuiSpeechBubble>().lockSfx = true;
	}
	
	public static void HideBubble(GameObject b)
	{
		b.GetComponent<GuiSpeechBubble>().Hide();
	}
	
	public static void SetBubbleSpeed(GameObject b, float speed)
	{
		b.GetComponent<GuiSpeechBubble>().animSpeedCharsPerSec = speed;
	}
	
	public static bool BubbleFinished(GameObject b)
	{
		return b.GetComponent<GuiSpeechBubble>().HasFinished;
	}
}
