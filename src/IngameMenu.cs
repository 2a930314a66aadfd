/*
 * Pause menu for the game scene. Its one menu has three items in demo mode and four otherwise, and
 * its actions close the menu, fade to another scene or quit.
 */
using System;
using UnityEngine;

public class IngameMenu : AbstractMenu {
	
	//Menu specific stuff
	const int MENU 			   = 0;
	const int MENU_ITEM0       = 0; 
	const int MENU_ITEM1       = 1; 
	const int MENU_ITEM2       = 2; 
	const int MENU_ITEM3       = 3; 	
	
	
	/// <summary>
	/// Item count and order depend on the demo flag, so ProcessMenuAction must check the same flag
	/// to read the index: index 2 is QUIT in demo mode but MAIN MENU otherwise.
	/// </summary>
	protected override int PrepareMenuData() {
		
		if(GameManager.I.Demo) {
			
			menuLength = new int[] {3};
			menuItems  = new string[,] {{"CONTINUE", "WORLDMAP", "QUIT"}};
			menuItemsFlags = new string[,] {{String.Empty, String.Empty, String.Empty}};
		}
		else {
			menuLength = new int[] {4};
			menuItems  = new string[,] {{"CONTINUE", "WORLD MAP", "MAIN MENU", "QUIT"}};
			menuItemsFlags = new string[,] {{String.Empty, String.Empty, String.Empty, String.Empty}};
		}
		
		return MENU;
	}
	
	
	protected override void ProcessMenuAction(int currentMenuIdx, int currentMenuItemIdx)
	{
		switch(currentMenuIdx) {
		case MENU:
			if(GameManager.GM.Demo) {
				
				switch(currentMenuItemIdx) {
					case MENU_ITEM0:
						print ("CONTINUE");
						// Toggle closes the menu and clears the game's pause flag.
						Toggle();
						break;
					case MENU_ITEM1:
						print ("CRASH!");
						Worldmap.showIntroFly = true;					
						
						SoundManager.SM.FadeOutMusic();	
						// Both clips fade toward zero over 8, longer than the screen fade's 2, so
						// the scene switches before the sound fade ends.
						SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.SpaceshipIntro), 0f, 8f);
						SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), 0f, 8f);
						
						CameraFade.StartAlphaFade(Color.black, false, 2, 0, 
							() => { 
								Application.LoadLevel("WorldmapScene");
							});
						
						Toggle();	
						break;
					case MENU_ITEM2:
						print ("QUIT");
						Application.Quit();
						break;
				}
			}
			else {
				switch(currentMenuItemIdx) {
					case MENU_ITEM0:
						Toggle();
						break;
					case MENU_ITEM1:
						// Closing the menu first unpauses the game, so the game keeps running
						// under the fade until the scene loads.
						Toggle();				
						
						SoundManager.SM.FadeOutMusic();	
						CameraFade.StartAlphaFade(Color.black, false, 1, 0, 
							() => { 
								Application.LoadLevel("WorldmapScene");
							});
						break;
					case MENU_ITEM2:
						Toggle();				
						
						SoundManager.SM.FadeOutMusic();	
						CameraFade.StartAlphaFade(Color.black, false, 1, 0, 
							() => { 
								Application.LoadLevel("TitleMenu");
							});
						break;

					case MENU_ITEM3:
						Application.Quit();
						break;
				}
			}
			break;
			
		}
	}
	
	
}
