/*
 * Scales the global fog density by sixty while this camera renders, except on OSX and Linux, and
 * restores the plain BlockLevel value after rendering.
 */
using System;
using UnityEngine;

public class CameraFog : MonoBehaviour
{
    private bool isOSX;
    private bool isLinux;

    private void Awake()
    {
        this.isOSX = Application.platform.ToString().IndexOf("OSX") != -1;
        this.isLinux = Application.platform.ToString().IndexOf("Linux") != -1;
    }

    private void OnPostRender()
    {
        RenderSettings.fogDensity = BlockLevel.fogDensity;
    }

    private void OnPreRender()
    {
        if (!this.isOSX && !this.isLinux)
        {
            // For example, a level density of 0.01 becomes 0.6 for this camera's render, and
            // OnPostRender puts 0.01 back.
            RenderSettings.fogDensity = BlockLevel.fogDensity * 60f;
        }
    }
}
