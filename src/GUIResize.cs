using UnityEngine;

public class GUIResize : MonoBehaviour {
	
	static float native_width = 1920;
	static float native_height = 1080;
	
	
	/// <summary>
	/// Draws a fixed box on a 1920x1080 virtual canvas scaled to the real screen.
	/// </summary>
	void OnGUI() {
		
		// Set the local matrix to translate all GUI drawing by the scalar.
		float rx = Screen.width / native_width;
		// Example: a 960x540 window gives rx = ry = 0.5, so the box draws at 405,245 with size
		// 150x50.
		float ry = Screen.height / native_height;
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity,
			new Vector3(rx, ry, 1));
		
		// Now everything you draw with GUI will use the new scale. 
		GUI.Box(new Rect(810, 490, 300, 100), "Hello World!");
		
	}
}
