using UnityEngine;
using System.Collections;

public class InputManager : MonoBehaviour {
	
	/// <summary>
	/// This static handle is set in Awake, and if several instances exist the last one to wake is
	/// kept.
	/// </summary>
	public static InputManager I;

	public int gamepads;
	public bool hasGamepads;
	float axisX, axisY;
	
	public int aXLeft = 0;
	public int aXRight = 0;
	public int aYUp = 0;
	public int aYDown = 0;
	
	/// <summary>
	/// Raw axis values range from -1 to 1, so only full deflection counts as a press.
	/// </summary>
	float treshold = 1f;
	
	void Awake()
	{
		I = this;
		gamepads = Input.GetJoystickNames().Length;
		hasGamepads = (gamepads > 0);
		AwakeHandler();
	}
	
	public virtual void AwakeHandler()
	{
	}
	
	private IEnumerator CaptureScreen() {
		while(true) {
			GameManager.CaptureScreenshot();
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	void Update() {
		axisX = Input.GetAxisRaw ("Horizontal");
		axisY = Input.GetAxisRaw ("Vertical");
		
		// Each counter counts consecutive frames the axis has been held past the threshold, is -1
		// on the frame of release and 0 after it, so 1 means the first frame of a press.
		if(axisX <= -treshold)
			aXLeft ++;
		else
			aXLeft = aXLeft > 0 ? -1 : 0;
		
		if(axisX >= treshold)
			aXRight ++;
		else
			aXRight = aXRight > 0 ? -1 : 0;
		
		// A negative vertical axis counts as Up here, and a positive one as Down.
		if(axisY <= -treshold)
			aYUp ++;
		else
			aYUp = aYUp > 0 ? -1 : 0;
		
		if(axisY >= treshold)
			aYDown ++;
		else
			aYDown = aYDown > 0 ? -1 : 0;
			
		UpdateHandler ();
	}
	
	public virtual void UpdateHandler() {
		
	}
	
	public bool GetInput(INPUT input)
	{
		// The enum name is used as the button name, so every INPUT value must have a button of the
		// same name in the project's input settings.
		return Input.GetButton(input.ToString()) || GetGamepad(input);
	}
	
	public bool GetInputDown(INPUT input)
	{
		return Input.GetButtonDown(input.ToString()) || GetGamepadDown(input);
	}
	
	public bool GetInputUp(INPUT input)
	{
		return Input.GetButtonUp(input.ToString()) || GetGamepadUp(input);
	}
	
	private bool GetGamepad(INPUT input)
	{
		switch ( input )
		{
			case INPUT.Left:
				// This stays true while the counter is positive: holding left for three frames
				// gives 1, 2 and 3, all true.
				return aXLeft >= 1;
			case INPUT.Right:
				return aXRight >= 1;
			case INPUT.Up:
				return aYUp >= 1;
			case INPUT.Down:
				return aYDown >= 1;
			case INPUT.Action:
				return Input.GetKey (KeyCode.JoystickButton0) || Input.GetKey (KeyCode.JoystickButton1);
			case INPUT.Action2:
				return Input.GetKey (KeyCode.JoystickButton2) || Input.GetKey (KeyCode.JoystickButton3);
			case INPUT.Pause:
				// Pause falls back to the P and Escape keys in all three queries.
				return Input.GetKey (KeyCode.P) || Input.GetKey (KeyCode.Escape);
			case INPUT.Accelerate:
				return Input.GetKey (KeyCode.JoystickButton8);
			default: 
				return false;
		}
	}
	
	private bool GetGamepadDown(INPUT input)
	{
		switch(input)
		{
			case INPUT.Left:
				// Only the value 1, the first frame past the threshold, counts, so a held stick
				// gives a single press.
				return aXLeft == 1;
			case INPUT.Right:
				return aXRight == 1;
			case INPUT.Up:
				return aYUp == 1;
			case INPUT.Down:
				return aYDown == 1;
			case INPUT.Action:
				return Input.GetKeyDown (KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton1);
			case INPUT.Action2:
				return Input.GetKeyDown (KeyCode.JoystickButton2) || Input.GetKeyDown(KeyCode.JoystickButton3);
			case INPUT.Pause:
				return Input.GetKeyDown (KeyCode.P) || Input.GetKeyDown(KeyCode.Escape);
			case INPUT.Accelerate:
				return Input.GetKeyDown (KeyCode.JoystickButton8);
			default:
				return false;
		}
	}
	
	private bool GetGamepadUp(INPUT input)
	{
		switch(input)
		{
			case INPUT.Left:
				// Like the Down variant this is true on one frame only, the frame of release.
				return aXLeft < 0;
			case INPUT.Right:
				return aXRight < 0;
			case INPUT.Up:
				return aYUp < 0;
			case INPUT.Down:
				return aYDown < 0;
			case INPUT.Action:
				return Input.GetKeyUp (KeyCode.JoystickButton0) || Input.GetKeyUp(KeyCode.JoystickButton1);
			case INPUT.Action2:
				return Input.GetKeyUp (KeyCode.JoystickButton2) || Input.GetKeyUp(KeyCode.JoystickButton3);
			case INPUT.Pause:
				return Input.GetKeyUp (KeyCode.P) || Input.GetKeyUp(KeyCode.Escape);
			case INPUT.Accelerate:
				return Input.GetKeyUp (KeyCode.JoystickButton8);
			default:
				return false;
		}
	}
	
}
