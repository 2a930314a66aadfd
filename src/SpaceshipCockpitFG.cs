/*
 * Shows frame 1 of the cockpit atlas, the same frame SpaceshipCockpitBG shows.
 */
using UnityEngine;

public class SpaceshipCockpitFG : MonoBehaviour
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
