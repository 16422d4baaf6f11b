using System;
using UnityEngine;

/// <summary>
/// A standing barrier, put where the spell spawns it; it has no caster. Projectiles take their
/// damage off its Health. It breaks when that is gone, when a thick projectile sets destroy, or
/// when its time is up.
/// </summary>
public class ShieldObject : AbilityResult
{
    public float Health = 50;
    [Tooltip("A thick barrier also stops thick projectiles.")]
    public bool thicc;
    public bool destroy;
    [SerializeField]
    private float lifeTime = 10;

    private float startHealth;
    private float startLifeTime;

    public override event EventHandler InitEvent;
    // The barrier is hit; it hits nothing itself.
    public override event EventHandler OnHitEvent;

    /// <summary>
    /// Keeps the inspector values, so that each reuse from the pool starts with them.
    /// </summary>
    private void Awake()
    {
        startHealth = Health;
        startLifeTime = lifeTime;
    }

    [PunRPC]
    public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        Place(thisPos, thisRot);
    }

    [PunRPC]
    public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot)
    {
        Place(thisPos, thisRot);
    }

    [PunRPC]
    public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        Place(thisPos, thisRot);
    }

    private void Place(Vector3 thisPos, Quaternion thisRot)
    {
        transform.position = thisPos;
        transform.rotation = thisRot;
        gameObject.SetActive(true);
        Health = startHealth;
        lifeTime = startLifeTime;
        destroy = false;
        if (InitEvent != null)
        {
            InitEvent.Invoke(this, new EventArgs());
        }
    }

    private void Update()
    {
        lifeTime -= Time.deltaTime;
        if (Health <= 0 || destroy || lifeTime <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
