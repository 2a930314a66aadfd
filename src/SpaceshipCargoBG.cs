/*
 * Shows frame 1 of the spaceship cargo atlas; SpaceshipCargoFG uses frame 2 of it.
 */
using UnityEngine;

public class SpaceshipCargoBG : MonoBehaviour
{
    private Spritemap spritemap;

    void Awake()
    {
        spritemap = GetComponent<Spritemap>();
    }

    void Start()
    {
        spritemap.Initialize(ATLAS_ID.SPACESHIP_CARGO);
        spritemap.SetFrameNum(1);
    }
}
