/*
 * Shows a short-lived fade sprite that ItemBar spawns where a block lands. It starts at half
 * alpha, loses 0.05 each physics step, and destroys itself when alpha reaches zero, about ten
 * fixed steps later.
 */
using UnityEngine;

public class ItemFade : MonoBehaviour {
	private Spritemap spritemap;
	
	private float a = 0.5f;
	private float decay = 0.05f;
	
	private void Awake() {
		spritemap = GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.ITEMS);
	}
	
	private void Start() {
		spritemap.SetFrameNum((int)ITEM.FADE);
	}
	
	private void FixedUpdate() {
		a -= decay;
		Block.Colorize(gameObject, new Color(1.0f, 1.0f, 1.0f, a));
		if(a <= 0) {
			Destroy(gameObject);
		}
	} 
}
