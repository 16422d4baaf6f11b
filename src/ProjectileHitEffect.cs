using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of what a projectile leaves where it ends (an explosion, a zone). The projectile gives it
/// its caster, who is credited for the damage.
/// </summary>
public class ProjectileHitEffect : MonoBehaviour
{
    protected Wizard caster;

    /// <summary>
    /// The wizards the effect is acting on, for effects that keep track of them. The match clears
    /// it when the shop loads, and TriggerZone when the zone goes away.
    /// </summary>
    public List<Wizard> targetWizards = new List<Wizard>();

    public virtual void Init(Wizard caster)
    {
        this.caster = caster;
    }

    public void ClearWizards()
    {
        targetWizards.Clear();
    }
}
