using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// Start and Update are empty, so nothing here changes the particle count.
/// </summary>
public class Emitter : MonoBehaviour
{
    // Fields
    private Particle _particle;
    private Particle _cache;
    private int _particleCount;
    private List<int> _types = new List<int>();

    // Methods
    public Emitter()
    {
    }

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
