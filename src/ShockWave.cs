/*
 * Pooled ability effect: a sphere trigger that grows from its starting radius, pushes and damages
 * each IHealth it touches once, then deactivates. Awake records the Inspector timings and radius,
 * and OnEnable restores them so each reuse starts fresh. Update grows the sphere and counts down
 * the push window and the total lifetime. OnTriggerEnter applies hits only on the owning client,
 * through RPCs sent to all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// An expanding shockwave ability that pushes back and damages those it hits.
public class ShockWave : AbilityResult
{
    #region Private Variables
    /// <summary>
    /// Inspector values saved in Awake, because Update counts lifetime and pushLifeTime down and
    /// OnEnable needs the originals back.
    /// </summary>
    private float startLifeTime;
    private float startPushLifeTime;
    private Wizard thisCaster;
    private Vector3 velocity;
    private Rigidbody rb;
    [SerializeField]
    private bool noPush;
    private float startRadius;
    #endregion

    #region Inspector
    [SerializeField]
    private float lifetime = 0.4f;
    [SerializeField]
    private float pushLifeTime = 0.2f;

    /// <summary>
    /// Targets already hit during this activation, so each is pushed and damaged at most once;
    /// cleared on enable.
    /// </summary>
    private List<IHealth> wizardsHit = new List<IHealth>();

    [SerializeField]
    private float pushStrengthMult = 1f;
    [SerializeField]
    private float strengthIncreaseMult = 1f;
    [SerializeField]
    private float damageAmount = 2f;
    [SerializeField]
    private float maxRadius = 5.5f;
    #endregion

    #region Public Variables
    public override event EventHandler InitEvent;
    public override event EventHandler OnHitEvent;
    public Wizard ThisCaster { get => thisCaster; set => thisCaster = value; }
    public float StrengthIncreaseMult { get => strengthIncreaseMult; set => strengthIncreaseMult = value; }
    public float PushStrengthMult { get => pushStrengthMult; set => pushStrengthMult = value; }
    public float DamageAmount { get => damageAmount; set => damageAmount = value; }
    public Rigidbody Rb { get => rb; set => rb = value; }

    #endregion

    #region PunRPC Functions
    /// <summary>
    /// Positions and activates the effect, raises InitEvent, then moves it onto the caster's
    /// wizard, so the final placement comes from the caster rather than from thisPos and thisRot.
    /// </summary>
    [PunRPC]
    public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot)
    {
        gameObject.transform.position = thisPos;
        gameObject.transform.rotation = thisRot;
        gameObject.SetActive(true);
        InitEvent(this, new EventArgs());
        ThisCaster = IngameMatch.GetPlayer(casterPlayerNumber).wizard;

        transform.position = ThisCaster.transform.position;
        transform.rotation = ThisCaster.transform.rotation;

    }

    public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        gameObject.SetActive(true);
    }
    #endregion


    void Awake()
    {
        startLifeTime = lifetime;
        startPushLifeTime = pushLifeTime;
        startRadius = GetComponent<SphereCollider>().radius;
    }

    void OnEnable()
    {
        lifetime = startLifeTime;
        pushLifeTime = startPushLifeTime;
        GetComponent<SphereCollider>().enabled = true;
        GetComponent<SphereCollider>().radius = startRadius;
        noPush = false;
        wizardsHit.Clear();
    }


    void Start()
    {
        Rb = GetComponentInChildren<Rigidbody>();

    }
    private void LateUpdate()
    {

    }

    private void Update()
    {
        #region Radius Expand
        if (GetComponent<SphereCollider>().radius < maxRadius)
        {
            // The radius grows by maxRadius per second, so with the defaults it gains 1.1 in the
            // 0.2 s push window; the last step can pass maxRadius a little.
            GetComponent<SphereCollider>().radius += maxRadius * Time.deltaTime;
        }
        #endregion

        #region Push Lifetime

        // After the push window the collider is disabled, so no further hits occur while the
        // effect lives on until its lifetime ends.
        if (noPush == false)
        {
            pushLifeTime -= Time.deltaTime;
            if (pushLifeTime <= 0)
            {
                noPush = true;
                GetComponent<SphereCollider>().enabled = false;
            }
        }
        #endregion

        #region Total Lifetime
        lifetime -= Time.deltaTime;
        if (lifetime <= 0)
        {
            gameObject.SetActive(false);
        }
        #endregion
    }

    private void OnTriggerEnter(Collider other)
    {
        #region Projectile hit
        // Only the owner's copy applies hits; terrain, reflecting objects, objects without
        // IHealth, targets already hit and the caster are skipped.
        if (other.gameObject.tag != "Terrain" && other.gameObject.tag != "ReflectingObject" && GetComponent<PhotonView>().isMine
            && other.gameObject.GetComponent<IHealth>() != null && !wizardsHit.Contains(other.gameObject.GetComponent<IHealth>()) && other.GetComponent<IHealth>() != ThisCaster)
        {
            Vector3 adjustedForwardVector = ThisCaster.transform.forward;
            // The push vector runs from the centre to the target and is not normalized, so its
            // length equals their distance.
            velocity = other.transform.position - transform.position;
            wizardsHit.Add(other.gameObject.GetComponent<IHealth>());

            other.gameObject.GetComponent<PhotonView>().RPC("Push", PhotonTargets.All, velocity, pushStrengthMult, strengthIncreaseMult);
            // Damage is sent as damageAmount / 10, so the default 2 becomes 0.2.
            other.gameObject.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damageAmount / 10f);

            OnHitEvent(this, new EventArgs());
            if (other.GetComponent<Wizard>())
            {
                if (ThisCaster != null)
                {
                    other.GetComponent<Wizard>().LastDamagerWizard = ThisCaster;
                }
                else
                {
                    Debug.Log("Caster is null in: " + gameObject.name);
                }
            }
        }
        #endregion
    }

    #region Not Implemented
    public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
    }
    #endregion
}
