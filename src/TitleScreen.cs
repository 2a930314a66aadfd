/*
 * Sets up the title scene: starts a black screen fade on wake, removes the starfield unless the
 * current map's theme is Night or DeepSpace, fades the wind sound in, and lets the F key toggle
 * fullscreen.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
	void Awake() {
		CameraFade.StartAlphaFade (Color.black, true, 3, 0);
	}

	// Use this for initialization
	void Start () {
		
		//disable starfield for other maps
		if( GameManager.GetCurrentMapInfo().themeID != THEME_ID.Night &&
			GameManager.GetCurrentMapInfo().themeID != THEME_ID.DeepSpace	) {
			Destroy (GameObject.Find ("Starfield"));
		}
		
		// The wind starts at volume 0 and fades up over 2 to its preset level.
		SoundManager.SM.PlaySound(SOUND_ID.Wind, 0f, false);				
		SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), SOUND_ID.Wind_vol, 2f);
		
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown ("f")) {
			if(Screen.fullScreen) {
				// Leaving fullscreen drops to a 960 by 600 window, and entering it uses the
				// desktop resolution.
				Screen.SetResolution(960, 600, false);
			}
			else {
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
			}
		}
	}
}
