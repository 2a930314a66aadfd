/*
 * Checks global hotkeys every frame. The FPS input toggles the GUIFPS text, and outside demo mode
 * single keys toggle the GUI, take screenshots, change time speed and start or stop a screenshot
 * loop.
 */
using System.Collections;
using UnityEngine;

public class InputGlobal : MonoBehaviour
{
	public static InputGlobal I;

	private void Awake()
	{
		I = this;
	}

	private void Update()
	{
		if (InputManager.I.GetInputDown(INPUT.FPS))
		{
			if ((GameObject.Find("GUIFPS") != null) && !GameManager.I.Demo)
			{
				var fpsText = GameObject.Find("GUIFPS").GetComponent("GUIText").guiText;
				fpsText.enabled = !fpsText.enabled;
			}
		}

		if (!GameManager.I.Demo)
		{
			if (Input.GetKeyDown("v"))
			{
				GameManager.ToggleGUI();
			}

			if (Input.GetKeyDown("c"))
			{
				GameManager.CaptureScreenshot();
			}

			// d sets 5 percent speed, which stays until f is held.
			if (Input.GetKey("d"))
			{
				Time.timeScale = 0.05f;
			}
			
			else if (Input.GetKey("f"))
			{
				Time.timeScale = 1f;
			}

			if (Input.GetKeyDown("x"))
			{
				StartCoroutine("CaptureScreen");
			}

			if (Input.GetKeyDown("y"))
			{
				StopCoroutine("CaptureScreen");
			}
		}
	}

	private IEnumerator CaptureScreen()
	{
		while (true)
		{
			GameManager.CaptureScreenshot();
			// The wait is scaled, so at timeScale 0.05 the 0.1 s gap becomes about 2 real seconds.
			yield return new WaitForSeconds(0.1f);
		}
	}
}
