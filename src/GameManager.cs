/*
 * Keeps one persistent game controller alive across scene loads and gathers the static helpers the
 * rest of the game reaches through it: level restart, delayed callbacks, pause, version text,
 * screenshots and GUI visibility. Awake claims the singleton, adds the save and sound components
 * and restores the language and last map from the save. Later lookups such as GetCurrentMapInfo
 * and GetCurrentTheme then resolve through currentMap into LevelInfo and the Theme table. Atlas
 * turns a 1-based frame number into UV corners on a shared texture, while LevelInfo, NextMap,
 * SaveMap and SafeObject hold per-map and saved-slot data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GameManager:
/// Handles methods for overall ingame control and contains related static variables.
/// Instanced once per game.
/// </summary>
public class GameManager : MonoBehaviour {

	/*********************** CONSTANTS */
	public const int version = 5;
	public const bool released = false; // demo can only be active if not true


	/*********************** MEMBERS */
	public static GameManager GM;
	public static GameManager I;								// singleton instance
	public PLATFORM platform;													// current platform the game runs on
	private static int screenshotCounter;								// screenshot counter for debugging
	/// <summary>
	/// Created empty by InitAnimations and null until that call, so reading it earlier throws.
	/// </summary>
	public static List<GameObject> aniWaterTop;

	public GAME_STATE state;
	public SoundManager soundManager;
	public MAP_ID currentMap;
	/// <summary>
	/// Set by RestartLevel before the scene reloads, and still true in the new scene because this
	/// object survives the load.
	/// </summary>
	public bool restarted;

	/// <summary>
	/// Holds the time scale in effect when Pause was last set to true, and is restored when Pause
	/// is set to false. It starts at 1, so unpausing without an earlier pause gives normal speed.
	/// </summary>
	private float oldTimeScale = 1.0f;
	private bool pause;
	/// <summary>
	/// Raw flag behind Demo, which also requires released to be false.
	/// </summary>
	private bool demo;

	/*************************  FUNCTIONS  */
	private static bool guiVisible = true;
	/// <summary>
	/// Loads the scene named GameScene by name. This manager is kept through the load by
	/// DontDestroyOnLoad, so its fields carry over.
	/// </summary>
	public static void StartLevel() {
		Application.LoadLevel("GameScene");
	}
	/// <summary>
	/// Runs the game-over sequence in order: mark the restart, notify CoreScript, stop the
	/// simulation, fade the music, play the game-over sound and board computer reaction, then fade
	/// to black. The reload is passed to the fade as its callback rather than called directly, so
	/// it waits until CameraFade invokes it.
	/// </summary>
	public static void RestartLevel() {
		GameManager.I.restarted = true;
		// DontRequireReceiver means no error is raised if nothing on CoreScript handles
		// NoticeGameOver.
		CoreScript.I.SendMessage("NoticeGameOver", SendMessageOptions.DontRequireReceiver);
		GameSim.I.StopLevel();
		SoundManager.SM.FadeOutMusic();
		SoundManager.I.PlaySound(SOUND_ID.GameOver, SOUND_ID.GameOver_vol, false);
		BoardComputer.ShowGameOverReaction(BoardComputer.EYEPOS.CENTER);
		CameraFade.StartAlphaFade( Color.black, false, 2.0f, 0.5f, ()=> {
			GameManager.StartLevel();
		});
	}
	
	/// <summary>
	/// Runs CallbackDelay as a coroutine on the persistent singleton, so the timer does not depend
	/// on the caller's object staying alive.
	/// </summary>
	public static void DelayCallback (float time, Action callback) {
		GameManager.GM.StartCoroutine(GameManager.GM.CallbackDelay(time, callback));
	}
	
	/// <summary>
	/// Builds a fresh LevelInfo from currentMap on every call. It is null for any MAP_ID that has
	/// no case in GetLevelInfo.
	/// </summary>
	public static LevelInfo GetCurrentMapInfo () {
		return LevelInfo.GetLevelInfo(GameManager.I.currentMap);
	}
		
	public static Theme GetCurrentTheme () {
		// The THEME_ID value cast to int is the position in Theme.themes, so the array order
		// decides the result. For maps built with the short LevelInfo constructor themeID is the
		// enum default, which picks index 0.
		return Theme.themes[(int)GameManager.GetCurrentMapInfo().themeID];
	}
	
	public static THEME_ID GetCurrentThemeID () {
		return GameManager.GetCurrentMapInfo().themeID;
	}

	public static void InitAnimations () {
		// Replaces any existing list, so earlier entries are dropped.
		GameManager.aniWaterTop = new List<GameObject>();
	}

	public static void CaptureScreenshot () {
		// The counter is padded to three digits: 7 gives Screenshot007.png, while 1000 and above
		// simply make a longer name. It is static and starts at 0 each run.
		string screenshotFilename = "Screenshot" + screenshotCounter.ToString("000") + ".png";
		Application.CaptureScreenshot(screenshotFilename);
		screenshotCounter++;
	}
	
	public static void ToggleGUI () {
		// Tagged objects are looked up at call time, so objects created after a toggle keep their
		// own visibility until the next toggle.
		GameObject[] go = GameObject.FindGameObjectsWithTag("GUIOverlay");
		// guiVisible is static and starts true, so the first call hides and the next one shows. It
		// is flipped once per call, before the loop, so every object gets the same value.
		guiVisible = !guiVisible;
		for (int i=0; i<go.Length; i++) {
			if (go[i].renderer != null) {
				go[i].renderer.enabled = guiVisible;
			}
			if (go[i].guiText != null) {
				go[i].guiText.enabled = guiVisible;
			}
			ItemBarBlock itemBarBlock = go[i].GetComponent<ItemBarBlock>();
			if (itemBarBlock != null) {
				// Item bar blocks are shown only when they hold an item, so showing the GUI again
				// leaves empty slots hidden. This runs after the generic renderer line and
				// overrides it for these objects.
				itemBarBlock.renderer.enabled = itemBarBlock.isItem && guiVisible;
			}
		}
	}

	public bool Pause {
		get {
			return pause;
		}
		// Pausing records the current timeScale and sets it to 0. Unpausing restores the recorded
		// value rather than forcing 1, so a slowed or sped-up game resumes at its old speed.
		set {
			pause = value;
			if (pause) {
				oldTimeScale = Time.timeScale;
				Time.timeScale = 0;
			} else {
				Time.timeScale = oldTimeScale;	
			}
		}
	}
	public bool Demo {
		get {
			// True only when demo was set and released is false. Because released is a constant,
			// setting Demo changes nothing in a build where released is true.
			return (demo && !released);
		}
		set {
			demo = value;
		}
	}
	
	public string Version {
		get {
			return "0.1." + version + ".2" + (!this.Demo ? "" : " (PRE-ALPHA DEMO)");
		}
	}

	/**************  INHERITED METHODS  */
	void Awake () {
		// Any later GameManager destroys its own object and returns before touching the statics or
		// adding components, so only the first instance lives on.
		if (GameManager.GM != null) {
			Destroy(gameObject);
			return;
		}

		// Keeps this object across Application.LoadLevel, which StartLevel and RestartLevel rely
		// on to keep the manager and its fields.
		DontDestroyOnLoad(gameObject);
		GameManager.GM = this;
		GameManager.I = this;

		// SaveGame must be added before the lines below read the save from it.
		gameObject.AddComponent<SaveGame>();
		MsgUtils.I.LoadLanguage(SaveGame.SG.GetSaveGame().language);
		gameObject.AddComponent<SoundManager>();
		state = GAME_STATE.INIT;
		// currentMap starts at the saved last map, so GetCurrentMapInfo and the theme lookups work
		// as soon as Awake finishes.
		currentMap = SaveGame.SG.GetSaveGame().lastMap;
	}
	
	// Callback delays implementation
	public IEnumerator CallbackDelay (float time, Action callback) {
		// WaitForSeconds counts scaled time, so the wait stretches while Time.timeScale is lowered
		// and stalls while Pause holds it at 0. The callback runs once, after the wait.
		yield return new WaitForSeconds(time);
		callback();
	}
	
	private IEnumerator UpdateWaterTop () {
		while (true) {
			int l = GameManager.aniWaterTop.Count;
			int i = 0;
			while (i < l) {
				i++;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
}

// Texture atlas class which helps addressing individual sprites or tiles
// on a big common texture atlas
public class Atlas {
	public int startX;	// offset when starting in left upper corner (pixel)
	public int startY;	// offset when starting in left upper corner (pixel)
	public int width;		// total sprite width in pixel (must be multiple of frameWidth)
	public int height;		// total sprite height in pixel (must be multiple of frameHeight)
	public int frameWidth;	// individual frame width in pixel
	public int frameHeight;	// individual frame height in pixel
	public int matWidth;	// material texture width
	public int matHeight;	// material texture height
	public int rows;		// number of frame rows
	public int cols;		// number of frame columns
	public int frameCount;	// number of total frames

	/// <summary>
	/// Amount SetCurrentFrame moves each UV edge inward, equal to 1/10240 of the texture. This
	/// shrinks each frame slightly, so its edges stay inside the frame rather than on the border it
	/// shares with its neighbour.
	/// </summary>
	public static float pixelEpsilon = 1.0f / 16.0f / 640;

	/// <summary>
	/// Zero-based row and column of the frame last passed to SetCurrentFrame.
	/// </summary>
	private int currentFrameRow;
	private int currentFrameCol;

	// cached uv coordinates for the whole atlas
	private float x1 = 0;
	/// <summary>
	/// Until SetCurrentFrame runs, the corner getters return the whole 0 to 1 texture.
	/// </summary>
	private float y1 = 0;
	private float x2 = 1;
	private float y2 = 1;

	/// <summary>
	/// cols and rows use integer division, so any remainder of width or height is dropped. TERRAIN,
	/// 256 by 256 with 16-pixel frames, gives 16 by 16 and 256 frames. SUN_EYES, 128 by 32 with 32
	/// by 16 frames, gives 4 columns, 2 rows and 8 frames. A frame size of 0 throws
	/// DivideByZeroException.
	/// </summary>
	public Atlas(int sX, int sY, int w, int h, int fW, int fH, int mw = 1024, int mh = 1024) {
		this.startX		= sX;
		this.startY		= sY;
		this.width		= w;
		this.height		= h;
		this.frameWidth	= fW;
		this.frameHeight= fH;
		this.matWidth	= mw;
		this.matHeight	= mh;
		this.cols		= Mathf.FloorToInt(width/frameWidth);
		this.rows		= Mathf.FloorToInt(height/frameHeight);
		this.frameCount = this.rows*this.cols;
	}

	/// <summary>
	/// Each call returns a new Atlas holding a pixel rectangle on the shared material. Every case
	/// here uses the default 1024 by 1024 material size. Any id without a case returns null.
	/// </summary>
	public static Atlas GetAtlas(ATLAS_ID id) {
		switch (id) {
			/***** MAPS */
			case ATLAS_ID.MINIMAP_WIDE:
				return new Atlas(0, 0, 768, 960, 192, 96);
			case ATLAS_ID.MINIMAP_BIG:
				return new Atlas(577, 0, 192, 960, 192, 192);
			case ATLAS_ID.MINIMAP_256:
				return new Atlas(768, 0, 256, 256, 128, 128);
			case ATLAS_ID.MINIMAP_CLOUDS:
				return new Atlas(768, 384, 128, 128, 64, 32);

			/***** TERRAIN */
			case ATLAS_ID.TERRAIN:
				return new Atlas(0, 0, 256, 256, 16, 16);
			case ATLAS_ID.TERRAIN_MINI:
				return new Atlas(256, 0, 128, 128, 8, 8);
			case ATLAS_ID.TOPDECO:
				return new Atlas(768, 0, 192, 128, 16, 16);
			case ATLAS_ID.DAMAGE:
				return new Atlas(256, 256, 160, 32, 16, 16);
			case ATLAS_ID.ITEMS:
				return new Atlas(384, 0, 128, 128, 16, 16);
			case ATLAS_ID.ITEMBAR:
				return new Atlas(256, 468, 184, 44, 184, 22);

			/***** CHARACTERS */
			case ATLAS_ID.PLAYER:
				return new Atlas(0, 0, 128, 80, 16, 16);
			case ATLAS_ID.CAPTAIN:
				return new Atlas(0, 80, 128, 80, 16, 16);
			case ATLAS_ID.COMMANDER:
				return new Atlas(0, 160, 128, 80, 16, 16);
			case ATLAS_ID.FUNKY:
				return new Atlas(0, 240, 128, 80, 16, 16);
			case ATLAS_ID.MECHANIC:
				return new Atlas(0, 320, 128, 96, 16, 16);
			case ATLAS_ID.LADY:
				return new Atlas(0, 416, 128, 80, 16, 16);
			case ATLAS_ID.BOARDCOMPUTER:
				return new Atlas(256, 0, 240, 64, 48, 16);
			case ATLAS_ID.BOARDCOMPUTER_MOBILE:
				return new Atlas(256, 64, 256, 64, 64, 64);
			case ATLAS_ID.WUTZI:
				return new Atlas(256, 224, 128, 32, 16, 16);
			case ATLAS_ID.DRONE:
				return new Atlas(256, 128, 128, 32, 16, 16);
			case ATLAS_ID.CLEANBOT:
				return new Atlas(256, 176, 128, 48, 16, 16);
			case ATLAS_ID.GUNDIAN:
				return new Atlas(512, 0, 128, 48, 16, 16);
			case ATLAS_ID.GUNDIAN_STONE:
				return new Atlas(512, 48, 128, 48, 16, 16);
			case ATLAS_ID.GUNDIAN_DECO:
				return new Atlas(512, 96, 128, 32, 16, 16);
			case ATLAS_ID.BIRD:
				return new Atlas(768, 0, 128, 16, 16, 16);
			case ATLAS_ID.BIRD_FLY:
				return new Atlas(768, 32, 128, 32, 32, 32);
			case ATLAS_ID.SUN:
				return new Atlas(768, 0, 128, 128, 128, 128);
			case ATLAS_ID.SUN_EYES:
				return new Atlas(896, 0, 128, 32, 32, 16);

			/***** ATTRIBUTES */
			case ATLAS_ID.ARMOR:
				return new Atlas(720, 16, 48, 48, 16, 16);
			case ATLAS_ID.POWER:
				return new Atlas(672, 0, 112, 16, 16, 8);
			case ATLAS_ID.BULLETS:
				return new Atlas(672, 64, 48, 8, 8, 8);

			/***** GUI */
			case ATLAS_ID.CROSSHAIR:
				return new Atlas(256, 288, 256, 32, 32, 32);
			case ATLAS_ID.COUNTDOWN:
				return new Atlas(512, 304, 32, 32, 32, 32);
			case ATLAS_ID.TOPLIMIT:
				return new Atlas(416, 256, 16, 32, 16, 32);
			case ATLAS_ID.EXPLOSION:
				return new Atlas(256, 272, 128, 16, 16, 16);
			case ATLAS_ID.SMOKE:
				return new Atlas(384, 272, 128, 16, 16, 16);
			case ATLAS_ID.ITEMBOXEDGE:
				return new Atlas(400, 112, 16, 16, 8, 8);
			case ATLAS_ID.DECO:
				return new Atlas(768, 128, 192, 128, 16, 16);
			case ATLAS_ID.MUZZLE_FLASH:
				return new Atlas(400, 272, 128, 16, 16, 16);
			/***** SpeechBubbles */
			case ATLAS_ID.SB_WHITE_NORMAL:
				return new Atlas(256, 320, 12, 12, 4, 4);
			case ATLAS_ID.SB_WHITE_TIP:
				return new Atlas(256, 320+12, 12, 12, 6, 6);
			case ATLAS_ID.SB_WHITE_THINK:
				return new Atlas(256+12, 320, 24, 24, 8, 8);
			case ATLAS_ID.SB_WHITE_THINK_TIP:
				return new Atlas(256+12+24, 320, 32, 24, 16, 12);
			case ATLAS_ID.SB_BLUE_NORMAL:
				return new Atlas(256, 320+24, 12, 12, 4, 4);
			case ATLAS_ID.SB_BLUE_TIP:
				return new Atlas(256, 320+24+12, 12, 12, 6, 6);
			case ATLAS_ID.SB_BLUE_THINK:
				return new Atlas(256+12, 320+24, 24, 24, 8, 8);
			case ATLAS_ID.SB_BLUE_THINK_TIP:
				return new Atlas(256+12+24, 320+24, 32, 24, 16, 12);
			case ATLAS_ID.SB_PINK_NORMAL:
				return new Atlas(256, 320+48, 12, 12, 4, 4);
			case ATLAS_ID.SB_PINK_TIP:
				return new Atlas(256, 320+48+12, 12, 12, 6, 6);
			case ATLAS_ID.SB_PINK_THINK:
				return new Atlas(256+12, 320+48, 24, 24, 8, 8);
			case ATLAS_ID.SB_PINK_THINK_TIP:
				return new Atlas(256+12+24, 320+48, 32, 24, 16, 12);
				
			/***** SPACESHIP */
			case ATLAS_ID.SPACESHIP_CARGO:
				return new Atlas(0, 512, 544, 208, 272, 208);
			case ATLAS_ID.SPACESHIP_CABIN:
				return new Atlas(544, 512, 144, 320, 144, 160);
			case ATLAS_ID.SPACESHIP_COCKPIT:
				return new Atlas(688, 512, 128, 160, 128, 80);
			case ATLAS_ID.SPACESHIP_DRIVEFLAME:
				return new Atlas(816, 512, 80, 96, 80, 48);
			case ATLAS_ID.SPACESHIP_LIGHT:
				return new Atlas(544, 672, 144, 160, 144, 160);
			case ATLAS_ID.SHIP_DAMAGE:
				return new Atlas(688, 592, 48, 16, 16, 16);

			/***** NEW PIXEL GRAPHICS */
			case ATLAS_ID.TUTORIAL_DISPLAY:
				return new Atlas(0, 720, 480, 192, 160, 64);
			case ATLAS_ID.TERRAIN_BG:
				return new Atlas(0, 256, 256, 256, 16, 16);
			case ATLAS_ID.TOPDECO_SPECIAL:
				return new Atlas(928, 128, 96, 128, 16, 16);
			case ATLAS_ID.BUTTON_SPACE:
				return new Atlas(432, 280, 28, 8, 28, 8);
			case ATLAS_ID.BUTTON_NEXT:
				return new Atlas(324, 320, 6, 24, 6, 8);
			case ATLAS_ID.SHIP_FRONT:
				return new Atlas(0, 912, 448, 112, 448, 112);
			case ATLAS_ID.EMOS:
				return new Atlas(720, 64, 48, 16, 16, 16);
			case ATLAS_ID.MINI_SPACESHIP:
				return new Atlas(768, 256, 256, 64, 128, 64);
			case ATLAS_ID.NUMBERS:
				return new Atlas(432, 256, 30, 12, 6, 6);
			case ATLAS_ID.DECO_TREE:
				return new Atlas(960, 0, 64, 128, 16, 16);
			case ATLAS_ID.MANUAL:
				return new Atlas(512, 832, 256, 96, 256, 48);
			case ATLAS_ID.MANUAL_LINES:
				return new Atlas(512, 880, 256, 48, 256, 48);
			case ATLAS_ID.MANUAL_TEXT:
				return new Atlas(512+32, 832, 192, 48, 64, 48);
			case ATLAS_ID.MANUAL_NUM:
				return new Atlas(512+32, 848, 192, 32, 48, 32);

		}
		return null;
	}

	// Return frame row of the from top to bottom
	public int GetFrameRow (int frame) {
		// Frames are numbered from 1 here: with 16 columns, frame 1 is row 0 and frame 17 is row
		// 1.
		return (frame - 1) / this.cols;
	}

	// Return frame column of the from left to right
	public int GetFrameColumn (int frame) {
		// Also 1-based: with 16 columns, frames 1 and 17 are both column 0 and frame 16 is column
		// 15.
		return (frame - 1) % this.cols;
	}

	// return frame number from rowth row and columnth column
	public int FrameIdxFromRowAndCol(int row, int column) {
		// Unlike the getters around it, this returns a 0-based index and wraps row and column by
		// the grid size. With 16 rows and 16 columns, row 17 and column 3 give 1*16+3 = 19.
		return (row % this.rows) * this.cols + (column % this.cols);
	}

	// Return the row number for a given frame
	public int GetRowFromFrameIdx (int frame) {
		// Gives the same result as GetFrameRow. SetCurrentFrame uses this pair.
		return (frame - 1) / this.cols;
	}

	// Return the column number for a given frame
	public int GetColFromFrameIdx (int frame) {
		return (frame - 1) % this.cols;
	}

	//Calculate the UVs for the rows and columns of the frame:
	public void SetCurrentFrame (int frame, bool applyEpsilon = true) {
		// Calculate all the texture coordinates outside the update for faster calculations
		currentFrameCol	= GetColFromFrameIdx(frame);
		currentFrameRow	= GetRowFromFrameIdx(frame);
		// With applyEpsilon false, the UVs land exactly on the frame borders.
		float eps = applyEpsilon ? pixelEpsilon : 0;
		// Worked with TERRAIN (start 0,0, 16-pixel frames, 1024 material) and frame 18: column 1
		// and row 1, so x1 = 16/1024 + eps = 0.015625 + eps and x2 = 32/1024 - eps = 0.03125 -
		// eps.
		x1			= (float)(this.startX + (this.currentFrameCol   ) * this.frameWidth)  / (float)this.matWidth  + eps;
		x2			= (float)(this.startX + (this.currentFrameCol + 1) * this.frameWidth)  / (float)this.matWidth  - eps;
		// Atlas rows count down from the top of the texture while UV v grows upward, so y is
		// flipped with 1 minus. For the same frame, y1 = 1 - 32/1024 + eps = 0.96875 + eps at the
		// bottom edge and y2 = 1 - 16/1024 - eps = 0.984375 - eps at the top.
		y1			= 1.0f -  (float)(this.startY + (this.currentFrameRow + 1) * this.frameHeight) / (float)this.matHeight + eps;
		y2			= 1.0f -  (float)(this.startY + (this.currentFrameRow)   * this.frameHeight) / (float)this.matHeight - eps;
	}
	
	// Get the UV coordinates for the lower left pixel corner:
	public Vector2 GetLowerLeftUV () {
		// These four getters return the corners cached by the last SetCurrentFrame, or the
		// full-texture defaults before any call.
		return new Vector2(x1, y1);
	}

	// Get the UV coordinates for the upper right pixel corner:
	public Vector2 GetUpperRightUV () {
		return new Vector2(x2, y2);
	}

	// Get the UV coordinates for the lower right pixel corner:
	public Vector2 GetLowerRightUV () {
		return new Vector2(x2, y1);
	}

	// Get the UV coordinates for the upper left pixel corner:
	public Vector2 GetUpperLeftUV () {
		return new Vector2(x1, y2);
	}
}

/*************************  THEME  */
public class Theme {
	public Color color1;
	public Color color2;
	public Color fog;
	public float fogDensity;

	/// <summary>
	/// GetCurrentTheme indexes these nine entries with a THEME_ID cast to int, so reordering them
	/// changes which colours each id yields.
	/// </summary>
	public static Theme[] themes = new Theme[]{
		/******************************** Daytime */
		// Day
		new Theme("1994c9", "97eefc", "3eb1d8", 1.5f),
		// Night
		new Theme("133663", "010a19", "041a3b", 3.8f),

		/******************************** Map related */
		// Dawn
		new Theme("d37bcb", "ddaa7c", "c460f7", 1.5f),
		// Sunset
		new Theme("de3909", "f1e696", "e96910", 1.1f),
		// Dusk
		new Theme("5ba5fb", "a179fe", "5761ab", 1.5f),
		// Water
		new Theme("098bc5", "51b9e2", "219bcf", 1.1f),
		// Desert
		new Theme("0d8fc7", "f5bd53", "6ea296", 1.1f),
		// Lava
		new Theme("51200a", "9e2e00", "81391a", 1.15f),
		
		/******************************** Space */
		// Space
		new Theme("000611", "021222", "041b47", 1.1f)
		
	};
		
	/// <summary>
	/// The three colours are parsed from hex strings by SpriteUtils.HexToColor, and fogDensity is
	/// stored as given.
	/// </summary>
	public Theme (string c1, string c2, string f, float fogDens) {
		color1 = SpriteUtils.HexToColor(c1, 1);
		color2 = SpriteUtils.HexToColor(c2, 1);
		fog    = SpriteUtils.HexToColor(f, 1);
		fogDensity = fogDens;
	}
}

/*************************  LEVELINFO  */
// Basic minimap specific level information
public class LevelInfo {
	public string name;
	public int miniMapFrame;
	public ATLAS_ID atlasID;
	public THEME_ID themeID;
	public string musicID;
	public Quaternion worldmapPos;
	public NextMap nextMap;
	public Vector2 flagPos;
	public float sunScale;
	
	/// <summary>
	/// Short form for minimap objects that are not levels. themeID, musicID, nextMap and the other
	/// fields keep their language defaults, so sunScale is 0 here, while the long form defaults it
	/// to 1.
	/// </summary>
	public LevelInfo (string n, int mmFrame, ATLAS_ID aID) {
		name = n;
		miniMapFrame = mmFrame;
		atlasID = aID;
	}
	
	public LevelInfo (string n, int mmFrame, ATLAS_ID aID, THEME_ID tID, string mID, Quaternion wmPos, NextMap nMap, Vector2 fPos, float sunScale = 1) {
		name = n;
		miniMapFrame = mmFrame;
		atlasID = aID;
		themeID = tID;
		musicID = mID;
		worldmapPos = wmPos;
		nextMap = nMap;
		flagPos = fPos;
		this.sunScale = sunScale;
	}
	
	/// <summary>
	/// Every call builds a new LevelInfo, and ids without a case return null. miniMapFrame counts
	/// frames in the atlas named by atlasID. MINIMAP_WIDE, for example, has 4 columns and 10 rows
	/// of 192 by 96 frames.
	/// </summary>
	public static LevelInfo GetLevelInfo (MAP_ID id) {
		switch (id) {
			/***** SKYFULL_ORBIT */
			case MAP_ID.SPACE_SHIP:
				// NextMap arguments run left, right, top, bottom, with NONE where no map adjoins.
				// From SPACE_SHIP only the right side leads on, to GRASSLAND.
				return new LevelInfo("SpaceShip",	21, ATLAS_ID.MINIMAP_WIDE, THEME_ID.DeepSpace, MUSIC_ID.SPACESHIP,
				new Quaternion(-0.271954f,	-0.540488f, -0.182554f,	0.774976f),
				new NextMap(MAP_ID.NONE, MAP_ID.GRASSLAND, MAP_ID.NONE, MAP_ID.NONE), new Vector2(0.744f,  -0.126f) , 0.01f);
				
			/***** LOWLANDS */
			// Grass Flats
			case MAP_ID.GRASSLAND:
				// Links are written per side in each entry, so a two-way path needs both entries.
				// GRASSLAND points right to STONE_VILLAGE, and STONE_VILLAGE points left back to
				// GRASSLAND.
				return new LevelInfo("GrassLand",	1, ATLAS_ID.MINIMAP_WIDE, THEME_ID.Day, MUSIC_ID.DAY,
				new Quaternion(-0.1236956f,	-0.1805955f, 0.01724579f, 0.9755958f),
				new NextMap(MAP_ID.SPACE_SHIP, MAP_ID.STONE_VILLAGE, MAP_ID.NONE, MAP_ID.NONE), new Vector2(0.834f,  0.165f) );
		
		case MAP_ID.STONE_VILLAGE:
			return new LevelInfo("StoneVillage", 9,  ATLAS_ID.MINIMAP_WIDE, THEME_ID.Dusk, MUSIC_ID.SUNSET,
				new Quaternion(-0.225807f,	0.17676f,	0.037471f,	0.957269f),
				new NextMap(MAP_ID.GRASSLAND, MAP_ID.NONE, MAP_ID.NONE, MAP_ID.NONE), new Vector2(0.791f,  0.165f), 2.3f);
		
		/***** SAKURA_VALLEY */
		case MAP_ID.SAKURA_VALLEY:
			return new LevelInfo("SakuraValley",2, ATLAS_ID.MINIMAP_WIDE, THEME_ID.Dawn, MUSIC_ID.DAY,
				new Quaternion(-0.511971f,	0.4369621f,	0.01801129f,	0.7393413f),
				new NextMap(MAP_ID.RAINBOW_STAIRS, MAP_ID.NONE, MAP_ID.NONE, MAP_ID.CLIFFY_STEPS), new Vector2(0.877f,  0.165f) );
				
		/***** WATER_ISLAND */
		case MAP_ID.WATER_ISLAND:
			return new LevelInfo("WaterIsland",	14, ATLAS_ID.MINIMAP_WIDE, THEME_ID.Night, MUSIC_ID.NIGHT,
				new Quaternion(0.1810153f,	-0.2305354f, -0.03097103f, 0.9687036f),
				new NextMap(MAP_ID.JUNGLE, MAP_ID.NONE, MAP_ID.GRASSLAND, MAP_ID.VULCANO), new Vector2(0.917f,  0.083f) );

		/***** DESERT_RUINS */
		case MAP_ID.DESERT_RUINS:
			return new LevelInfo("DesertRuins",	5, ATLAS_ID.MINIMAP_WIDE, THEME_ID.Sand, MUSIC_ID.DAY,
				new Quaternion(0.6333134f,	0.5543895f, -0.04092456f, 0.538416f),
				new NextMap(MAP_ID.ROCKY_PILLARS, MAP_ID.NONE, MAP_ID.NONE, MAP_ID.NONE), new Vector2(0.834f,  0.167f));
		case MAP_ID.ROCKY_PILLARS:
			return new LevelInfo("RockyPillars",9, ATLAS_ID.MINIMAP_WIDE, THEME_ID.Dusk, MUSIC_ID.SUNSET,
				new Quaternion(0.07973961f, 0.3529721f, 0.1353339f, 0.9225894f),
				new NextMap(MAP_ID.CLIFFY_STEPS, MAP_ID.DESERT_RUINS, MAP_ID.NONE, MAP_ID.NONE), new Vector2(0.791f,  0.165f));
		
		/***** JUNGLE */
		case MAP_ID.JUNGLE:
			return new LevelInfo("Jungle",		13, ATLAS_ID.MINIMAP_WIDE, THEME_ID.Sunset, MUSIC_ID.SUNSET,
				new Quaternion(0.2459208f,	-0.7206299f, -0.02045747f, 0.6479174f),
				new NextMap(MAP_ID.NONE, MAP_ID.WATER_ISLAND, MAP_ID.NONE, MAP_ID.NONE), new Vector2(0.792f,  -0.084f));
				
		/***** VULCANO */
		case MAP_ID.VULCANO:
			return new LevelInfo("LavaCastle",	26, ATLAS_ID.MINIMAP_WIDE, THEME_ID.Lava, MUSIC_ID.LAVA,
				new Quaternion(0.2765014f,	-0.3382119f, -0.03260333f, 0.8989421f),
				new NextMap(MAP_ID.NONE, MAP_ID.NONE, MAP_ID.WATER_ISLAND, MAP_ID.NONE), new Vector2(0.755f,  0.167f));
				
		/***** RAINBOW_STAIRS */
		case MAP_ID.RAINBOW_STAIRS:
			return new LevelInfo("RainbowStairs",	1, ATLAS_ID.MINIMAP_BIG, THEME_ID.Day, MUSIC_ID.DAY,
				new Quaternion(-0.4428025f,	-0.1400494f, 0.07425138f, 0.8824958f),
				new NextMap(MAP_ID.NONE, MAP_ID.SAKURA_VALLEY, MAP_ID.NONE, MAP_ID.GRASSLAND), new Vector2(0.744f,  -0.126f) );
				
		/***** CLIFFY_STEPS */
		case MAP_ID.CLIFFY_STEPS:
			return new LevelInfo("CliffySteps", 2, ATLAS_ID.MINIMAP_BIG, THEME_ID.Day, MUSIC_ID.DAY,
				new Quaternion(-0.107975f,	0.08964884f, 0.04968444f, 0.9888559f),
				new NextMap(MAP_ID.GRASSLAND, MAP_ID.ROCKY_PILLARS, MAP_ID.SAKURA_VALLEY, MAP_ID.NONE), new Vector2(0.87f,  0.25f) );

		/***** NON-LEVEL MINIMAP OBJS */
		// SUN
		case MAP_ID.SUN:
			// MINIMAP_256 is 2 by 2 frames of 128 pixels, so frames 1 and 3 are the left column's
			// upper and lower cells.
			return new LevelInfo("Sun",	1, ATLAS_ID.MINIMAP_256);
		// MOON
		case MAP_ID.MOON:
			return new LevelInfo("Moon",	3, ATLAS_ID.MINIMAP_256);
		// CLOUD 1
		case MAP_ID.CLOUD_1:
			// MINIMAP_CLOUDS is 2 columns by 4 rows of 64 by 32 frames, so frames 1 to 5 fall in
			// rows 0 to 2.
			return new LevelInfo("Cloud_1", 1, ATLAS_ID.MINIMAP_CLOUDS);
		// CLOUD 2
		case MAP_ID.CLOUD_2:
			return new LevelInfo("Cloud_2", 2, ATLAS_ID.MINIMAP_CLOUDS);
		// CLOUD 3
		case MAP_ID.CLOUD_3:
			return new LevelInfo("Cloud_3", 3, ATLAS_ID.MINIMAP_CLOUDS);
		// CLOUD 4
		case MAP_ID.CLOUD_4:
			return new LevelInfo("Cloud_4", 4, ATLAS_ID.MINIMAP_CLOUDS);
		// CLOUD 5
		case MAP_ID.CLOUD_5:
			return new LevelInfo("Cloud_5", 5, ATLAS_ID.MINIMAP_CLOUDS);
		}
		return null;
	}
}

/*************************  NextMap  */
// Simple information on next maps from any side
public class NextMap {
	/// <summary>
	/// A side set to MAP_ID.NONE has no neighbouring map.
	/// </summary>
	public MAP_ID left;
	public MAP_ID right;
	public MAP_ID top;
	public MAP_ID bottom;

	public NextMap (MAP_ID l, MAP_ID r, MAP_ID t, MAP_ID b) {
		left = l;
		right = r;
		top = t;
		bottom = b;
	}
}


/*************************  SAVEMAP  */
// Map properties that need to be saved
public class SaveMap {
	public bool isLocked;			// map has not yet been entered = locked
	public bool primary;			// map has all items
	public bool secondary;			// map has all secondary items
}

/// <summary>
/// Marked serializable so SaveData can hold it. An empty item-bar slot is written as type NONE,
/// tile 0 and a null shape, as the SaveData constructor does.
/// </summary>
[Serializable]
public class SafeObject {
	public BLOCK_TYPE type = BLOCK_TYPE.NONE;
	public int tileID = 0;
	public int[][] shape = null;
	public SafeObject (BLOCK_TYPE type, int tileID, int[][] shape) {
		this.type = type;
		this.tileID = tileID;
		this.shape = shape;
	}
}
