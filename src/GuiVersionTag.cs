/*
 * Shows the game manager's version string in this GUIText, refreshed every frame.
 */
using UnityEngine;

public class GuiVersionTag : MonoBehaviour {
    void Start () {
        GetComponent<GUIText>().text = GameManager.I.Version;
    }
    
    void Update () {
        GetComponent<GUIText>().text = GameManager.I.Version;
    }
}
