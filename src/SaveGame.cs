/*
 * Stores three save slots in PlayerPrefs as a Base64 string of the BinaryFormatter-serialized
 * SaveData array, together with a ready flag and a format version. Awake loads the slots and
 * rebuilds them when nothing was ever saved or the version is older than 5. Current selects the
 * slot that every accessor reads. The mutating methods write the whole array back through Save.
 */
using UnityEngine;

using System;

using System.Runtime.Serialization.Formatters.Binary;

public class SaveGame : MonoBehaviour {

    static public SaveGame SG;
    static public SaveGame I;

	static public int MAX_SAVE_DATA=3;

    int version;
    /// <summary>
    /// Index into slots with no range check, so it must stay between 0 and MAX_SAVE_DATA - 1.
    /// </summary>
    int current;
    int ready;

	public SaveData[] slots = new SaveData[MAX_SAVE_DATA];

    void Awake() {

        SG = this;
        I = this;

        // If the key is missing, this is empty and slots keeps its default null entries until
        // Reset fills them.
        string s = PlayerPrefs.GetString("slots");
		if (!string.IsNullOrEmpty (s)) {
			BinaryFormatter bf = new BinaryFormatter ();
			System.IO.MemoryStream ms = new System.IO.MemoryStream (System.Convert.FromBase64String (s));
			slots = bf.Deserialize (ms) as SaveData[];
		}
			
        ready = PlayerPrefs.GetInt("ready");
        version = PlayerPrefs.GetInt("version");

        // Save always writes ready 1, so 0 means nothing was saved yet. For example, a stored
        // version of 4 also triggers a reset of all slots.
        if (ready == 0 || version < 5) {
            Reset();
        }
    }
		
    public int Current {
        set {
            current = value;
        }
        get {
            return current;
        }
    }

    public int Ready {
        get {
            return ready;
        }
    }

    public SaveData GetSaveGame() {
        return slots[current];
    }

    public void SaveCurrentMap() {
        slots[current].lastMap = GameManager.GM.currentMap;
        Save();
    }

    public void UnlockCurrentMap() {
        // Indexes the maps array by the current map's enum value.
        slots[current].maps[(int)GameManager.GM.currentMap] = MAP.Primary;
        Save();
    }

    public MAP GetCurrentMapStatus() {
        return slots[current].maps[(int)GameManager.GM.currentMap];
    }

    public MAP GetMapStatus(MAP_ID mapID) {
        return slots[current].maps[(int)mapID];
    }

    public void SaveCurrentSafe() {      
        SaveData d = GetSaveGame();
		// Built from scratch, so empty item-bar slots stay null in the saved copy.
		d.safe = new SafeObject[ItemBar.MAX_SLOTS];
        for (int i = 0; i < d.safe.Length; i++) {
            if (ItemBar.SAFE.safeData[i] != null) {
                d.safe[i] = new SafeObject(ItemBar.SAFE.safeData[i].type, ItemBar.SAFE.safeData[i].tileID, ItemBar.SAFE.safeData[i].shape);
            }
        }
        Save();
    }

    public SafeObject[] GetSafe() {
        SaveData d = GetSaveGame();
        return d.safe;
    }

    public void Save() {


		Debug.Log ("SaveGame.Save");

		BinaryFormatter bf = new BinaryFormatter ();

		System.IO.MemoryStream newStream = new System.IO.MemoryStream ();
		bf.Serialize (newStream, slots);
		// Base64 turns the binary stream into a string that PlayerPrefs can hold.
		PlayerPrefs.SetString ("slots", System.Convert.ToBase64String(newStream.GetBuffer()));

        PlayerPrefs.SetInt("ready", 1);
        // Writing 5 here lets the next Awake pass the version check.
        PlayerPrefs.SetInt("version", 5);

    }

    public void Reset() {

        Debug.Log("reset");

        for (int i = 0; i < MAX_SAVE_DATA; i++) {
            // Slots are built with the numbers 1, 2 and 3, so the stored numbering starts at one,
            // not zero.
            slots[i] = new SaveData(i + 1);
        }
        Save();
    }

    public void Touch() {
    }
        

}
