/*
 * Area effect spawned by Projectile.Explode. On Start it scales itself and its push range by the
 * match's explosion-size mutator and, on the owner, network-spawns an optional delayed effect; it
 * then lives for lifetime seconds. Each IHealth collider entering its trigger is pushed and
 * damaged through RPCs, with strength falling linearly from the centre to maxPushRange, and the
 * caster is recorded as last damager. Only a copy whose PhotonView isMine applies these;
 * wizardsHit limits each health to one hit, and a wizard equal to protectedCaster is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileExplosion : ProjectileHitEffect
{
    [SerializeField] private Wizard protectedCaster;
    [SerializeField] private GameObject delayedEffect;
    /// <summary>
    /// When true, the end of lifetime removes only this component and the object stays.
    /// </summary>
    [SerializeField] private bool _dontDestroyGameObject = false;
    /// <summary>
    /// Minimum values apply at maxPushRange and beyond, and maximum values at the centre.
    /// </summary>
    [SerializeField] private float minPushStrengthMultiplier, minDamage, maxDamage;
    [SerializeField] private float lifetime = 1.0f;
    [SerializeField] private float maxPushRange = 1.0f;
    [SerializeField] private float maxPushStrengthMultiplier = 1.0f;
    public List<IHealth> wizardsHit = new List<IHealth>();

    /// <summary>
    /// Passed through unchanged to each Push RPC.
    /// </summary>
    [SerializeField] public float strengthIncreaseMult = 1.0f;

    public Wizard ProtectedCaster
    {
        get { return protectedCaster; }
        set { protectedCaster = value; }
    }
    
    public override void Init(Wizard caster)
    {
        
        base.Init(caster);
        
    }
    private void Start()
    {
        transform.localScale *= IngameMatch.Mutators.ProjectileExplosionSizeMult;
        maxPushRange *= IngameMatch.Mutators.ProjectileExplosionSizeMult;
        // Only the owner spawns the delayed effect on the network, so one copy reaches every
        // client.
        if (delayedEffect != null && GetComponent<PhotonView>().isMine)
        {
            PhotonNetwork.Instantiate(delayedEffect.name, this.transform.position, this.transform.rotation, 0);
        }
    }

    private void Update ()
    {
        lifetime -= Time.deltaTime;
        if (lifetime <= 0)
        {
            if (_dontDestroyGameObject)
            {
                Destroy(this);
                return;
            }
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "NoCollision")
        {
            if (other.GetComponent<Shield>())
            {
                // A shield entering the trigger protects its caster from every later entry; a
                // wizard that entered earlier has already been hit.
                protectedCaster = other.GetComponent<Shield>().Caster;
            }

            IHealth health = other.GetComponent<IHealth>();
            GameObject target = other.gameObject;
            
            if (health != null)
            {
                if (GetComponent<PhotonView>().isMine)
                {
                    if (!wizardsHit.Contains(health))
                    {
                        if (target.GetComponent<Wizard>() != null)
                        {
                            if (target.GetComponent<Wizard>() != protectedCaster || protectedCaster == null)
                            {
                                wizardsHit.Add(health);
                                float distance = Vector3.Distance(transform.position, target.transform.position);

                                // Example: maxPushRange 2 and a target 0.5 away give t = 0.25, so
                                // with maxDamage 20 and minDamage 4 the damage is 16; at distance
                                // 2 or more, t clamps to 1.
                                float t = Mathf.Clamp(distance / maxPushRange, 0, 1);

                                float pushStrength =
                                    Mathf.Lerp(maxPushStrengthMultiplier, minPushStrengthMultiplier, t);

                                float damage = Mathf.Lerp(maxDamage, minDamage, t);

                                // The push runs from the centre to the target, and its length is
                                // the distance itself.
                                Vector3 push = target.transform.position - transform.position;
                                target.GetComponent<PhotonView>().RPC("Push", PhotonTargets.All, push, pushStrength, strengthIncreaseMult);

                                Debug.Log("PushOnHit");

                                if (damage > 0)
                                    target.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);

                                if (caster != null)
                                {
                                    // The caster is not recorded as its own last damager.
                                    if (health != caster)
                                    {
                                        health.LastDamagerWizard = caster;
                                    }
                                }
                                else
                                {
                                    Debug.LogError("Caster is null in: " + this.gameObject.name);
                                }
                            }
                        }
                        else
                        {
                            // Objects with IHealth that are not wizards get the same falloff but
                            // ignore protectedCaster.
                            float distance = Vector3.Distance(transform.position, target.transform.position);

                            float t = Mathf.Clamp(distance / maxPushRange, 0, 1);

                            float pushStrength = Mathf.Lerp(maxPushStrengthMultiplier, minPushStrengthMultiplier, t);

                            float damage = Mathf.Lerp(maxDamage, minDamage, t);

                            Vector3 push = target.transform.position - transform.position;
                            target.GetComponent<PhotonView>().RPC("Push", PhotonTargets.All, push, pushStrength, strengthIncreaseMult);

                            Debug.Log("PushOnHit");

                            if (damage > 0)
                                target.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);

                            if (caster != null)
                            {
                                if (health != caster)
                                {
                                    health.LastDamagerWizard = caster;
                                }
                            }
                            else
                            {
                                Debug.LogError("Caster is null in: " + this.gameObject.name);
                            }

                            wizardsHit.Add(health);
                        }
                    }
                }
            }
        }
    }
}
