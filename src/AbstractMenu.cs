/*
 * Base for the game's text menus. A subclass fills tables of item labels, flag texts and menu
 * lengths in PrepareMenuData. This class draws the current menu by cloning a prototype label for
 * each item into a container, moves a selection cursor, and passes the chosen menu and item
 * indices to ProcessMenuAction. Initialize first measures the spacing of the container's
 * scene-placed children, because the first redraw destroys them. LateUpdate reads pause, Action,
 * Up and Down input, and Toggle shows or hides the menu and copies that state into the game's
 * pause flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractMenu : MonoBehaviour {
	
	public enum MenuItemArrange {
			ABOVE,
			CENTER,
			BELLOW
	}		
	
	/// <summary>
	/// These are static, so every menu instance shares them, and each Initialize overwrites them
	/// with its own container's values.
	/// </summary>
	protected static float CONTAINER_Y;
	protected static float MENU_ITEM_DISTANCE;
	
	public GameObject guiCam;
	public GameObject menuItemPrototype;
	public GameObject container;
	public bool canBeToggled;
	public MenuItemArrange menuItemArrange = MenuItemArrange.CENTER;
	public GameObject menuBg;
	
	protected bool menuActive = true;
		
	private int currentMenuIdx;
	private int currentMenuItemIdx;	
	
	protected int[] menuLength;
	/// <summary>
	/// The tables are indexed [menu, item] and rows are padded to one width, so menuLength, not the
	/// array size, bounds navigation. Flag entries must be non-null because UpdateMenu calls Equals
	/// on them.
	/// </summary>
	protected string[,] menuItems;
	protected string[,] menuItemsFlags;
	
		
	protected virtual void Initialize() {
		CONTAINER_Y = container.transform.localPosition.y;
		
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		for(int i=0; i<container.transform.childCount; i++) {
			float y = container.transform.GetChild(i).localPosition.y;
			minY = Mathf.Min(minY, y);
			maxY = Mathf.Max(maxY, y);
		}
		// Example: children at y 0, -50 and -100 give round(100 / 2) = 50. The container needs at
		// least two children, or the divisor is zero.
		MENU_ITEM_DISTANCE = Mathf.Round((maxY - minY)/(container.transform.childCount-1));
		
		// This must come after the measuring loop, since ChangeMenu redraws and destroys the
		// children just measured.
		int menuIdx = PrepareMenuData();
		ChangeMenu(menuIdx);
		
		// Toggleable menus start hidden and wait for Pause input.
		if(canBeToggled) {
			menuActive = false;
			container.SetActive(false);
			if(menuBg != null)
				menuBg.SetActive(false);
		}
		
		
	}
	
	void Start () {
		Initialize();
	}
	
	protected abstract int PrepareMenuData(); //returns number of first menu
	
	protected void UpdateMenu() {
		
		if(container != null) {
			// Children are collected into a list first and destroyed afterwards, rather than
			// destroyed while the transform is being iterated.
			var children = new List<GameObject>();
		    foreach (Transform child in container.transform) {
				children.Add(child.gameObject);
			}
			children.ForEach(child => Destroy(child));
		}
		
		int len = menuLength[currentMenuIdx];
		for(int i=0; i<len; i++) {
			string text    = menuItems[currentMenuIdx,i];
			string flagText = menuItemsFlags[currentMenuIdx,i];
			GameObject menuItem = (GameObject) Instantiate(menuItemPrototype);
			menuItem.name = text;
			GUIText label = menuItem.GetComponent<GUIText>();
			// Example: the item MUSIC with flag ON shows as <MUSIC: ON> when selected, while the
			// object's name keeps the bare label.
			if(!flagText.Equals(String.Empty))
				text += ": " + flagText;
			if(i == currentMenuItemIdx) 
				text = "<" + text +">";
			label.text = text;
			menuItem.transform.parent = container.transform;
			
			// Items stack downward from the container origin, one spacing apart.
			menuItem.transform.localPosition = new Vector3(0, (-i)*MENU_ITEM_DISTANCE, 0);
			menuItem.transform.localScale = Vector3.one;
			
			GuiTextHandler handler = menuItem.GetComponent<GuiTextHandler>();
			handler.RecalculateFontSize(guiCam.camera.pixelRect);
		}
		// Example for CENTER with 3 items and spacing 40: the container moves to CONTAINER_Y + 60
		// - 20, that is 40 above it, so the items sit at +40, 0 and -40 around CONTAINER_Y and the
		// middle item is centered.
		switch(menuItemArrange) {
		case MenuItemArrange.ABOVE:
			container.transform.localPosition = new Vector3(0, CONTAINER_Y + (len * (MENU_ITEM_DISTANCE-1)) - MENU_ITEM_DISTANCE/2, 0); 
			break;
		case MenuItemArrange.CENTER:
			container.transform.localPosition = new Vector3(0, CONTAINER_Y +  (len * MENU_ITEM_DISTANCE/2) - MENU_ITEM_DISTANCE/2, 0); 
			break;
		case MenuItemArrange.BELLOW:
			container.transform.localPosition = new Vector3(0, CONTAINER_Y -  MENU_ITEM_DISTANCE/2, 0); 
			break;
		}
		
	}
	
	protected void ChangeMenu(int nextMenu) {
		currentMenuIdx = nextMenu;
		// The selection resets to the first item on every menu change.
		currentMenuItemIdx = 0;
		
		UpdateMenu();
			
	}
	
	void LateUpdate() {
		// Pause is read even while the menu is hidden, so that it can reopen the menu.
		if(canBeToggled && InputManager.I.GetInputDown(INPUT.Pause)) {
			Toggle();
		}
		
		// F2 flips the demo flag and rebuilds the tables, so subclasses that branch on that flag
		// show the matching item list.
		if(Input.GetKeyDown(KeyCode.F2)) {
			print ("switch demo flag: " + GameManager.GM.Demo);
			GameManager.I.Demo = !GameManager.I.Demo;
			ChangeMenu(this.PrepareMenuData());
		}
		
		if(!menuActive)
			return;
		
		if(InputManager.I.GetInputDown(INPUT.Action)) {
			print ("Space down. currentMenuIdx=" + currentMenuIdx + ", currentMenuItemIdx=" + currentMenuItemIdx);
			ProcessMenuAction(currentMenuIdx, currentMenuItemIdx);
		}
		else if(InputManager.I.GetInputDown(INPUT.Up)) {
			print ("up");
			currentMenuItemIdx --;
			// The cursor wraps around: with 3 items, Up from 0 gives -1 + 3 = 2, and Down from 2
			// gives 3 - 3 = 0.
			if (currentMenuItemIdx < 0)
				currentMenuItemIdx += menuLength[currentMenuIdx];
			
			UpdateMenu();
		}
		else if(InputManager.I.GetInputDown(INPUT.Down)) {
			print ("down");
			currentMenuItemIdx ++;
			if (currentMenuItemIdx >= menuLength[currentMenuIdx]) 
				currentMenuItemIdx -= menuLength[currentMenuIdx];
			
			UpdateMenu();
		}
	}
	
	public void Toggle() {
		menuActive = !menuActive;
		container.SetActive(menuActive);
		if(menuBg != null)
			menuBg.SetActive(menuActive);
		
		
		// An open menu pauses the game, and closing it unpauses the game.
		GameManager.GM.Pause = menuActive;
	}
	
	protected abstract void ProcessMenuAction(int currentMenuIdx, int currentMenuItemIdx);
}
