// Plays the engine's part in place of Unity's prefab files: each builder makes the object tree that
// Resources.Load returns for its path, with the components and the named children its scripts use.
// MenuItem, BubbleText and BubbleConfirm are the prefabs the scenes' inspectors point at.
using System;
using UnityEngine;

/// <summary>
/// Engine.LoadPrefab calls each builder registered here at most once per path and caches the tree
/// it returns. The builder runs in prefab mode, so the objects it creates are marked as assets and
/// their scripts are not woken.
/// </summary>
static class Prefabs {
	public static void Register() {
		// Each of these types gets a prefab named after the type: a sprite quad carrying that one
		// script.
		foreach (Type t in new Type[] { typeof(Explosion), typeof(Smoke), typeof(Cloud), typeof(Emo), typeof(Damage),
				typeof(BlockTop), typeof(BlockBottom), typeof(BlockDeco), typeof(BlockTreeDeco), typeof(Crosshair),
				typeof(MuzzleFlash), typeof(StepNum), typeof(ItemBoxEdge), typeof(Incompatible), typeof(GunDeco),
				typeof(ItemFade), typeof(BackgroundIsland) }) {
			// The foreach variable is a fresh variable on each pass, so every builder captures its
			// own type. The Explosion builder, for example, always makes an "Explosion" sprite
			// with an Explosion script.
			Engine.RegisterPrefab(t.Name, () => Sprite(t.Name).With(t));
		}
		// Particle prefabs are bare objects: a ParticleSystem with no mesh, renderer or Spritemap.
		foreach (string name in new string[] { "TerrainParticle", "GunHitParticle", "ChipsParticle", "SweatParticle" }) {
			Engine.RegisterPrefab(name, () => Child(name, null).With(typeof(ParticleSystem)));
		}
		Engine.RegisterPrefab("Block", () => Sprite("Block").With(typeof(Block), typeof(TerrainBlock)));
		// A plain Quad, not a Sprite: DropBlock has a mesh and renderer but no Spritemap.
		Engine.RegisterPrefab("DropBlock", () => Quad("DropBlock").With(typeof(Block), typeof(DropBlock)));
		Engine.RegisterPrefab("TemplateBlock", () => Sprite("TemplateBlock"));
		Engine.RegisterPrefab("MiniBlock", () => Sprite("MiniBlock"));
		Engine.RegisterPrefab("CleaningBubbles", () => Sprite("CleaningBubbles").With(typeof(Block), typeof(CleaningBubbles)));
		// The item's own sprite carries Block and Item; the glass and background are separate
		// sprite children with their own scripts.
		Engine.RegisterPrefab("Item", () => {
			GameObject go = Sprite("Item").With(typeof(Block), typeof(Item));
			Sprite("ItemGlass", go).With(typeof(ItemGlass));
			Sprite("ItemBG", go).With(typeof(ItemBG));
			return go;
		});
		Engine.RegisterPrefab("ItemBarBlock", () => {
			GameObject go = Sprite("ItemBarBlock").With(typeof(ItemBarBlock));
			// This is the same tag Scenes.Bar gives the item bars.
			go.tag = "GUIOverlay";
			return go;
		});
		Engine.RegisterPrefab("Bullet", () => {
			GameObject go = Sprite("Bullet").With(typeof(Bullet));
			Child("Trail", go).With(typeof(ParticleSystem));
			return go;
		});
		Engine.RegisterPrefab("Marker", () => {
			// The marker's root has no mesh; what is drawn is the MarkerSprite child.
			GameObject go = Child("Marker", null).With(typeof(Block), typeof(Marker));
			Sprite("MarkerSprite", go);
			return go;
		});
		Engine.RegisterPrefab("Manual", () => {
			GameObject go = Sprite("Manual").With(typeof(Manual));
			// The root and each of these nine sprite children carry a Manual script.
			foreach (string name in new string[] { "Flicker", "Text1", "Text2", "Text3", "Text4", "Num1", "Num2", "Num3", "Num4" }) {
				Sprite(name, go).With(typeof(Manual));
			}
			return go;
		});
		Engine.RegisterPrefab("Trajectory", () => Child("Trajectory", null).With(typeof(Trajectory)));
		Engine.RegisterPrefab("TrajectoryParticle", () => Quad("TrajectoryParticle"));
		Engine.RegisterPrefab("ToBeContinuedText", () => Quad("ToBeContinuedText"));

		Engine.RegisterPrefab("Chars/Bird", () => Sprite("Bird").With(typeof(Bird)));
		Engine.RegisterPrefab("Chars/Sun", () => Sun());
		Engine.RegisterPrefab("Chars/Gun", () => {
			// Gun's Main is a plain child, so only Armor, Ammo, Body and the shoes are drawn.
			GameObject main, go = Unit("Gun", typeof(Gunchar), null, false, out main);
			// a player's unit starts active; Gun.Start makes the crew inactive
			go.GetComponent<Gun>().active = true;
			// Eyes hangs under Body, which hangs under Main.
			Sprite("Eyes", Sprite("Body", main));
			Sprite("ShoesFront", main);
			Sprite("ShoesBack", main);
			return go;
		});
		Engine.RegisterPrefab("Chars/Gundian", () => {
			// Unlike Gun, Gundian passes true, so its Main is itself a sprite.
			GameObject main, go = Unit("Gundian", typeof(Gundian), null, true, out main);
			GameObject head = Sprite("Head", main);
			Sprite("Eyes", head);
			Sprite("Mouth", head);
			Sprite("DecoHead", head);
			Sprite("Deco", main);
			return go;
		});
		Engine.RegisterPrefab("Chars/Drone", () => Drone("Drone", null));
		Engine.RegisterPrefab("Chars/Wutzi", () => {
			GameObject main, go = Unit("Wutzi", typeof(Wutzi), null, false, out main);
			Sprite("Body", main);
			return go;
		});
		Engine.RegisterPrefab("Chars/CleanBot", () => {
			GameObject main, go = Unit("CleanBot", typeof(CleanBot), null, false, out main);
			Sprite("Body", main);
			GameObject head = Child("Head", main);
			Sprite("Neck", head);
			Sprite("Eyes", Sprite("Face", head));
			return go;
		});
		// The board computer is not built through Unit, so it has no Block or Gun component.
		Engine.RegisterPrefab("Chars/BoardComputer", () => BoardComputer());

		// Menu items use font size 16; bubble texts use 12.
		Engine.RegisterPrefab("MenuItem", () => Text("MenuItem", null, 16).With(typeof(GuiTextHandler)));
		Engine.RegisterPrefab("BubbleText", () => Text("BubbleText", null, 12));
		Engine.RegisterPrefab("BubbleConfirm", () => Sprite("BubbleConfirm").With(typeof(GuiSpeechBubbleConfirm)));
	}

	// a unit on the field: grid block, gun and its kind's script over a "Main" child with Armor and Ammo
	static GameObject Unit(string name, Type kind, GameObject parent, bool spriteMain, out GameObject main) {
		// The components are added in this order: Block, Gun, then the kind's script.
		GameObject go = Child(name, parent).With(typeof(Block), typeof(Gun), kind);
		// spriteMain decides whether Main is drawn (a Sprite) or only groups its children (a
		// Child).
		main = spriteMain ? Sprite("Main", go) : Child("Main", go);
		Sprite("Armor", main);
		Sprite("Ammo", main);
		return go;
	}

	/// <summary>
	/// Also used by BoardComputer, which parents three drones under its MobileUnit.
	/// </summary>
	static GameObject Drone(string name, GameObject parent) {
		GameObject main, go = Unit(name, typeof(Drone), parent, false, out main);
		GameObject body = Sprite("Body", main);
		Sprite("Flames", body);
		Child("DriveParticle", body).With(typeof(ParticleSystem));
		return go;
	}

	/// <summary>
	/// This is public so the spaceship scene can build a board computer directly, outside the
	/// prefab cache.
	/// </summary>
	public static GameObject BoardComputer() {
		GameObject go = Child("BoardComputer", null).With(typeof(BoardComputer));
		Sprite("Face", go);
		Sprite("Mouth", go);
		Sprite("Eyes", go);
		GameObject unit = Child("MobileUnit", go);
		Sprite("Head", unit);
		Sprite("Lines", unit);
		// This loop gives three units, named Drone1, Drone2 and Drone3.
		for (int i = 1; i <= 3; i++) {
			Drone("Drone" + i, unit);
		}
		return go;
	}

	public static GameObject Sun() {
		GameObject go = Child("Sun", null).With(typeof(Sun));
		Sprite("Body", go);
		Sprite("Eyes", go);
		return go;
	}

	/// <summary>
	/// With a parent, the local transform is reset, so the child sits at its parent's origin with
	/// no rotation and unit scale. Without a parent, the object stays a root.
	/// </summary>
	public static GameObject Child(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>
	/// Adds the scripts in the order given and returns the same object, so calls can be chained.
	/// With no types, the object is returned unchanged.
	/// </summary>
	public static GameObject With(this GameObject go, params Type[] scripts) {
		foreach (Type t in scripts) {
			go.AddComponent(t);
		}
		return go;
	}

	// an object with a renderer, its material and a quad mesh: four vertices in the order Spritemap
	// writes UVs (lower left, lower right, upper left, upper right), with colours for Block.Colorize
	public static GameObject Quad(string name, GameObject parent = null) {
		GameObject go = Child(name, parent);
		Mesh m = new Mesh();
		// The unit square runs from (0,0) to (1,1), so the quad's pivot is its lower left corner.
		m.vertices = new Vector3[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) };
		m.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		m.colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
		// Both triangles, (0,2,1) and (2,3,1), run clockwise in the xy plane. That is the winding
		// Unity draws as front-facing for a camera looking along +z.
		m.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		go.AddComponent<MeshFilter>().mesh = m;
		// Each quad gets a new Material of its own, not a shared one.
		go.AddComponent<Renderer>().sharedMaterial = new Material();
		return go;
	}

	// a quad drawn from an atlas
	public static GameObject Sprite(string name, GameObject parent = null) {
		// Spritemap is added last, after the mesh and renderer it works on already exist.
		return Quad(name, parent).With(typeof(Spritemap));
	}

	// a GUIText with its font's size and material
	public static GameObject Text(string name, GameObject parent, int fontSize) {
		GameObject go = Child(name, parent);
		GUIText text = go.AddComponent<GUIText>();
		text.fontSize = fontSize;
		text.material = new Material();
		return go;
	}
}
