/*
 * A MonoBehaviour holding a particle, a cache, type ids and a count. Only the count is read,
 * through ParticleCount, and Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Emitter : MonoBehaviour
{
    private Particle _particle;
    private Particle _cache;
    private int _particleCount;
    private List<int> _types = new List<int>();

    public int ParticleCount()
    {
        return this._particleCount;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
