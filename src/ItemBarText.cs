using UnityEngine;

/// <summary>
/// Displays the inventory's hidden-item count in a GUIText found through the static I. Each Show
/// sets the text and half opacity.
/// </summary>
public class ItemBarText : MonoBehaviour {
	
	public static ItemBarText I;
	
	private float TRANS = 0.5f;
	
	private bool active;
	private GUIText textfield;
	
	
	/// <summary>
	/// Calling this before Start has set textfield fails.
	/// </summary>
	public void Show (string num) {
		textfield.text = num;
		SetAlpha(TRANS);
	}
	
	private void Awake () {
		I = this;
	}
	
	private void Start () {
		textfield = GetComponent<GUIText>();
		textfield.text = string.Empty;
		textfield.fontSize = 2;
	}
	
	private void SetAlpha(float a) {
		Color color = textfield.material.color;
		color.a = a;
		textfield.material.color = color;
	}
}
