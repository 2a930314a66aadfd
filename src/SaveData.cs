/*
 * Holds one save slot's settings and progress. The constructor fills it so that every map starts
 * Locked and every item-bar slot holds an empty SafeObject rather than null.
 */
using UnityEngine;
using System;

/// <summary>
/// Save data contains all data of one game save slot.
/// </summary>
[Serializable]
public class SaveData {
	public int slot;
	public bool musicOn = true;
	public bool soundOn = true;
	public string language = MsgUtils.Language.english.ToString();
	public MAP_ID lastMap = MAP_ID.GRASSLAND;
	/// <summary>
	/// Sized by the number of MAP_ID values, so adding a map id grows the array.
	/// </summary>
	public MAP[] maps = new MAP[Enum.GetValues(typeof(MAP_ID)).Length];
	public SafeObject[] safe = new SafeObject[ItemBar.MAX_SLOTS];
	
	public SaveData (int slot) {
		this.slot = slot;
		for (int i=0; i<maps.Length; i++) {
			maps[i] = MAP.Locked;
		}
		for (int i=0; i<safe.Length; i++) {
			safe[i] = new SafeObject(BLOCK_TYPE.NONE, 0, null);
		}
	}
}
