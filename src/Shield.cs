using System;
using UnityEngine;

/// <summary>
/// A shield that goes with its caster. Projectiles take their damage off its health and spare the
/// caster. It breaks when its health is gone, when a thick projectile sets destroy, or when its
/// time is up.
/// </summary>
public class Shield : AbilityResult
{
    public float health = 30;
    [Tooltip("A thick shield also stops thick projectiles.")]
    public bool thicc;
    public bool destroy;
    [SerializeField]
    private float lifeTime = 5;

    private float startHealth;
    private float startLifeTime;

    public Wizard Caster { get; private set; }

    public override event EventHandler InitEvent;
    // The shield is hit; it hits nothing itself.
    public override event EventHandler OnHitEvent;

    /// <summary>
    /// Keeps the inspector values, so that each reuse from the pool starts with them.
    /// </summary>
    private void Awake()
    {
        startHealth = health;
        startLifeTime = lifeTime;
    }

    [PunRPC]
    public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        Raise(casterPlayerNumber, thisPos, thisRot);
    }

    [PunRPC]
    public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot)
    {
        Raise(casterPlayerNumber, thisPos, thisRot);
    }

    /// <summary>
    /// An enemy has no wizard to shield; the pooled object goes back unused.
    /// </summary>
    [PunRPC]
    public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        gameObject.SetActive(false);
    }

    private void Raise(int casterPlayerNumber, Vector3 thisPos, Quaternion thisRot)
    {
        transform.position = thisPos;
        transform.rotation = thisRot;
        gameObject.SetActive(true);
        Caster = IngameMatch.GetPlayer(casterPlayerNumber).wizard;
        // The dome is solid to the spells but not to its caster inside it. Physics forgets this
        // when the shield is put away, so it is said at each raise.
        Physics.IgnoreCollision(GetComponent<Collider>(), Caster.GetComponent<Collider>());
        health = startHealth;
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
        if (health <= 0 || destroy || lifeTime <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        if (Caster != null)
        {
            transform.position = Caster.transform.position;
        }
    }
}
