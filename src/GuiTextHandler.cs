/*
 * Scales a GUIText's font with screen height, treating the size read on Awake as the size at a
 * height of 480 pixels.
 */
using UnityEngine;

public class GuiTextHandler : MonoBehaviour {
    
    static int FONT_REF_PIXEL_HEIGHT = 480;

    float initialFontSize;
    void Awake() {
        GUIText t = GetComponent<GUIText>();
        initialFontSize = t.fontSize;
    }

    public void RecalculateFontSize(Rect pixelRect) {
        GUIText t = GetComponent<GUIText>();
        float scale = pixelRect.height / FONT_REF_PIXEL_HEIGHT;
        // Example: a 960-pixel height doubles a size-12 font to 24; the cast truncates any
        // fraction.
        t.fontSize = (int)(initialFontSize * scale);
    }
}
