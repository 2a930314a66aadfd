/*
 * Extension helpers that replace a color's alpha, push a layer down a hierarchy, switch renderers
 * on or off, and tint an object's direct children.
 */
using UnityEngine;

public static class GameObjectExtensions {
    public static Color WithAlpha(this Color color, float alpha) {
        return new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// Depth-first: sets this object's layer, then recurses through every child transform, so all
    /// descendants end up on the same layer.
    /// </summary>
    public static void SetLayerRecursively(this GameObject gameObject,int layer)
    {
        gameObject.layer = layer;
        foreach(Transform child in gameObject.transform)
        {
            child.gameObject.SetLayerRecursively(layer);
        }
    }

    public static void SetVisibility(this GameObject gameObject, bool visible) {
        // GetComponentsInChildren also returns renderers on this object itself, not only on its
        // descendants.
        Renderer[] components = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in components) {
            r.enabled = visible;
        }
    }

    //set alpha of children
    public static void SetAlpha(this GameObject go, float a) {
        // Only direct children are visited, and each one is given white at the given alpha.
        for (int i = 0; i < go.transform.childCount; i++) {
            Block.Colorize(go.transform.GetChild(i).gameObject, new Color(1f, 1f, 1f, a));
        }
    }
    
    public static void FadeOut(this GameObject gameObject, bool t) {
    }
}
