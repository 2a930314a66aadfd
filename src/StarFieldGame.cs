/*
 * Pauses the star particles unless the map theme is DeepSpace and the game is out of its intro;
 * INSTANCE lets other code pause them.
 */
using UnityEngine;

public class StarFieldGame : MonoBehaviour {
	
	public static StarFieldGame INSTANCE;
	
	
	public void Pause(){

		ParticleSystem p = GetComponent<ParticleSystem>();
		p.Pause();
	}
	
	void  Awake  (){
		INSTANCE = this;
	}
	
	void  Start  (){
		if (GameManager.GetCurrentMapInfo ().themeID != THEME_ID.DeepSpace || GameManager.GM.state == GAME_STATE.INTRO) {
			Pause ();
		}
	}
}
