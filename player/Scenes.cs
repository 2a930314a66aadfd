// Plays the engine's part in place of Unity's scene files: each builder creates the objects its
// scene holds, with their components and the references an inspector would have set. Awake waits
// until the builder returns, so the fields set here are in place when the scripts wake.
using System;
using UnityEngine;

static class Scenes {
	const float GLOBE = 0.5f;	// radius of the world map's globe

	static GameObject mainCam;
	static GameObject guiCam;
	static GameObject gui;
	static GameObject textRoot;

	public static void Register() {
		Engine.RegisterScene("TitleMenu", TitleMenu);
		Engine.RegisterScene("WorldmapScene", WorldmapScene);
		Engine.RegisterScene("GameScene", GameScene);
	}

	static void TitleMenu() {
		Common<InputManager>();
		Prefabs.Child("TitleScreen", null).With(typeof(TitleScreen));
		Prefabs.Quad("Starfield").With(typeof(Starfield));
		Prefabs.Text("GUIVersion", textRoot, 12).With(typeof(GuiVersionTag));
		Menu<TitleScreenMenu>(false);
	}

	static void WorldmapScene() {
		InputWorldmap input = Common<InputWorldmap>();
		// a sprite for each level on the globe, at the point its worldmapPos turns towards the camera
		GameObject map = Prefabs.Child("Worldmap", null).With(typeof(Worldmap));
		foreach (MAP_ID id in Enum.GetValues(typeof(MAP_ID))) {
			LevelInfo li = LevelInfo.GetLevelInfo(id);
			if (li == null || li.nextMap == null) {
				continue;
			}
			GameObject sprite = Prefabs.Sprite(li.name, map).With(typeof(WorldmapSprite));
			sprite.GetComponent<WorldmapSprite>().mapID = id;
			Quaternion q = li.worldmapPos;
			sprite.transform.localPosition = new Quaternion(-q.x, -q.y, -q.z, q.w) * new Vector3(0, 0, -GLOBE);
			// LevelInfo has no entry for the FLAG_ ids MapFlag defaults to, so the flag takes its level's id
			Prefabs.Sprite("MapFlag", sprite).With(typeof(MapFlag)).GetComponent<MapFlag>().mapID = id;
			// the ship lands on GrassLand after the SpaceShip level and shakes the globe, its grandparent
			if (id == MAP_ID.GRASSLAND) {
				Prefabs.Sprite("MiniSpaceship", sprite).With(typeof(MiniSpaceship));
			}
		}
		Prefabs.Sun().transform.position = new Vector3(2, 2, 4);
		Prefabs.Quad("Starfield").With(typeof(Starfield));
		Prefabs.Child("GradientBackground", null).With(typeof(GradientBackground));
		Bar(ItemBar.ItemBarType.SAFE);
		input.menu = Menu<WorldMapMenu>(true).gameObject;
	}

	static void GameScene() {
		Common<InputGame>();
		mainCam.With(typeof(GuiCamera));
		mainCam.camera.orthographic = true;
		Prefabs.Child("Camera3D", null).With(typeof(Camera));
		Bar(ItemBar.ItemBarType.INVENTAR);
		Bar(ItemBar.ItemBarType.SAFE);
		Prefabs.Text("ItemBarText", textRoot, 12).With(typeof(ItemBarText));
		for (int i = 1; i <= 4; i++) {
			Bubble("SpeechBubble" + i);
		}
		Menu<IngameMenu>(true);
		Prefabs.Sprite("Aim").With(typeof(Aim));
		Prefabs.Child("GunUtils", null).With(typeof(GunUtils));
		Prefabs.Child("GameSim", null).With(typeof(GameSim));
		Prefabs.Child("BlockField", null).With(typeof(BlockField), typeof(BlockLevel));
		Prefabs.Child("GradientBackground", null).With(typeof(GradientBackground));
		Prefabs.Quad("Starfield").With(typeof(Starfield));
		Prefabs.Child("StarsAni", null).With(typeof(ParticleSystem), typeof(StarFieldGame));
		Prefabs.Child("EngineSound", null).AddComponent<AudioSource>().mute = true;
		Spaceship();
	}

	// the ship of the first level (SpaceShip) with its board computer; BlockLevel drops it on other maps
	static void Spaceship() {
		GameObject ship = Prefabs.Child("Spaceship", null);
		Prefabs.Sprite("CockpitBG", ship).With(typeof(SpaceshipCockpitBG));
		Prefabs.Sprite("CockpitFG", ship).With(typeof(SpaceshipCockpitFG));
		Prefabs.Sprite("CabinBG", ship).With(typeof(SpaceshipCabinBG));
		Prefabs.Sprite("CabinFG", ship).With(typeof(SpaceshipCabinFG));
		Prefabs.Sprite("CargoBG", ship).With(typeof(SpaceshipCargoBG));
		Prefabs.Sprite("CargoFGTex", ship).With(typeof(SpaceshipCargoFG));
		Prefabs.Sprite("CargoFGTex2", ship).With(typeof(SpaceshipCargoFG));
		Prefabs.Sprite("DriveFlame", ship).With(typeof(SpaceshipDriveFlame));
		Prefabs.Sprite("TutDisplay", ship).With(typeof(SpaceshipTutDisplay));
		GameObject lights = Prefabs.Child("Lights", ship);
		for (int i = 1; i <= 3; i++) {
			Prefabs.Sprite("Light" + i, lights).With(typeof(SpaceshipLight));
		}
		Prefabs.Child("LeakParticle", ship).With(typeof(ParticleSystem));
		Prefabs.Child("Sparks", ship).With(typeof(ParticleSystem));
		Prefabs.BoardComputer().transform.parent = ship.transform;
		GameObject press = Prefabs.Quad("PressSpaceBar", ship).With(typeof(AudioSource));
		press.GetComponent<AudioSource>().mute = true;
		Prefabs.Quad("Confirm", press);
		Prefabs.Quad("PreAlphaText", ship);
	}

	// what every scene holds: the game manager, the input scripts, the main camera and the GUI
	// (its camera, the root GuiCamera2 finds and the root the GUITexts hang under)
	static T Common<T>() where T : InputManager {
		Prefabs.Child("GameManager", null).With(typeof(GameManager));
		T input = Prefabs.Child("Input", null).With(typeof(InputGlobal), typeof(T)).GetComponent<T>();
		mainCam = Prefabs.Child("Main Camera", null).With(typeof(Camera));
		mainCam.tag = "MainCamera";
		guiCam = Prefabs.Child("GUICamera 2", null).With(typeof(Camera), typeof(GuiCamera2));
		guiCam.camera.orthographic = true;
		guiCam.camera.orthographicSize = 240;
		gui = Prefabs.Child("GUI", null);
		textRoot = Prefabs.Child("guiTextRoot", gui);
		textRoot.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
		Prefabs.Text("GUIFPS", textRoot, 12).With(typeof(GuiFPS)).guiText.enabled = false;
		return input;
	}

	// a text menu: its items are clones of the MenuItem prefab, laid out in a container whose two
	// placeholder children give the spacing
	static T Menu<T>(bool canBeToggled) where T : AbstractMenu {
		T menu = Prefabs.Child(typeof(T).Name, gui).AddComponent<T>();
		menu.guiCam = guiCam;
		menu.menuItemPrototype = (GameObject)Resources.Load("MenuItem");
		menu.container = Prefabs.Child("MenuContainer", textRoot);
		Prefabs.Child("Placeholder1", menu.container);
		Prefabs.Child("Placeholder2", menu.container).transform.localPosition = new Vector3(0, -40, 0);
		menu.canBeToggled = canBeToggled;
		if (canBeToggled) {
			menu.menuBg = Prefabs.Quad("MenuBg", gui);
		}
		return menu;
	}

	static void Bar(ItemBar.ItemBarType type) {
		GameObject bar = Prefabs.Sprite(type == ItemBar.ItemBarType.SAFE ? "ItemBarSafe" : "ItemBar", gui).With(typeof(ItemBar));
		bar.tag = "GUIOverlay";
		bar.GetComponent<ItemBar>().itemBarType = type;
		if (type == ItemBar.ItemBarType.SAFE) {
			Prefabs.Sprite("ItemBarSafeNum", bar);
		}
	}

	static void Bubble(string name) {
		GameObject go = Prefabs.Quad(name, gui).With(typeof(GuiSpeechBubble), typeof(GuiSpeechBubbleFollow));
		GuiSpeechBubble bubble = go.GetComponent<GuiSpeechBubble>();
		bubble.guiCam = guiCam;
		bubble.guiTextRoot = textRoot;
		bubble.bubbleTextPrototype = (GameObject)Resources.Load("BubbleText");
		bubble.bubbleConfirmPrototype = (GameObject)Resources.Load("BubbleConfirm");
		GuiSpeechBubbleFollow follow = go.GetComponent<GuiSpeechBubbleFollow>();
		follow.objCam = mainCam;
		follow.bubbleCam = guiCam;
	}
}
