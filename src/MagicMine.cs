using System;
using UnityEngine;

/// <summary>
/// A mine laid where the spell spawns it. It blows when someone other than its caster steps on it,
/// or when destroy is set: a projectile that flies into it, or a thick one that hits it, sets
/// destroy to blowWhenShot. Blowing leaves its explosion, credited to the caster.
/// </summary>
public class MagicMine : AbilityResult
{
    [Tooltip("A projectile that hits the mine sets it off.")]
    public bool blowWhenShot = true;
    /// <summary>
    /// Set to blow the mine.
    /// </summary>
    public bool destroy;
    [SerializeField]
    private ProjectileHitEffect explosionPrefab;

    private Wizard caster;

    public override event EventHandler InitEvent;
    public override event EventHandler OnHitEvent;

    [PunRPC]
    public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        Lay(IngameMatch.GetPlayer(casterPlayerNumber).wizard, thisPos, thisRot);
    }

    [PunRPC]
    public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot)
    {
        Lay(IngameMatch.GetPlayer(casterPlayerNumber).wizard, thisPos, thisRot);
    }

    /// <summary>
    /// An enemy's mine has no caster: wizards set it off, enemies do not.
    /// </summary>
    [PunRPC]
    public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        Lay(null, thisPos, thisRot);
    }

    private void Lay(Wizard caster, Vector3 thisPos, Quaternion thisRot)
    {
        this.caster = caster;
        transform.position = thisPos;
        transform.rotation = thisRot;
        gameObject.SetActive(true);
        destroy = false;
        if (InitEvent != null)
        {
            InitEvent.Invoke(this, new EventArgs());
        }
    }

    private void Update()
    {
        if (destroy)
        {
            Blow();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<IHealth>() != null && other.GetComponent<Wizard>() != caster)
        {
            destroy = true;
        }
        else if (other.GetComponent<Projectile>() != null)
        {
            // A spell passes through the mine's trigger with no hit of its own, so the mine sets
            // itself off, as Projectile's hit does for a thick one.
            destroy = blowWhenShot;
        }
    }

    /// <summary>
    /// Every client blows its own copy of the mine, as every client explodes its own projectiles.
    /// </summary>
    private void Blow()
    {
        destroy = false;
        if (explosionPrefab != null)
        {
            ProjectileHitEffect explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
            foreach (ProjectileHitEffect effect in explosion.GetComponents<ProjectileHitEffect>())
            {
                effect.Init(caster);
            }
        }
        if (OnHitEvent != null)
        {
            OnHitEvent.Invoke(this, new EventArgs());
        }
        gameObject.SetActive(false);
    }
}
