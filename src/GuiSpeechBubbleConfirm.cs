/*
 * Blinking confirm marker owned by a speech bubble. It is hidden on Awake. Show places it at a
 * local position and loops the given frame, alternating with an empty frame, while Hide stops any
 * iTween on it, restores its original scale and hides it.
 */
using UnityEngine;

public class GuiSpeechBubbleConfirm : MonoBehaviour {
    Spritemap spritemap;
    
    Vector3 origScale;

    int EMPTY_FRAME = 4;
    
    int ANI_ID;

    void Awake() {
        spritemap = GetComponent<Spritemap>();
        spritemap.Initialize(ATLAS_ID.BUTTON_NEXT);
        spritemap.SetFrameNum(1);
        
        origScale = transform.localScale;

        renderer.enabled = false;
    }

    void AnimateOnShowCompleted() {
        transform.localScale = origScale;
    }

    public void Show(Vector3 localPos, int framenum) {
        transform.localPosition = localPos;
        
        renderer.enabled = true;
        spritemap.Stop(ANI_ID);
        // Each Show stops the previous animation by its stored id before adding and playing a new
        // one.
        ANI_ID = spritemap.AddAnim(new int[] { framenum, EMPTY_FRAME, framenum, EMPTY_FRAME }, .5f, true);
        spritemap.Play(ANI_ID);
    }

    public void Hide() {
        iTween.Stop(gameObject);
        transform.localScale = origScale;
        renderer.enabled = false;
    }
}
