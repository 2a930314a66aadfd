using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BlockLevel : MonoBehaviour {
	public static BlockLevel BL;
	public static BlockLevel I;
	
	public static Cell[,] grid;
	public static Cell[,] gridBG;
	public static TileInfo[] tileInfo;
	public static List<LevelObject> levelObjects;
	
	public TextAsset levelString;
	public XMLNode levelXML;
	
	public int mapWidth;	
	
	public Camera camera3D;
	
	// visual
	public static DECO_TYPE decoType = DECO_TYPE.WOODLAND;
	
	public static Vector3 cameraPos;
	public static float camSize;
	public static Vector2 itemOffset;
	public static float fogDensity;
	int mapBGOffset = 320;
	
	XMLNode mapXML;
	public XMLNode mapBGXML;
	XMLNode gunsXML;
		
	string levelScript;
	public static Cell GetCell (int x, int y) {
		return grid[x, y];
	}
	public static Cell GetBGCell (int x, int y) {
		return gridBG[x, y];
	}
	public static TileInfo GetTypeInfo (int tileID) {
		return tileInfo[tileID-1];
	}
	public static BLOCK_TYPE GetBlockType (GameObject go) {
		return GetBlockType(go, 0, 0);
	}	
	public static BLOCK_TYPE GetBlockType (GameObject go, int offsetX, int offsetY) {
		Block block = go.GetComponent<Block>();
		return grid[block.GetGX()+offsetX, block.GetGY()+offsetY].type;
	}
	public static void InitTileInfos () {
		TextAsset tilesFile = (TextAsset)Resources.Load("Maps/tiles", typeof(TextAsset));
		XMLParser xml = new XMLParser();
		XMLNode tileXML = xml.Parse(tilesFile.text);
		
		int tileCount = tileXML.GetNodeList("tileset>0>tile").Count;
		tileInfo = new TileInfo[256];
        for (int i = 0; i < tileCount; ++i)
		{
			var id = int.Parse(tileXML.GetValue("tileset>0>tile>" + i + ">@id"));
			tileInfo[id] = new TileInfo() {
				name = tileXML.GetValue("tileset>0>tile>" + i + ">@comment"),
				allowBottomTopping = "1" == tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>0>@value"),
				deco = int.Parse(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>1>@value")),
				hp = int.Parse(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>2>@value")),
				shade = int.Parse(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>3>@value")),
				topping = "1" == tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>4>@value"),
				type = (BLOCK_TYPE)int.Parse(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>5>@value")),
				variations = int.Parse(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>6>@value")),
				colVar1 = SpriteUtils.HexToColor(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>7>@value"), 1),
				colVar2 = SpriteUtils.HexToColor(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>8>@value"), 1),
				colVar3 = SpriteUtils.HexToColor(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>9>@value"), 1),
				
				trans = (RENDER_MODE)int.Parse(tileXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>10>@value"))
			};
		}
	}
	
	XMLNode GetLayer (string id) {
		int count = levelXML.GetNodeList("map>0>layer").Count;
		
		for (int i = 0; i < count; ++i)
		{
			if (levelXML.GetValue("map>0>layer>" + i + ">@name") == id) {
				return levelXML.GetNode("map>0>layer>" + i);
			}
		}
		
		return null;
	}
	XMLNode GetNode (string id) {
		int count = levelXML.GetNodeList("map>0>objectgroup").Count;
		
		for (int i = 0; i < count; ++i)
		{
			if (levelXML.GetValue("map>0>objectgroup>" + i + ">@name") == id) {
				return levelXML.GetNode("map>0>objectgroup>" + i);
			}
		}
		
		return null;
	}
	
	Cell GetNewMapCellAt(int x, int y) {		
		var cell = new Cell();
		
		int tileID = int.Parse(mapXML.GetValue ("data>0>tile>" + (y*mapWidth+x) + ">@gid"));
		
		BLOCK_TYPE type = BLOCK_TYPE.NONE;
		int id = -1;
		if (tileID >= 256 && tileID <= 320) {
			id = tileID-256;
			type = BLOCK_TYPE.ITEM;
			
		} else if (tileID > 0) {
			id = tileID;
			type = tileInfo[tileID-1].type;
		}
		
		cell.tileID = id;
		cell.type = type;
		
		return cell;
	}
	
	Cell GetNewMapBGCellAt(int x, int y) {		
		var cell = new Cell();		
		
		int tileID = int.Parse(mapBGXML.GetValue ("data>0>tile>" + (y*mapWidth+x) + ">@gid"));
		
		BLOCK_TYPE type = BLOCK_TYPE.NONE;
		int id = -1;
		if (tileID > 0) {
			id = tileID - mapBGOffset;
			type = BLOCK_TYPE.FLOAT;
		}
		
		cell.tileID = id;
		cell.type = type;
		
		return cell;
	}
	
	Cell GetNewGunCellAt(int x, int y) {
		Cell cell = null;
		
		int count = gunsXML.GetNodeList("object").Count;
		
		for (int i = 0; i < count; ++i)
		{
			int posx = (int)Mathf.Round(float.Parse(gunsXML.GetValue ("object>"+i+">@x")) / Block.PIXEL_SIZE);
			int posy = (int)Mathf.Round(float.Parse(gunsXML.GetValue ("object>"+i+">@y")) / Block.PIXEL_SIZE - 1);
			
			if (x == posx && y == posy) {
				int id = int.Parse(gunsXML.GetValue ("object>"+i+">@gid"));
				cell = new Cell();
				cell.type = BLOCK_TYPE.GUN;
				cell.gunInitObj = new GunInitObj();
				
				if (gunsXML.GetValue("object>"+i+">@name") != null) {
					string label = gunsXML.GetValue("object>"+i+">@name");
					cell.gunInitObj.label = label;
				}
				
				switch (id) 
				{
					case (int)FRAME.GUN:
						cell.gunInitObj.charType = CHAR_TYPE.GUNCHAR;
						break;
					case (int)FRAME.GUNDIAN:
						cell.gunInitObj.charType = CHAR_TYPE.GUNDIAN;
						break;
					case (int)FRAME.DRONE:
						cell.gunInitObj.charType = CHAR_TYPE.DRONE;
						break;
					case (int)FRAME.WUTZI:
						cell.gunInitObj.charType = CHAR_TYPE.WUTZI;
						break;
					case (int)FRAME.CLEANBOT:
						cell.gunInitObj.charType = CHAR_TYPE.CLEANBOT;
						break;
				}
				
				int props = gunsXML.GetNodeList("object>"+i+">properties>0>property").Count;
				for (int p = 0; p < props; ++p)
				{
					string val = gunsXML.GetValue ("object>"+i+">properties>0>property>" + p + ">@value");
					var propName = gunsXML.GetValue("object>"+i+">properties>0>property>" + p + ">@name");
					switch (propName)
					{
						case "prison": cell.gunInitObj.inPrison = true; break;
						case "hp": cell.gunInitObj.hp = 1+int.Parse(val); break;
						case "power": cell.gunInitObj.power = 1+int.Parse(val); break;
						case "range": cell.gunInitObj.fireRange = int.Parse(val); break;
						case "angle": {
							if (val.IndexOf(',') != -1) {
								cell.gunInitObj.angleStart = int.Parse(val.Split(',')[0])+1;
								cell.gunInitObj.angleEnd = int.Parse(val.Split(',')[1])+1;
							} else {
								cell.gunInitObj.angleStart = int.Parse(val)+1;
								cell.gunInitObj.angleEnd = int.Parse(val)+1;
							}
						} break;
						case "loot": cell.gunInitObj.loot = int.Parse(val); break;
						case "holdOnActivation": cell.gunInitObj.holdOnActivation = true; break;
						case "subType": cell.gunInitObj.charSubType = (CHAR_SUBTYPE)Enum.Parse(typeof(CHAR_SUBTYPE), val); break;
					}
				}
			}
		}
		
		return cell;
	}
	
	void AddBackstage(string id, int gridHeight) {
		XMLNode bgNode = GetNode(id);		
		int minGid = 320 + 8;	// max tilecount
		
		if (id == "Foreground") {
			minGid = 320;
		}
		
		if (bgNode.GetNodeList("object") != null) {
			int objectNum = bgNode.GetNodeList("object").Count;
			for (int i = 0; i < objectNum; ++i)
			{
				if (bgNode.GetValue("object>" + i + ">@type") == "Cloud") {
					GameObject go = (GameObject)Instantiate(Resources.Load("Cloud"));
					go.transform.parent = transform;
					float zPos = 3f;
					float xOffset = 0;
					float yOffset = 4f;
					
					int count = bgNode.GetNodeList("object>" + i + ">properties>0>property").Count;
					for (int p = 0; p < count; ++p)
					{
						switch (bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@name"))
						{
							case("z"): 
								zPos = float.Parse(bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value"));
								break;
							case("xOffset"): 
								xOffset = float.Parse(bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value"));
								break;
							case("yOffset"): 
								yOffset += float.Parse(bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value"));
								break;
							case("scroll"):
								go.GetComponent<Cloud>().StartScrolling(float.Parse(bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value")));
								break;
						}
					}
					
					if (id == "Foreground") {
						yOffset = 7.6f;
					}
					
					go.transform.position = new Vector3(int.Parse(bgNode.GetValue("object>" + i + ">@x")) / Block.PIXEL_SIZE + xOffset, gridHeight - int.Parse(bgNode.GetValue("object>" + i + ">@y")) / Block.PIXEL_SIZE + yOffset, zPos);
					go.GetComponent<Cloud>().frame = int.Parse(bgNode.GetValue("object>" + i + ">@gid")) - minGid;
				
				} else if (bgNode.GetValue("object>" + i + ">@type") == "Sun") {
					GameObject go = (GameObject)Instantiate(Resources.Load(GunUtils.I.PATH + "Sun"));
					go.transform.parent = transform;
					int count = bgNode.GetNodeList("object>" + i + ">properties>0>property").Count;
					float zPos = 20f;
					float xOffset = 0;
					float yOffset = 0;
					for (int p = 0; p < count; ++p)
					{
						switch (bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@name"))
						{
							case("z"): 
								zPos = float.Parse(bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value"));
								break;
							case("xOffset"): 
								xOffset = float.Parse(bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value"));
								break;
							case("yOffset"): 
								yOffset = float.Parse(bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value"));
								break;
							case("eyeposZ"):
								go.GetComponent<Sun>().eyeposZ = float.Parse(bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value"));
								break;
							case("lookAt"):
								go.GetComponent<Sun>().mainEyeDir = (Sun.EYEPOS)Enum.Parse(typeof(Sun.EYEPOS), bgNode.GetValue("object>" + i + ">properties>0>property>" + p + ">@value"));
								break;
						}
					}
					// corresponding scaling
					int scale = int.Parse(bgNode.GetValue("object>" + i + ">@width")) / Block.PIXEL_SIZE;
					go.transform.localScale = new Vector3(scale, scale, 1);
					go.transform.position = new Vector3(int.Parse(bgNode.GetValue("object>" + i + ">@x")) / Block.PIXEL_SIZE + xOffset, gridHeight - int.Parse(bgNode.GetValue("object>" + i + ">@y")) / Block.PIXEL_SIZE + yOffset, zPos);
				}
			}		
		}
	}
	
	void Awake () {
		BL = this;
		I = this;
		
		levelString = (TextAsset)Resources.Load (("Maps/" + GameManager.GetCurrentMapInfo().name), typeof (TextAsset));
		levelScript = null;		
		
		camera3D = GameObject.Find("Camera3D").camera;
		
		GuiSpeechBubble.list = new List<GameObject>();
		Item.items = new List<GameObject>();
		Trajectory.locked = false;
		
		Camera.main.transparencySortMode = TransparencySortMode.Orthographic;
		// corresponding cam zoom
		camSize = 11.25f;
		cameraPos = new Vector3(21.01f, 13.23f, -19.40789f);
		itemOffset = new Vector2(11.6f, 21.3f);
					
		// Ver. 6 Mar. 2012
		BlockField.SetGridDim(40, 23);
		
		// sets camsize depending on screen aspect
		float aspect = Camera.main.aspect;
		if (aspect == 4.0f/3) {
			Debug.Log("4:3 / iPad");
			BlockField.SetGridDim(30, 23);
#if UNITY_IPHONE
			camSize = 11.172f;
#else
			camSize = 11.256f;
#endif
			cameraPos = new Vector3(16.02f, 13.23f, -19.42587f);
			
		} else if (aspect == 3.0f/2) {
			BlockField.SetGridDim(34, 23);
			cameraPos = new Vector3(17.82446f, 13.19f, -19.41352f);
			
		} else if (aspect == 1.6f) {
			BlockField.SetGridDim(36, 23);
			cameraPos = new Vector3(19.015f, 13.23f, -19.40757f);
			camSize = 11.254f;
			
		} else if (aspect == 16.0f/9) {
			BlockField.SetGridDim(40, 23);
			cameraPos = new Vector3(21.01f, 13.23f, -19.40789f);
			camSize = 11.25f;				
		
		// 960x544
		} else if (Screen.width == 960 && Screen.height == 544) {
			BlockField.SetGridDim(40, 23);
			cameraPos = new Vector3(21.023f, 13.35f, -19.648f);
			print("ps vita");
		}
				
		// assign
		Camera.main.orthographicSize = camSize;
	}	
	
	public IEnumerator ShowIntroFly (Vector3 pos) {		
		float duration = 3f;
		float t = 0;
		var posStart = Camera.main.transform.position;
		var posEnd = pos;
		
		while (t <= 1f) {
			t += Time.deltaTime / duration;
			if (Input.GetButton ("Action")) {
				t += Time.deltaTime / (0.5f + duration);
			}
			if (t > 0.5) {
				GameSim.I.StartIntro();
			}
			float delta = Mathf.SmoothStep(0, 1, t);
			Camera.main.transform.position = Vector3.Lerp(posStart, posEnd, delta);
			yield return null;
		}
		
		StartLevel();
	}


	public void StartLevel () {
		SoundManager.I.PlayMusic(GameManager.GetCurrentMapInfo().musicID);
		ItemBar.ActivateItembars();
		GameSim.I.StartLevel();
	}
	
	void Start () {	
		CameraFade.StartAlphaFade(Color.black, true, 2f);
		RenderSettings.fogColor = GameManager.GetCurrentTheme().fog;
		RenderSettings.fogDensity = fogDensity = GameManager.GetCurrentTheme().fogDensity * 0.01f;
		
		if (GameManager.GetCurrentMapInfo().themeID != THEME_ID.Night && GameManager.GetCurrentMapInfo().themeID != THEME_ID.DeepSpace) {
			Destroy(GameObject.Find("Starfield"));
		}
		if (GameManager.GetCurrentMapInfo().themeID != THEME_ID.DeepSpace) {
			Destroy(GameObject.Find("StarsAni"));
			Destroy(GameObject.Find("Spaceship"));
		}
		if (GameManager.I.currentMap != MAP_ID.GRASSLAND) {
			Destroy(GameObject.Find("EngineSound"));
		}
		
		// init tile props
		InitTileInfos();	

		
		// XML reading		
		XMLParser xml = new XMLParser();
		levelXML = xml.Parse(levelString.text);
		
		// map properties
		int count = levelXML.GetNodeList("map>0>properties>0>property").Count;
		for (int i = 0; i < count; ++i) {
			string id = levelXML.GetValue ("map>0>properties>0>property>"+i+">@name");
			string val = levelXML.GetValue ("map>0>properties>0>property>"+i+">@value");
				
			switch (id) {
				case "decoType": decoType = (DECO_TYPE)(int.Parse(val)); break;
				case "numMovesPerRound": int.TryParse(val, out GameSim.I.numMovesPerRound); break;
				
				case "numBlocksPerRound": int.TryParse(val, out GameSim.I.numBlocksPerRound); break;
				case "yMove": float.TryParse(val, out GameSim.I.movingDir.y); break;
					
				case "droptiles": 
					string[] dt = val.Split(char.Parse(","));
					BlockField.DROPPING_TILES = new int[dt.Length];
					for (int j = 0; j < dt.Length; ++j) {
						BlockField.DROPPING_TILES[j] = int.Parse(dt[j])+1;
					} break;
					
				case "script": levelScript = val; break;
			}
		}
		
		int gridWidth = mapWidth = int.Parse(levelXML.GetValue("map>0>@width"));
		int gridHeight = int.Parse(levelXML.GetValue("map>0>@height"));				
		mapXML = GetLayer("Map");
		mapBGXML = GetLayer("MapBG");
		gunsXML = GetNode("Guns");
	
		grid = new Cell[gridWidth, gridHeight];
		for (int x = 0; x < gridWidth; ++x) {
			for (int y = 0; y < gridHeight; ++y) {
				Cell cell = GetNewMapCellAt(x, y);
				grid[x, gridHeight-1-y] = cell;
				
				if (grid[x, gridHeight-1-y].type == BLOCK_TYPE.NONE) {
					if (GetNewGunCellAt(x, y) != null) {
						grid[x, gridHeight-1-y] = GetNewGunCellAt(x, y);
					}
				}
			}
		}
		
		if (mapBGXML != null) {
			gridBG = new Cell[gridWidth, gridHeight];
			for (int x = 0; x < gridWidth; ++x) {
				for (int y = 0; y < gridHeight; ++y) {
					gridBG[x, gridHeight-1-y] = GetNewMapBGCellAt(x, y);
				}
			}
		}
		
		// map info
		levelObjects = new List<LevelObject>();
		if (GetNode("MapInfo") != null) {		
			XMLNode mapInfoNode = GetNode("MapInfo");
			int mapInfoNum = mapInfoNode.GetNodeList("object").Count;
			for (int i = 0; i < mapInfoNum; ++i) {
				int posx = (int)Mathf.Round(float.Parse(mapInfoNode.GetValue ("object>"+i+">@x")) / Block.PIXEL_SIZE);
				int posy = (int)Mathf.Round(float.Parse(mapInfoNode.GetValue ("object>"+i+">@y")) / Block.PIXEL_SIZE);
				if (mapInfoNode.GetValue("object>" + i + ">@name") == "GOAL") {
					Cell cell = grid[posx, gridHeight-1-posy];
					cell.itemInitObj = new ItemInitObj();
					int propCount = mapInfoNode.GetNodeList("object>"+i+">properties>0>property").Count;
					for (int p = 0; p < propCount; ++p) {
						string val = mapInfoNode.GetValue ("object>"+i+">properties>0>property>" + p + ">@value");
						switch (mapInfoNode.GetValue("object>"+i+">properties>0>property>" + p + ">@name")) {
							case("goalType"): cell.itemInitObj.goalType = (GOAL_TYPE)Enum.Parse(typeof(GOAL_TYPE), val); break;
						}
					}
				} else if (mapInfoNode.GetValue("object>" + i + ">@name") != null) {
					LevelObject lvlObj = new LevelObject();
					lvlObj.name = mapInfoNode.GetValue ("object>"+i+">@name");
					lvlObj.pos = new Vector2(posx, gridHeight-1-posy);
					lvlObj.size = new Vector2(float.Parse(mapInfoNode.GetValue ("object>"+i+">@width")) / Block.PIXEL_SIZE, float.Parse(mapInfoNode.GetValue ("object>"+i+">@height")) / Block.PIXEL_SIZE);
					switch (mapInfoNode.GetValue ("object>"+i+">@name")) {
						case ("shipFront"): lvlObj.isFG = true; lvlObj.atlasID = ATLAS_ID.SHIP_FRONT; break;
						case ("shipLight"): lvlObj.isBG = true; lvlObj.atlasID = ATLAS_ID.SPACESHIP_LIGHT; break;
					}
					levelObjects.Add(lvlObj);
				} else {
					Cell cell = grid[posx, gridHeight-1-posy];
				
					cell.blockInitObj = new BlockInitObj();
					int propCount = mapInfoNode.GetNodeList("object>"+i+">properties>0>property").Count;
					for (int p = 0; p < propCount; ++p) {
						string val = mapInfoNode.GetValue ("object>"+i+">properties>0>property>" + p + ">@value");
						switch (mapInfoNode.GetValue("object>"+i+">properties>0>property>" + p + ">@name")) {
							case("topDeco"): cell.blockInitObj.topDeco = int.Parse(val); break;
							case("bottomDeco"): cell.blockInitObj.bottomDeco = int.Parse(val); break;					
							case("damage"): cell.blockInitObj.damage = int.Parse(val); break;
							case("blockType"): cell.blockInitObj.blockType = (BLOCK_TYPE)(int.Parse(val)); break;
							case("hp"): cell.blockInitObj.hp = int.Parse(val); break;					
							case("animal"): cell.blockInitObj.animal.id = val; break;					
							case("animalDir"): cell.blockInitObj.animal.dir = int.Parse(val); break;					
							case("animalXOffset"): cell.blockInitObj.animal.xOffset = int.Parse(val); break;					
							case("animalYOffset"): cell.blockInitObj.animal.yOffset = int.Parse(val); break;					
							case("isFG"): cell.blockInitObj.isFG = true; break;					
						}
					}
				}
			}
		}	
		
		AddBackstage("Background", gridHeight);
		AddBackstage("Foreground", gridHeight);
		
		GameSim.I.InitLevel();
		
		// start level after intro
		if (levelScript != null) {
			this.gameObject.AddComponent(levelScript);
		} else {
			// flight
			Vector3 posStart = new Vector3(45.44216f, 12.15791f, -33.20828f);	
			if (GameSim.I.movingDir.y == 1) {
				posStart.y += 20;
			}
			Camera.main.transform.position = posStart;
			StartCoroutine(ShowIntroFly(cameraPos));			
		}
	}
}
