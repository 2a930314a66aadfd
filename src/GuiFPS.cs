using UnityEngine;

/// <summary>
/// Shows the frame rate in the GUIFPS text that F1 turns on: frames counted over half a second.
/// It counts only while the text is shown and the game runs.
/// </summary>
public class GuiFPS : MonoBehaviour {

	private float INTERVAL = 0.5f;

	private int frames;
	private float time;

	void Update () {
		if (!guiText.enabled || Time.timeScale == 0)
			return;
		frames++;
		// deltaTime is scaled by timeScale; dividing it back gives the frame's real length.
		time += Time.deltaTime / Time.timeScale;
		if (time >= INTERVAL) {
			guiText.text = Mathf.RoundToInt(frames / time) + " FPS";
			frames = 0;
			time = 0;
		}
	}
}
