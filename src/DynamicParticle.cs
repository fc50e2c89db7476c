using UnityEngine;

/// <summary>
/// A carousel gun's muzzle effect: plays, or stops and clears, every ParticleSystem under it.
/// </summary>
public class DynamicParticle : MonoBehaviour
{
    public void Play()
    {
        foreach (var particle in GetComponentsInChildren<ParticleSystem>())
        {
            particle.Play();
        }
    }

    public void Clear()
    {
        foreach (var particle in GetComponentsInChildren<ParticleSystem>())
        {
            particle.Stop();
            particle.Clear();
        }
    }
}
