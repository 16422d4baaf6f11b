using UnityEngine;

/// <summary>
/// The trail of a projectile, kept apart from it so that it can fade where the projectile ended.
/// The projectile moves it every physics step, and calls Start again when it is reused.
/// </summary>
public class ProjectileTrail : MonoBehaviour
{
    public void Start()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Play();
        }
    }

    /// <summary>
    /// Stops emitting; what was emitted fades out.
    /// </summary>
    public void Done()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Stop();
        }
    }
}
