/*
 * Shows frame 1 of the cockpit atlas, set up in Start after Awake fetched the Spritemap.
 */
using UnityEngine;

public class SpaceshipCockpitBG : MonoBehaviour
{
    private Spritemap spritemap;

    void Awake()
    {
        spritemap = GetComponent<Spritemap>();
    }

    void Start()
    {
        spritemap.Initialize(ATLAS_ID.SPACESHIP_COCKPIT);
        spritemap.SetFrameNum(1);
    }
}
