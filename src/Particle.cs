using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// Empty Start and Update; the component adds no behaviour.
/// </summary>
public class Particle : MonoBehaviour
{
    public Particle()
    {
        
    }

    // Methods
    private void Start()
    {
    }

    private void Update()
    {
    }
}
