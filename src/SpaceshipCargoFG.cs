/*
 * Shows frame 2 of the cargo atlas, the frame after the one SpaceshipCargoBG shows.
 */
using UnityEngine;

public class SpaceshipCargoFG : MonoBehaviour
{
    private Spritemap spritemap;

    void Awake()
    {
        spritemap = GetComponent<Spritemap>();
    }

    void Start()
    {
        spritemap.Initialize(ATLAS_ID.SPACESHIP_CARGO);
        spritemap.SetFrameNum(2);
    }
}
