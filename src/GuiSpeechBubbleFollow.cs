/*
 * Keeps a screen-space speech bubble over a world object. Each frame it projects the target
 * through objCam to the screen, maps that point back into bubbleCam's world, can shift the bubble
 * sideways to keep it inside the viewport, and then restacks the bubble's text. Subclasses can
 * choose the target and update the text when the target changes.
 */
using UnityEngine;

public class GuiSpeechBubbleFollow : MonoBehaviour {

    public GameObject followThisGo;
    public GameObject objCam;
    public GameObject bubbleCam;
    
    public Vector3 objOffset = Vector3.zero;
    public bool keepAlwaysWithinViewport;
    public virtual GameObject GetGameObjectToFollow() {
        return followThisGo;
    }
    
    public virtual void UpdateBubbleText(GameObject go, GuiSpeechBubble bubble) {
    }
    
    void Start() {
    }

    void Update() {
        GameObject go = GetGameObjectToFollow();
        // UpdateBubbleText runs only when the target differs from the last one, before the bubble
        // is positioned.
        if (followThisGo != go) {
            followThisGo = go;
            UpdateBubbleText(go, GetComponent<GuiSpeechBubble>());
        }
        if (go != null) {
            Vector2 scrPos = objCam.camera.WorldToScreenPoint(go.transform.position + objOffset);

            Vector3 origBubblePos = bubbleCam.camera.ScreenToWorldPoint(scrPos);
            float dx = 0f;
            if (keepAlwaysWithinViewport) {
                Vector3 viewportSW = bubbleCam.camera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
                Vector3 viewportSE = bubbleCam.camera.ViewportToWorldPoint(new Vector3(1f, 0f, 0f));

                MeshFilter mf = GetComponent<MeshFilter>();
                Bounds b = mf.mesh.bounds;
                // Shifts the bubble by how far its mesh bounds overhang the left or right viewport
                // edge; the left edge is checked first, so it wins if both overflow.
                if (origBubblePos.x + b.min.x < viewportSW.x) {
                    dx = viewportSW.x - (origBubblePos.x + b.min.x);
                }
                else if (origBubblePos.x + b.max.x > viewportSE.x) {
                    dx = viewportSE.x - (origBubblePos.x + b.max.x);
                }
            }

            transform.position = new Vector3(origBubblePos.x + dx, origBubblePos.y, transform.position.z);

            GetComponent<GuiSpeechBubble>().UpdateTextTransformations();
        }
    }
}
