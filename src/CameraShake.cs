/*
 * Jitters this object's position and rotation around a captured pose through a single shared
 * instance. Shake records the pose and starts the OnUpdate coroutine, which adds random offsets
 * every 0.01 seconds while the intensity decays. When the intensity reaches zero, the coroutine
 * puts the pose back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake INSTANCE;
    private bool active;

    private float shakeDecay;
    private float shakeIntensity;
    private Vector3 originalPos;
    private Quaternion originalRot;

    private void Awake()
    {
        INSTANCE = this;
    }

    IEnumerator OnUpdate()
    {
      while (shakeIntensity > 0f)
      {
        transform.position = originalPos + UnityEngine.Random.insideUnitSphere * this.shakeIntensity;
        // Each quaternion component is shifted by up to 0.2 times the current intensity.
        transform.rotation = new Quaternion(
                  this.originalRot.x + UnityEngine.Random.Range(-shakeIntensity, shakeIntensity) * .2f,
                  this.originalRot.y + UnityEngine.Random.Range(-shakeIntensity, shakeIntensity) * .2f,
                  this.originalRot.z + UnityEngine.Random.Range(-shakeIntensity, shakeIntensity) * .2f,
                  this.originalRot.w + UnityEngine.Random.Range(-shakeIntensity, shakeIntensity) * .2f);
        // Starting at 0.02 and falling by 0.001 each step, the shake lasts about 20 steps.
        this.shakeIntensity -= shakeDecay;
        if (shakeIntensity <= 0)
        {
          this.active = false;
          StopCoroutine("OnUpdate");
          transform.position = this.originalPos;
          transform.rotation = this.originalRot;
        }
        yield return new WaitForSeconds(.01f);
      }
    }

    public void Shake()
    {
      // While a shake runs, further calls are ignored, so the pose captured by the first call is
      // the one that gets restored.
      if(!active)
      {
          active = true;
          originalPos = transform.position;
          originalRot = transform.rotation;
          this.shakeIntensity = .02f;
          this.shakeDecay = .001f;
          StartCoroutine("OnUpdate");
      }
    }
}
