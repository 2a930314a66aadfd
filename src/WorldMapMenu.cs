/*
 * Pause menu for the world map with one three-item menu: continue closes the menu, main menu
 * closes it and fades to the title scene, and quit exits.
 */
using System;
using UnityEngine;

public class WorldMapMenu : AbstractMenu {
	//Menu specific stuff
	const int MENU 		   = 0;
	const int MENU_CONTINUE     = 0; 
	const int MENU_TITLE    		= 1; 
	const int MENU_QUIT    = 2; 	
	
	
	
	protected override int PrepareMenuData() {
		menuLength = new int[] {3};
		menuItems  = new string[,] {{"CONTINUE", "MAIN MENU", "QUIT"}};
		menuItemsFlags = new string[,] {{String.Empty, String.Empty, String.Empty}};
		
		return MENU;
	}
	
	protected override void ProcessMenuAction(int currentMenuIdx, int currentMenuItemIdx)
	{
		switch(currentMenuIdx) {
		case MENU:
			switch(currentMenuItemIdx) {
				case MENU_CONTINUE:
					Toggle();
					break;
				case MENU_TITLE:				
					// Closing the menu clears the pause flag before the fade of 1, after which
					// TitleMenu is loaded.
					Toggle();
					CameraFade.StartAlphaFade(Color.black, false, 1, 0, 
						() => { 
							Application.LoadLevel("TitleMenu");
						});
					
					break;
				case MENU_QUIT:
					Application.Quit();
					break;
			}
			break;
			
		}
	}
}
