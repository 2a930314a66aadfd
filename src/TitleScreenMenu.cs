/*
 * Title screen menus built on AbstractMenu: a save-slot prompt, a main menu and an options menu.
 * They are held as three rows of shared [menu, item] tables, with labels passed through MsgUtils.
 * Picking the slot opens the main menu, or in demo mode resets the save and starts play. Play
 * fades to the world map, or to the game scene in demo mode. The options toggle music and sound,
 * cycle the language, reset the save or go back.
 */
using System;
using UnityEngine;

public class TitleScreenMenu : AbstractMenu 
{	

	/// <summary>
	/// Each block of constants is one menu index followed by the item indices inside that menu.
	/// </summary>
	const int SLOT_MENU		= 0;
	const int SLOT_MENU_A 	= 0;
	const int SLOT_MENU_B 	= 1;
	const int SLOT_MENU_C 	= 2;
	
	const int MAIN_MENU		   = 1;
	const int MAIN_MENU_PLAY       = 0; 
	const int MAIN_MENU_OPTIONS    = 1; 
	const int MAIN_MENU_QUIT       = 2; 
	
	const int MENU_OPTIONS 		  = 2;
	const int MENU_OPTIONS_MUSIC 	  = 0;
	const int MENU_OPTIONS_SOUND 	  = 1;
	const int MENU_OPTIONS_LANGUAGE  	  = 2;
	const int MENU_OPTIONS_RESET   	  = 3;
	const int MENU_OPTIONS_BACK    	  = 4;
	
	protected override int PrepareMenuData() {
		// Rows are padded with empty strings to five columns, and menuLength gives each menu's
		// real size: 1, 3 and 5.
		menuLength = new int[] {1, 3, 5};
		menuItems  = new string[,] {{MsgUtils.I.Msg("PRESS SPACE"),    	"SLOT B"	 ,	"SLOT C"	, String.Empty			, String.Empty		 }, 
									{MsgUtils.I.Msg("PLAY"), 			MsgUtils.I.Msg("OPTIONS"), 	MsgUtils.I.Msg("EXIT"), String.Empty			, String.Empty		 }, 
									{MsgUtils.I.Msg("MUSIC"), 		MsgUtils.I.Msg("SOUND"), 	MsgUtils.I.Msg("LANGUAGE"), MsgUtils.I.Msg("RESET GAME"), MsgUtils.I.Msg("BACK") }, 
									};
		// The options row starts as null and is filled below with the current ON/OFF and language
		// texts, since UpdateMenu needs non-null flags.
		menuItemsFlags = new string[,] {{String.Empty, "0%", "0%", String.Empty, String.Empty},
										{String.Empty, String.Empty, String.Empty, String.Empty, String.Empty},
										{null, null, null, null, null}};
		
		menuItemsFlags[MENU_OPTIONS,MENU_OPTIONS_MUSIC] = (SoundManager.SM.MusicOn ? MsgUtils.I.Msg("ON") : MsgUtils.I.Msg("OFF"));
		menuItemsFlags[MENU_OPTIONS,MENU_OPTIONS_SOUND] = (SoundManager.SM.SoundOn ? MsgUtils.I.Msg("ON") : MsgUtils.I.Msg("OFF"));
		menuItemsFlags[MENU_OPTIONS,MENU_OPTIONS_LANGUAGE] = MsgUtils.I.Msg("LANG");
		menuItemsFlags[MENU_OPTIONS,MENU_OPTIONS_RESET] = (String.Empty);
		menuItemsFlags[MENU_OPTIONS,MENU_OPTIONS_BACK] = (String.Empty);
		
		return SLOT_MENU;
	}
	
	void DoPlay() {
		// This stops menu input during the scene fade.
		menuActive = false;
		SoundManager.SM.FadeVolumeTo(SoundManager.SM.GetSoundClip(SOUND_ID.Wind), 0f, 0.5f);	

		if(GameManager.GM.Demo) {
			// Demo mode always starts at the spaceship map and saves that choice before loading.
			GameManager.I.currentMap = MAP_ID.SPACE_SHIP;
			SaveGame.I.SaveCurrentMap();
			
			CameraFade.StartAlphaFade(Color.black, false, 2, 0, 
				() => { 
					Application.LoadLevel("GameScene");
			});
		}
		else {
			CameraFade.StartAlphaFade(Color.black, false, 2, 0, 
				() => { 
					Application.LoadLevel("WorldmapScene");
			});
		}
	}
	
	protected override void ProcessMenuAction(int currentMenuIdx, int currentMenuItemIdx) {
		switch(currentMenuIdx) {
		case MAIN_MENU:
			switch(currentMenuItemIdx) {
				case MAIN_MENU_PLAY:
					DoPlay();
					
					break;
				case MAIN_MENU_OPTIONS:
					ChangeMenu(MENU_OPTIONS);
					break;
				case MAIN_MENU_QUIT:
					Application.Quit();
					break;
			}
			break;
		case SLOT_MENU:
			// The slot menu has length 1, so only index 0 can reach this point.
			if(currentMenuItemIdx >= 0 && currentMenuItemIdx < SaveGame.MAX_SAVE_DATA) {

				if(GameManager.GM.Demo) {
					SaveGame.SG.Reset();
					GameManager.GM.currentMap = SaveGame.SG.GetSaveGame().lastMap;
					
					DoPlay();
				}
				else {
					// Rebuilding the tables refreshes the translated labels before the main menu
					// is drawn.
					PrepareMenuData ();
					ChangeMenu(MAIN_MENU);
				}
			}
			break;			
		case MENU_OPTIONS:
			switch(currentMenuItemIdx) {
				case MENU_OPTIONS_MUSIC:
					SoundManager.SM.MusicOn = !SoundManager.SM.MusicOn;
					// Only the changed flag is rewritten before the redraw, so the selection stays
					// on this item.
					menuItemsFlags[MENU_OPTIONS, MENU_OPTIONS_MUSIC] = SoundManager.SM.MusicOn ? MsgUtils.I.Msg("ON") : MsgUtils.I.Msg("OFF");
					UpdateMenu();
					break;
				case MENU_OPTIONS_SOUND:
					SoundManager.SM.SoundOn = !SoundManager.SM.SoundOn;
					menuItemsFlags[MENU_OPTIONS, MENU_OPTIONS_SOUND] = SoundManager.SM.SoundOn ? MsgUtils.I.Msg("ON") : MsgUtils.I.Msg("OFF");
					UpdateMenu();
					break;				
				case MENU_OPTIONS_LANGUAGE:
					// The current language's messages name the next language, so repeated presses
					// cycle through the languages.
					string nextLang = MsgUtils.I.Msg("LANG_NEXT");
					
					MsgUtils.I.LoadLanguage(nextLang);
					SaveGame.SG.GetSaveGame().language = nextLang;
					SaveGame.SG.Save();
					
					// UpdateMenu is used rather than ChangeMenu so the cursor stays on LANGUAGE
					// while all labels switch to the new language.
					PrepareMenuData();
					
					UpdateMenu();
					break;
				case MENU_OPTIONS_RESET:
					// After the reset, the language and sound settings are reloaded from the fresh
					// save data.
					SaveGame.SG.Reset();
					MsgUtils.I.LoadLanguage(SaveGame.SG.GetSaveGame().language);
					SoundManager.SM.MusicOn = SaveGame.SG.GetSaveGame().musicOn;
					SoundManager.SM.SoundOn = SaveGame.SG.GetSaveGame().soundOn;
					// Rebuilds the tables and redraws, as the language option does.
					PrepareMenuData();
					UpdateMenu();
					break;
				case MENU_OPTIONS_BACK:
					ChangeMenu(MAIN_MENU);
					break;
			}
			break;
		}
	
	}
}
