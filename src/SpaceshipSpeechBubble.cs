/*
 * Keeps a speech bubble over the character labelled Crew_Trainer, always with the same German
 * line, and exposes the last woken instance as INSTANCE.
 */
using UnityEngine;

public class SpaceshipSpeechBubble : GuiSpeechBubbleFollow
{
	public static SpaceshipSpeechBubble INSTANCE;

	void Awake() 
	{
		INSTANCE = this;
	}

	void Start()
	{
	}
	
	override public GameObject GetGameObjectToFollow()
	{
		return Gunchar.FindByLabel("Crew_Trainer").gameObject;
	}
	
	override public void UpdateBubbleText(GameObject go, GuiSpeechBubble bubble)
	{
		bubble.Text = "Ich frage mich, wann wir die neue Welt erreichen.";
	}
}
