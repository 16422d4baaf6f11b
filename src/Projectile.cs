/*
 * Runs a networked spell projectile. One of the PunRPC Init methods places it, takes its collision
 * layer from the caster's (or a given enemy) layer and sets a velocity. FixedUpdate then pushes
 * that velocity into the Rigidbody each physics step, while Update counts down lifetime, travel
 * distance and the self-hit grace period. Contacts funnel into Hit, which uses the target's
 * components to decide whether the projectile survives, credits the caster and raises OnHit and
 * OnHitEvent. Disabling makes the owner broadcast Explode, and OnEnable reruns Start so a reused
 * object begins fresh; clone names and the 3SplitNoColli tag select special behaviour.
 */
using System;
using System.Collections;
using Photon;
using UnityEngine;

/// <summary>
/// Unity adds a Rigidbody with this component; Start still searches the children for one if rb is
/// unset.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Projectile : AbilityResult
{
    /// <summary>
    /// Guards Lightning and Whale clones so only their first contact is resolved; Update also sets
    /// it before ending a flight, and Start clears it.
    /// </summary>
    [SerializeField] private bool hitSomething;

    // For destroying if it doesn't hit anything
    [SerializeField] private float lifeTime = 0;
    /// <summary>
    /// Spawned by Explode where the projectile ends; when null, Explode spawns nothing.
    /// </summary>
    [SerializeField] private ProjectileHitEffect explosionPrefab;
    /// <summary>
    /// Instantiated as a separate object on the first Start and restarted on later ones;
    /// FixedUpdate keeps it on the projectile.
    /// </summary>
    [SerializeField] private ProjectileTrail trailPrefab;

    //If true, projectile will go through regular stuff and only hit other things marked as thicc or terrain
    [SerializeField] [Tooltip("Only destroyed by terrain and other projectiles marked thicc.")] private bool thicc = false;
    /// <summary>
    /// Seconds counted down in Update; at zero the projectile and its collider objects move to
    /// layer 0, ending the same-layer exemption in Hit. Start restores it from startNoSelfHitTime.
    /// </summary>
    [SerializeField] private float noSelfHitTime = 1f;
    /// <summary>
    /// Base speed, scaled by the match's ProjectileSpeedMult mutator in every Init method and in
    /// Reflected.
    /// </summary>
    [SerializeField] private float speed;
    [SerializeField] private bool canHurtCaster = true;
    
    
    
    /// <summary>
    /// Height recorded in Start; 3SplitNoColli projectiles pin every body in rb2 to it on each
    /// physics step.
    /// </summary>
    private float maxY;
    /// <summary>
    /// Inspector values captured in Awake, so Start and Reflected can restore them after they have
    /// been counted down.
    /// </summary>
    private float startNoSelfHitTime;
    private float startLifeTime;
    [SerializeField] private GameObject chicken;
    [SerializeField] private float rotationSpeed = 0f;
    /// <summary>
    /// Caster of a shield this projectile struck; while it is set, Hit raises no OnHit, and Explode
    /// hands it to a ProjectileExplosion. OnDisable clears it.
    /// </summary>
    [SerializeField] private Wizard protectedCaster;
    /// <summary>
    /// Pitch in degrees applied to TarPit clones in Update; OnEnable resets it to 0.
    /// </summary>
    private float rotationAxis = 0f;

    [Header("Charging mode: Power")]
    [SerializeField] float powerSpeedChange = 40f;
    /// <summary>
    /// Launch power, reused by Reflected so a reflected projectile keeps its charged speed.
    /// </summary>
    private float startPower;

    [Header("Charging mode: Position")]
    [SerializeField] bool usePositionY = true;
    /// <summary>
    /// When true, the target-based Init methods resolve the hit at once with a sphere cast instead
    /// of flying.
    /// </summary>
    [SerializeField] bool instantHit = false;

    /// <summary>
    /// Every Rigidbody in the hierarchy, refilled in Start; FixedUpdate snaps each one to the main
    /// body.
    /// </summary>
    [SerializeField] private Rigidbody[] rb2 = new Rigidbody[0];
    
    private Wizard caster;

    public Wizard Caster => caster;

    public event EventHandler<ProjectileHitArgs> OnHit;

    public override event EventHandler OnHitEvent;
    public override event EventHandler InitEvent;

    private Vector3 velocity;
    public Vector3 Velocity //set in abilityresult.
    {
        get { return velocity; }
        set => velocity = value;
    }

    public bool CanHurtCaster => canHurtCaster;

    public float LifeTime
    {
        get { return lifeTime; }
        set { lifeTime = value; }
    }


    //Traveled distance
    private float distanceTravelled = 0;
    //"Set value for traveled distance"
    private float maxTravelDist = 0;


    private bool fired = false;
    private ProjectileTrail trail = null;

    [SerializeField] private Rigidbody rb;

    /// <summary>
    /// Blocks further reflections until ReflectDelay clears it 1.2 seconds after a Reflected RPC.
    /// </summary>
    private bool reflected = false;

    [PunRPC]
    public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot) // Init projectile from a position targeting another position. Check ability 2 or 3 for example on this
    {
        // Start runs first so per-flight state is reset before the given position, rotation and
        // layers are applied.
        Start();
        gameObject.transform.position = thisPos;
        gameObject.transform.rotation = thisRot;

        // A whale dropped by a SpawnEffect has no Ability listening, as a spell's own result has.
        InitEvent?.Invoke(this, new EventArgs());



        Player casterPlayer = IngameMatch.GetPlayer(casterPlayerNumber);
        caster = casterPlayer.wizard;

        // For caster layers 8 to 11, a 3SplitNoColli projectile moves every child collider to the
        // caster's layer plus ten; other caster layers leave the children as they are.
        if (gameObject.tag == "3SplitNoColli")
        {
            switch (caster.gameObject.layer)
            {
                case 8:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 18;
                    }

                    break;
                }
                case 9:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 19;
                    }

                    break;
                }
                case 10:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 20;
                    }

                    break;
                }
                case 11:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 21;
                    }

                    break;
                }
            }
        }

        // The root takes the caster's layer, and Hit ignores any target on the same layer until
        // noSelfHitTime runs out.
        gameObject.layer = caster.gameObject.layer;

        if (!usePositionY)
            targetPos.y = 0;

        // Example: from (0,0,0) to (3,0,4) with speed 10 and a mutator of 1.5, the direction is
        // (0.6,0,0.8) and the velocity is (9,0,12).
        velocity = (targetPos - transform.position).normalized * (speed * IngameMatch.Mutators.ProjectileSpeedMult);
        
        // For that target the distance is 5, and Update ends the flight once distanceTravelled
        // reaches it.
        maxTravelDist = Vector3.Distance(transform.position, targetPos); //calculates how far it should travel.
        if (instantHit)
        {
            // Sweeps a sphere the size of the SphereCollider up to the target. A hit moves the
            // projectile to the contact point and resolves it on that object; otherwise the
            // projectile lands on the target and resolves with no object.
            Ray ray = new Ray(transform.position, (targetPos - transform.position));
            if (Physics.SphereCast(ray, GetComponent<SphereCollider>().radius, out var hit, maxTravelDist))
            {
                transform.position = hit.point;
                Hit(hit.collider.gameObject);
            }
            else
            {
                transform.position = targetPos;
                Hit(null);
            }
        }

    }

    [PunRPC]
    public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot) // Init projectile from a position with a power that is synced
    {
        // The transform is placed before Start here, so maxY records the given launch height.
        gameObject.transform.position = thisPos;
        gameObject.transform.rotation = thisRot;
        
        Start();
        InitEvent.Invoke(this, new EventArgs());

        Player casterPlayer = IngameMatch.GetPlayer(casterPlayerNumber);
        caster = casterPlayer.wizard;

        if (gameObject.tag == "3SplitNoColli")
        {
            switch (caster.gameObject.layer)
            {
                case 8:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 18;
                    }

                    break;
                }
                case 9:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 19;
                    }

                    break;
                }
                case 10:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 20;
                    }

                    break;
                }
                case 11:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 21;
                    }

                    break;
                }
            }
        }

        gameObject.layer = caster.gameObject.layer;

        // Power adds speed on top of the mutated base speed; see powerSpeedChange for a worked
        // value.
        velocity = direction.normalized * (speed * IngameMatch.Mutators.ProjectileSpeedMult + powerSpeedChange*power);
        
        startPower = power;
    }

    public void Awake()
    {
        startLifeTime = LifeTime;

        startNoSelfHitTime = noSelfHitTime;
    }

    /// <summary>
    /// Resets per-flight state. Every Init method and OnEnable call it, besides Unity's own call,
    /// so it runs again whenever the object is reused.
    /// </summary>
    private void Start()
    {
        // Activates a disabled projectile; the OnEnable that follows calls Start once more.
        gameObject.SetActive(true);
        if (rb == null) rb = GetComponentInChildren<Rigidbody>();

        hitSomething = false;

        maxY = transform.position.y;
        rb2 = GetComponentsInChildren<Rigidbody>();
        // Stops 3SplitNoColli bodies and makes them non-kinematic again, undoing what OnDisable
        // did.
        if (gameObject.tag == "3SplitNoColli")
        {
            
            foreach (var rb in rb2)
            {
                rb.velocity = Vector3.zero;
                rb.isKinematic = false;
            }
            
        }

        fired = false;

        if (trailPrefab)
        {
            if (trail == null)
            {
                trail = Instantiate(trailPrefab, transform.position, Quaternion.identity);
            }
            else
            {
                trail.Start();
            }
        }

        LifeTime = startLifeTime;
        noSelfHitTime = startNoSelfHitTime;

        distanceTravelled = 0;
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step, so at 30 units/s and a step of 0.02 s
    /// the distance grows by 0.6 per step.
    /// </summary>
    private void FixedUpdate()
    {
        distanceTravelled += velocity.magnitude*Time.deltaTime; //for determining movment

        // rb2 also holds the main body, and every body is snapped onto it; 3SplitNoColli bodies
        // also keep the height from Start.
        foreach (var rb in rb2)
        {
            rb.transform.position = this.rb.transform.position;
            if (gameObject.tag == "3SplitNoColli")
            {
                rb.transform.position = new Vector3(rb.transform.position.x, maxY, rb.transform.position.z);
            }
        }

        // Velocity is written over each step, so the flight follows velocity rather than what
        // physics left in the body.
        rb.velocity = velocity;
        

        // Whale and TarPit clones do not turn to face their motion; Update rotates TarPit itself.
        if (name != "Whale(Clone)" && name != "TarPit(Clone)" && velocity != Vector3.zero)
            rb.rotation = Quaternion.LookRotation(velocity);

        if (trail)
        {
            // The trail is a separate object, so it is moved here to follow the projectile.
            trail.transform.position = transform.position;
        }
    }

    private void Update()
    {
        lifeTime -= Time.deltaTime;
        // Whale ignores travel distance and ends only through LifeTime or a terrain trigger, and
        // hits once, as there.
        if (((maxTravelDist > 0 && distanceTravelled >= maxTravelDist && name != "Whale(Clone)") || LifeTime <= 0f) && !(name == "Whale(Clone)" && hitSomething))
        {
            // Setting hitSomething first keeps a Whale whose lifetime has run out from being
            // resolved again on the next frame.
            hitSomething = true;
            Hit(null);
        }

        // TarPit clones spin about x at rotationSpeed degrees per second, set as an absolute Euler
        // angle.
        if (name == "TarPit(Clone)")
        {
            rotationAxis += Time.deltaTime * rotationSpeed;
            if (rotationAxis >= 180)
                rotationAxis -= Time.deltaTime;
            if (rotationAxis <= - 180)
                rotationAxis += Time.deltaTime;
            
            rb.rotation = Quaternion.Euler(rotationAxis, 0, 0);
        }

        if (noSelfHitTime > 0)
        {
            //Disable layermask that allows projectile to hit the player that shot it
            noSelfHitTime -= Time.deltaTime;
            if (noSelfHitTime <= 0f)
            {
                // After layer 0 is set, the same-layer check in Hit no longer spares the caster.
                gameObject.layer = 0;
                foreach (var col in this.GetComponentsInChildren<Collider>())
                {
                    col.gameObject.layer = 0;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Lightning and Whale resolve only their first collision; TarPit resolves every collision
        // except with objects carrying a Wizard.
        if (name == "Lightning(Clone)" || name == "TarPit(Clone)" || name  == "Whale(Clone)")
        {
            if (name == "TarPit(Clone)")
            {
                if (collision.gameObject.GetComponent<Wizard>() == null) 
                   Hit(collision.gameObject);
            }
            else
            {
                if(!hitSomething)
                {
                    hitSomething = true;
                    Hit(collision.gameObject);
                }
            }
        }
        else // Everything but lightning, tar pit and whale
        {
            // Other projectiles ignore terrain here. A 3SplitNoColli projectile hits only things
            // on another layer, comparing the root of another Projectile when the collider belongs
            // to one.
            if (collision.gameObject.tag != "Terrain" && collision.gameObject.tag != "ReflectingObject")
            {
                if (gameObject.tag == "3SplitNoColli")
                {
                    if (collision.gameObject.GetComponentInParent<Projectile>())
                    {
                        if (collision.gameObject.GetComponentInParent<Projectile>().gameObject.layer != this.gameObject.layer)
                        {
                            Hit(collision.gameObject);
                        }
                    }
                    else if ( collision.gameObject.layer != this.gameObject.layer) 
                    {
                        Hit(collision.gameObject);
                    }
                }
                else
                {
                    Hit(collision.gameObject);
                }
            }
            else if (collision.gameObject.tag == "ReflectingObject" && !reflected )
            {
                // The first contact with a ReflectingObject sends Reflected to all clients with
                // the swinger's facing and player id; the flag stays set until ReflectDelay clears
                // it.
                reflected = true;

                if (collision.gameObject.GetComponent<BatterSwing>())
                {
                    
                    GetComponent<PhotonView>().RPC("Reflected", PhotonTargets.All, collision.gameObject.GetComponent<BatterSwing>().ThisCaster.transform.forward, collision.gameObject.GetComponent<BatterSwing>().ThisCaster.gameObject.GetComponent<PhotonView>().ownerId);
                }
                else if (collision.gameObject.GetComponent<BatParticleCollision>())
                {
                    GetComponent<PhotonView>().RPC("Reflected", PhotonTargets.All, collision.gameObject.GetComponent<BatParticleCollision>().CasterLook.forward, collision.gameObject.GetComponent<BatParticleCollision>().BatParent.ThisCaster.gameObject.GetComponent<PhotonView>().ownerId);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Terrain" && name == "Whale(Clone)" && !hitSomething)
      {
            hitSomething = true;
           Hit(col.gameObject);
      }
    }

    /// <summary>
    /// Resolves a contact, where target is null when the flight ended without an object. destroy
    /// starts true, and only the thicc branch can clear it; the events at the end fire even when
    /// the projectile survives.
    /// </summary>
    private void Hit(GameObject target)
    {
        // A same-layer target is skipped with no effect, which keeps a new projectile from
        // striking its own caster.
        if (target != null && target.layer == gameObject.layer)
        {
            Debug.LogWarning("Hit itself");
            return;
        }
        GameObject damagedPlayer = null;
        if (target)
        {
            IHealth health = target.GetComponent<IHealth>();
            if (health != null)
            {
                damagedPlayer = target;
            }
        }
        bool destroy = true;

        // A thicc projectile survives anything with IHealth. Against projectiles, mines and
        // shields its fate follows their settings.
        if (thicc)
        {
            if (damagedPlayer)
            {
                destroy = false;
            }
            if (target)
            {
                if (target.GetComponent<Projectile>())
                {
                    Projectile projectile = target.GetComponent<Projectile>();
                    if (projectile)
                    {
                        // Two projectiles stop each other only when the one struck is also thicc.
                        destroy = projectile.thicc;
                    }
                }
                else if (target.GetComponent<MagicMine>())
                {
                    MagicMine mine = target.GetComponent<MagicMine>();
                    if (mine)
                    {
                        // The mine and this projectile are both destroyed only when the mine has
                        // blowWhenShot.
                        destroy = mine.blowWhenShot;
                        
                        mine.destroy = mine.blowWhenShot;
                    }
                }
                else if (target.GetComponent<Shield>())
                {
                    Shield shield = target.GetComponent<Shield>();
                    if (shield)
                    {
                        // Needs a DamageOnHit on this projectile. The shield breaks whenever this
                        // projectile is thicc, and the projectile stops only on a thicc shield.
                        shield.health -= this.GetComponent<DamageOnHit>().DamageAmount;
                        // Remembering the shielded caster stops the OnHit event below and is
                        // passed to the explosion so it spares that caster; a projectile that
                        // goes through the shield remembers no one.
                        protectedCaster = shield.thicc ? shield.Caster : null;
                        destroy = shield.thicc;
                        shield.destroy = this.thicc;
                    }
                }
                else if (target.GetComponent<PushingSpeedBoost>())
                {
                    PushingSpeedBoost speedBoost = target.GetComponent<PushingSpeedBoost>();
                    // The speed boost is reset on every client and the projectile stops; OnHit
                    // reports the boost's caster rather than the object touched.
                    speedBoost.GetComponent<PhotonView>().RPC("ResetMoveSpeed", PhotonTargets.All);
                    destroy = true;
                    OnHit.Invoke(this, new ProjectileHitArgs(speedBoost.Caster.GetComponent<IHealth>(), target)); //needed for fire bolt
                    
                    
                        
                    
                }
                else if (target.GetComponent<ShieldObject>())
                {
                    ShieldObject shieldObj = target.GetComponent<ShieldObject>();
                    if (shieldObj)
                    {
                        // Works like the Shield case but remembers no caster, so OnHit can still
                        // fire.
                        shieldObj.Health -= this.GetComponent<DamageOnHit>().DamageAmount;
                        destroy = shieldObj.thicc;
                        shieldObj.destroy = this.thicc;
                    }
                }
                else
                {
                    IHealth health = target.GetComponent<IHealth>();
                    if (health != null)
                    {
                        
                        damagedPlayer = target;
                    }
                }
            }
        }
        else
        {
            
            // A projectile that is not thicc stops on anything it hits.
            if (target)
            {
                
                if (target.GetComponent<PushingSpeedBoost>())
                {
                   
                    Debug.Log("Target is pushing speed boost");
                    if(target.GetComponent<PushingSpeedBoost>().Caster != null)
                    {
                        OnHit.Invoke(this, new ProjectileHitArgs(target.GetComponent<PushingSpeedBoost>().Caster.GetComponent<IHealth>(), target)); //needed for fire bolt
                    }
                    
                }

                else if (target.GetComponent<Shield>())
                {
                    Shield shield = target.GetComponent<Shield>();
                    if (shield)
                    {
                        shield.health -= this.GetComponent<DamageOnHit>().DamageAmount;
                        // The shield's caster is always remembered here, so no OnHit follows.
                        protectedCaster = shield.Caster;
                    }
                }
            }
        }

        // Whales explode at once and deactivate two seconds later through DelayWhale. Others are
        // disabled on every client by the owner's RPC, and locally when offline or not the owner.
        if (destroy)
        {
            if (name == "Whale(Clone)")
            {
                StartCoroutine(DelayWhale(2.0f));
            }
            else if (GetComponent<PhotonView>().isMine)
            {
                if (PhotonNetwork.connected)
                {
                    GetComponent<PhotonView>().RPC("Disable", PhotonTargets.All);
                }
                else
                {
                    Disable();
                }
            }
            else
            {
                Disable();
            }
        }
        


        // Records the caster as last damager on the health that was hit; when there is no caster,
        // only an error is logged.
        if (damagedPlayer)
        {
            // A wizard hit by its own spell is not its own last damager.
            if (caster == null || damagedPlayer != caster.gameObject)
            {
                

                if (caster != null)
                {
                    damagedPlayer.GetComponent<IHealth>().LastDamagerWizard = caster;
                }
                else
                {
                    Debug.LogError("Caster is null in: " + this.gameObject.name);
                }
            }
        }
        
        // OnHit needs a damaged health and no protected caster.
        if (OnHit != null && protectedCaster == null && damagedPlayer != null)
            OnHit.Invoke(this, new ProjectileHitArgs(damagedPlayer.GetComponent<IHealth>(), damagedPlayer));

        if (OnHitEvent != null)
            OnHitEvent.Invoke(this, new EventArgs());
    }

    //equivalent of SetActive(false) which can be called by an RPC
    [PunRPC]
    public void Disable()
    {
        // Deactivation runs OnDisable, which starts the explosion and clean-up.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// For non-whales, the owner broadcasts Explode at the current position and the trail ends;
    /// whales explode in DelayWhale instead. 3SplitNoColli objects are frozen and then destroyed
    /// over the network by their owner, so they are not reused.
    /// </summary>
    private void OnDisable()
    {
        if (name != "Whale(Clone)")
        {

            if (GetComponent<PhotonView>().isMine)
            {
                GetComponent<PhotonView>().RPC("Explode", PhotonTargets.All, transform.position);
            }

            if (trail)
                trail.Done();
        }
        if (gameObject.tag == "3SplitNoColli")
        {
            foreach (var rb in rb2)
            {
                rb.velocity = Vector3.zero;
                rb.isKinematic = true;
            }

            if (GetComponent<PhotonView>().isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
        else if (gameObject.name.Contains("TarPit"))
        {
            rb.velocity = Vector3.zero;
        }

       
        // Cleared so a reused projectile starts protecting no one.
        protectedCaster = null;
    }

    private void OnEnable()
    {
        // Start resets the state left by the previous flight when a pooled object is enabled
        // again.
        Start();
        if (name == "TarPit(Clone)")
        {
            rotationAxis = 0;
        }
    }


    [PunRPC]
    public void Reflected(Vector3 forwardPos, int ownerID)
    {
        // Runs on every client: ownership passes to the reflecting wizard's player. The projectile
        // then heads along their facing at its launch speed (base plus the startPower bonus), its
        // lifetime restarts, and the root moves to layer 0.
        GetComponent<PhotonView>().TransferOwnership(ownerID);
        velocity = forwardPos.normalized * (speed * IngameMatch.Mutators.ProjectileSpeedMult + powerSpeedChange * startPower);
        LifeTime = startLifeTime;
        gameObject.layer = 0;

        StartCoroutine(ReflectDelay());
    }

    IEnumerator ReflectDelay()
    {
        // Keeps the projectile from being reflected twice by one swing.
        yield return new WaitForSeconds(1.2f);
        reflected = false;
    }


    [PunRPC]
    public void Explode(Vector3 explodePos)
    {
        // Runs on every client, and each builds its own local effect from explosionPrefab. TarPit
        // and Frostbolt effects sit at a fixed height and give the caster to every
        // ProjectileHitEffect on them, and Whale effects sit at another fixed height.
        if (explosionPrefab != null)
        {
            if (this.name == "TarPit(Clone)")
            {
                // Levels the TarPit before the effect is placed under it.
                rb.rotation = Quaternion.Euler(0, 0, 0);
            }
            if (this.name == "TarPit(Clone)" || this.name == "Frostbolt(Clone)")
            { 
                ProjectileHitEffect hitEffect = Instantiate(explosionPrefab, new Vector3(explodePos.x, 1.39f, explodePos.z), Quaternion.identity);
                Debug.Log("Caster: " + caster);
                foreach (ProjectileHitEffect projectileHitEffect in hitEffect.GetComponents<ProjectileHitEffect>())
                {
                    
                    projectileHitEffect.Init(caster);
                }
                
                var triggerZone = hitEffect.GetComponent<TriggerZone>();
                
                if (triggerZone)
                {
	                // Any TriggerZone on the effect is started with Go.
	                triggerZone.Go();
                }
            }
            else if (this.name == "Whale(Clone)")
            {
                ProjectileHitEffect hitEffect = Instantiate(explosionPrefab, new Vector3(explodePos.x, 0.54f, explodePos.z), Quaternion.identity);
                hitEffect.Init(caster);
                var triggerZone = hitEffect.GetComponent<TriggerZone>();
                if (triggerZone)
                {
	                triggerZone.Go();
                }
            }
            else
            {
                // Other effects appear at the exact point; a ProjectileExplosion there also gets
                // protectedCaster, so it spares a shielded caster.
                ProjectileHitEffect hitEffect = Instantiate(explosionPrefab, explodePos, Quaternion.identity);
                if (hitEffect.GetComponent<ProjectileExplosion>())
                {
                    hitEffect.GetComponent<ProjectileExplosion>().Init(caster);
                    hitEffect.GetComponent<ProjectileExplosion>().ProtectedCaster = protectedCaster;
                }
                hitEffect.Init(caster);
                var triggerZone = hitEffect.GetComponent<TriggerZone>();
                if (triggerZone)
                {
	                triggerZone.Go();
                }
            }
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    /// <summary>
    /// Explodes locally with no RPC, where each client runs Hit, then ends the trail and
    /// deactivates after delay seconds. OnDisable skips whales, so this is their only explosion.
    /// </summary>
    IEnumerator DelayWhale(float delay)
    {
        Explode(transform.position);
        if (trail)
            trail.Done();
        yield return new WaitForSeconds(delay);

        gameObject.SetActive(false);
    }

    [PunRPC]
    public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos,
        Quaternion thisRot)
    {
        // The given enemyLayer plays the part of the caster's layer throughout.
        Start();
        // A pooled projectile keeps the wizard who threw it last; an enemy's spell has no caster.
        caster = null;
        
        gameObject.transform.position = thisPos;
        gameObject.transform.rotation = thisRot;
        
        // An enemy's spell has no Ability listening, as a wizard's has.
        InitEvent?.Invoke(this, new EventArgs());

        if (gameObject.tag == "3SplitNoColli")
        {
            switch (enemyLayer)
            {
                case 8:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 18;
                    }

                    break;
                }
                case 9:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 19;
                    }

                    break;
                }
                case 10:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 20;
                    }

                    break;
                }
                case 11:
                {
                    foreach (var coll in GetComponentsInChildren<Collider>())
                    {
                        coll.gameObject.layer = 21;
                    }

                    break;
                }
            }
        }

        gameObject.layer = enemyLayer;

        if (!usePositionY)
            targetPos.y = 0;

        velocity = (targetPos - transform.position).normalized * (speed * IngameMatch.Mutators.ProjectileSpeedMult);

        if (instantHit)
        {
            Ray ray = new Ray(transform.position, (targetPos - transform.position));
            // The sweep reaches the target, as in InitWithTarget.
            maxTravelDist = Vector3.Distance(transform.position, targetPos);
            if (Physics.SphereCast(ray, GetComponent<SphereCollider>().radius, out var hit, maxTravelDist))
            {
                transform.position = hit.point;
                Hit(hit.collider.gameObject);
            }
            else
            {
                transform.position = targetPos;
                Hit(null);
            }
        }
         // After any instant hit, velocity points along the projectile's forward axis at base
         // speed plus one unit of power, and startPower becomes 1 so Reflected uses the same
         // speed.
         velocity = transform.forward.normalized * (speed * IngameMatch.Mutators.ProjectileSpeedMult + powerSpeedChange * 1f); //fix för enemy
         startPower = 1f; //fix för enemy
    }



    /// <summary>
    /// PlayerHit is the health being credited, and ObjectHit is what was touched; they differ for a
    /// PushingSpeedBoost, whose caster's health is reported.
    /// </summary>
    public class ProjectileHitArgs : EventArgs
    {
        public IHealth PlayerHit { get; private set; }

        public GameObject ObjectHit { get; private set; }

        public ProjectileHitArgs(IHealth playerHit, GameObject objectHit)
        {
            PlayerHit = playerHit;
            ObjectHit = objectHit;
        }
    }
}
