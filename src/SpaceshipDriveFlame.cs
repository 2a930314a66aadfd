/*
 * Registers an animation alternating frames 1 and 2 of the drive flame atlas, with timing value
 * 1/10, and plays it from Start.
 */
using UnityEngine;

public class SpaceshipDriveFlame : MonoBehaviour
{
    private Spritemap spritemap;
    private int ANI_ID;

    void Awake()
    {
        spritemap = GetComponent<Spritemap>();
    }

    void Start()
    {
        spritemap.Initialize(ATLAS_ID.SPACESHIP_DRIVEFLAME);

        ANI_ID = spritemap.AddAnim(new int[] { 1, 2, 1, 2, 1, 2 }, 1 / 10f, true);
        spritemap.Play(ANI_ID, true);
    }
}
