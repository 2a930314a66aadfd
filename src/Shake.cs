/*
 * Shakes a transform's local position and then removes itself. Create adds the component with a
 * shake type and optional strength, decay and cap. Start records the local position and runs
 * OnUpdate, which every 0.01 seconds moves the transform by a random offset of size shake, then
 * subtracts shakeDecay. When shake drops to zero or passes shakeMax, the position is restored,
 * onFinishCallback runs and the component destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shake : MonoBehaviour
{
    public float shake = 0.2f;
    public float shakeDecay = 0.01f;
    public float shakeMax = 100f;
    public Transform trans;
    public SHAKE_TYPE type;
    public Action onFinishCallback;
    private Vector3 originalPos;
    private Vector3 shakingPos;

    /// <summary>
    /// Keeps the field defaults: strength 0.2, decay 0.01 and cap 100, which is about 20 steps.
    /// </summary>
    public static Shake Create(GameObject go, SHAKE_TYPE type = SHAKE_TYPE.TWO_D)
    {
        Shake shake = go.AddComponent<Shake>();
        shake.type = type;
        return shake;
    }

    public static Shake Create(GameObject go, float shake, float shakeDecay, SHAKE_TYPE type = SHAKE_TYPE.TWO_D, float shakeMax = 100f)
    {
        Shake customShake = go.AddComponent<Shake>();
        customShake.type = type;
        customShake.shake = shake;
        customShake.shakeDecay = shakeDecay;
        customShake.shakeMax = shakeMax;
        return customShake;
    }

    private void Awake()
    {
        // This runs inside AddComponent, so a trans assigned after Create still replaces the
        // default as long as it is set before Start reads it.
        if (this.trans == null)
        {
            this.trans = (Transform)base.GetComponent(typeof(Transform));
        }
    }

    private void Start()
    {
        this.originalPos = this.trans.localPosition;
        base.StartCoroutine("OnUpdate");
    }

    public void Stop()
    {
        // Strength 0.1 minus decay 1 gives -0.9, so the next step ends the shake and fires the
        // callback.
        this.shake = 0.1f;
        this.shakeDecay = 1f;
    }

    IEnumerator OnUpdate()
    {
        while (this.shake > 0f)
        {
            this.shakingPos = Vector3.zero;
            if (this.type == SHAKE_TYPE.THREE_D)
            {
                this.shakingPos = UnityEngine.Random.insideUnitSphere * this.shake;
            }
            else if (this.type == SHAKE_TYPE.TWO_D)
            {
                Vector2 randomshake = UnityEngine.Random.insideUnitCircle * this.shake;
                this.shakingPos.x = randomshake.x;
                this.shakingPos.y = randomshake.y;
            }
            else if (this.type == SHAKE_TYPE.ONE_D_X)
            {
                // Random.value lies in [0, 1], so the one-axis modes only push in the positive
                // direction.
                this.shakingPos.x = UnityEngine.Random.value * this.shake;
            }
            else if (this.type == SHAKE_TYPE.ONE_D_Y)
            {
                this.shakingPos.y = UnityEngine.Random.value * this.shake;
            }
            this.trans.localPosition = new Vector3(this.originalPos.x + this.shakingPos.x, this.originalPos.y + this.shakingPos.y, this.originalPos.z + this.shakingPos.z);
            this.shake -= this.shakeDecay;
            // The upper bound ends a shake whose negative decay keeps raising its strength past
            // shakeMax.
            if (this.shake <= 0f || this.shake > this.shakeMax)
            {
                this.shake = 0f;
                this.trans.localPosition = this.originalPos;
                if (this.onFinishCallback != null)
                {
                    this.onFinishCallback();
                }
                base.StopCoroutine("OnUpdate");
                // Only this component is destroyed, and the GameObject stays.
                UnityEngine.Object.Destroy(this);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }
}
