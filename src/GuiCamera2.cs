/*
 * Keeps GUI layout in step with the camera's pixel size. On Start, and on any later frame where
 * the width or height differs from the stored size, it runs the recalculation in a fixed order.
 * First it rescales the text root, then it refits the font of each GuiTextHandler under the "GUI"
 * object, then it re-anchors each GuiHandler to the view's corners. Both roots are found by name
 * once in Start.
 */
using UnityEngine;

/**
 * Handles font adjustments between device size and resolution.
 */
public class GuiCamera2 : MonoBehaviour {
	private float w;
	private float h;
	private GameObject guiRoot;
	private GameObject guiTextRoot;
	
	void UnifyCoordinateSystems() {
		Vector3 ll = this.camera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
		Vector3 ur = this.camera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
		// Inverts the view's world-space size. For example, a view 320 units wide gives an x scale
		// of 1/320, so a child coordinate of 1 spans the full width.
		Vector3 scale = new Vector3(1f / (ur.x-ll.x),1f / (ur.y-ll.y),1f);
		guiTextRoot.transform.localScale = scale;
	} 
	
	void CalculateAlignments() {
		Vector3 ll = this.camera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
		// ll and ur are the world positions of the lower-left and upper-right viewport corners,
		// handed to every handler.
		Vector3 ur = this.camera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
		
		// get all Handler
		Component[] guiHandlers = guiRoot.GetComponentsInChildren<GuiHandler>(); 
		
		// change
		foreach(GuiHandler handler in guiHandlers) {	
			handler.transformOnResolutionChange(ll,ur);
		}
	}
	
	void CalculateFontSize() {		
		// get all textfield
		Component[] guiTextfields = guiRoot.GetComponentsInChildren<GuiTextHandler>(); 
		
		// change
		foreach(GuiTextHandler textfield in guiTextfields) {	
			textfield.RecalculateFontSize(this.camera.pixelRect);
		}
	}
	
	void RecalculateAll() {
		UnifyCoordinateSystems();
		CalculateFontSize();
		CalculateAlignments();
	}
	
	void Start () {
		w = this.camera.pixelRect.width;
		h = this.camera.pixelRect.height;
		guiRoot = GameObject.Find("GUI");
		guiTextRoot = GameObject.Find("guiTextRoot");
		RecalculateAll();
	}

	void Update () {
		float curW = this.camera.pixelRect.width;
		float curH = this.camera.pixelRect.height;
		// Exact comparison is enough because both sides are read from the same pixelRect.
		if( w != curW ||
		    h != curH) {								// if resolution has changed
			w = curW;
			h = curH;
			RecalculateAll();
		}
	}
}
