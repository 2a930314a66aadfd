/*
 * Shows frame 1 of the spaceship cabin atlas; Awake fetches the Spritemap and Start sets it up.
 */
using UnityEngine;

public class SpaceshipCabinBG : MonoBehaviour
{
    private Spritemap spritemap;

    void Awake()
    {
        spritemap = GetComponent<Spritemap>();
    }

    void Start()
    {
        spritemap.Initialize(ATLAS_ID.SPACESHIP_CABIN);
        spritemap.SetFrameNum(1);
    }
}
