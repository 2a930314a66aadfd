/*
 * Pins an object's local x a fixed distance inside the left or right edge of the view whenever
 * GuiCamera2 reports a resolution change. OFF leaves it in place.
 */
using UnityEngine;

public class GuiHandler : MonoBehaviour {
	public enum AlignMode {
		OFF,LEFT,RIGHT
	};
	
	public AlignMode alignMode;
	public float alignValue;
	
	void Start () {
	
	}
	
	public void transformOnResolutionChange(Vector3 ll, Vector3 ur) {
		if( alignMode == AlignMode.LEFT ) {
			float newX = ll.x + alignValue;
			transform.localPosition = new Vector3(newX,transform.localPosition.y,transform.localPosition.z);
		} else if( alignMode == AlignMode.RIGHT ) {
			// For example, with ur.x = 160 and alignValue = 20, x becomes 140.
			float newX = ur.x - alignValue;
			transform.localPosition = new Vector3(newX,transform.localPosition.y,transform.localPosition.z);
		}
	}
}
