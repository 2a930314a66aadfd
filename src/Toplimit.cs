/*
 * Draws a sprite on the gradient background's layer that starts transparent and fades in or out
 * over one second. Its AniIn, AniOut and AniOutQuick methods share their names with the messages
 * ItemBar broadcasts. The fades are coroutines started by name, and a quick hide sets alpha
 * straight to zero.
 */
using UnityEngine;
using System.Collections;

public class Toplimit : MonoBehaviour {
	
	public static Toplimit I;
	
	private Spritemap spritemap;
	
	private void Awake () {
		I = this;
		spritemap = GetComponent<Spritemap>();
		Block.Colorize(gameObject, new Color(1.0f, 1.0f, 1.0f, 0.0f));
	}
	
	private void Start () {
		// Layer assignment waits for Start, after GradientBackground.INSTANCE is expected to have
		// been set in Awake.
		gameObject.layer = GradientBackground.INSTANCE.gradientLayer;
		spritemap.Initialize(ATLAS_ID.TOPLIMIT);
		spritemap.SetFrameNum(1);
	}
	
	public void AniIn() {
		StartCoroutine("FadeIn");
	}
	
	public void AniOut() {
		StartCoroutine("FadeOut");
	}
	
	public void AniOutQuick() {
		Block.Colorize(gameObject, new Color(1.0f, 1.0f, 1.0f, 0.0f));
	}
	
	public IEnumerator FadeIn() {
		float duration = 1.0f;
		float t = 0;
		while (t <= 1.0f) {
			t += Time.deltaTime / duration;
			Block.Colorize(gameObject, new Color(1.0f, 1.0f, 1.0f, t));
			yield return null;
		}
	}
	
	public IEnumerator FadeOut() {
		float duration = 1.0f;
		float t = 0;
		float a = 1;
		// The last pass can push alpha slightly below 0 before the loop ends.
		while (t <= 1.0f) {
			t += Time.deltaTime / duration;
			a = 1 - t;
			Block.Colorize(gameObject, new Color(1.0f, 1.0f, 1.0f, a));
			yield return null;
		}
	}
}
