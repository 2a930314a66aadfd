using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// Empty Start and Update; the component adds no behaviour.
/// </summary>
public class ParticleType : MonoBehaviour
{
    public ParticleType()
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
