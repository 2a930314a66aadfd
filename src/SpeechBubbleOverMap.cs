/*
 * Speech bubble that follows the selected level's worldmap sprite and shows that object's name.
 */
using UnityEngine;

public class SpeechBubbleOverMap : GuiSpeechBubbleFollow
{
  public override GameObject GetGameObjectToFollow()
  {
    return Worldmap.getCurrentSprite();
  }

  public override void UpdateBubbleText(GameObject go, GuiSpeechBubble bubble)
  {
    bubble.Text = go.name;
  }

}
