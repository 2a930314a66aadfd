using UnityEngine;

/// <summary>
/// Hides guiLayer from this camera and adds a second camera, one depth higher, that draws only that
/// layer on top.
/// </summary>
public class GuiCamera : MonoBehaviour {
	/// <summary>
	/// Bit index into the 32-bit culling masks, so Awake clamps it to 0..31.
	/// </summary>
	public static int guiLayer = 10;
	void Awake() {
		// create an unused layer for our gui...
		guiLayer = Mathf.Clamp(guiLayer, 0, 31);
		
		// set our clear flags to Depth-only... this clears the screen but
		// keeps the previously rendered information in the back buffer...
		// in other words, whatever was already drawn will be identical to the previous frame.
		camera.clearFlags = CameraClearFlags.Depth;
		
		// this will turn off the overlay layer (what we added the GUI on) for our game camera...
		// this fixes the issue of seeing behind stuff when it gets too close to the game camera
		camera.cullingMask &= ~(1 << guiLayer); 
			
		// create a new camera object for drawing the GUI
		GameObject obj = new GameObject("GUICam",new System.Type[] {typeof(Camera)});
		// set our depth to be one higher so it gets drawn on top of the game camera 
		Camera guiCam = obj.camera;
		guiCam.depth = camera.depth + 1;
		// it clears only depth, so the game view drawn before stays under the GUI
		guiCam.clearFlags = CameraClearFlags.Depth;
	
		// set our culling mask to only include our GuiLayer...
		// this makes our camera 100% invisible to everything but our GUI elements
		guiCam.cullingMask = 1 << guiLayer;
	}
}
