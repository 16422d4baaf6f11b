/*
 * Runs one AI enemy in a Photon room: it picks a target, moves there with physics forces, attacks
 * on a timer, takes damage and pushes, then dies and despawns. Every updateTargetTimer seconds
 * FindNearestTarget picks a target. Normally that is the nearest point on a safe-zone object; with
 * ignoreBarriers it is the nearest living wizard. The result goes into rotateTowardsTarget and
 * closestTargetObject. On the owning client FixedUpdate moves toward the target and, once inside
 * attackRange, broadcasts StartAttack. Update then counts attackTimerTimer down and calls Attack,
 * whose coroutine lands the hit 1.1 seconds later as a spell projectile or a TakeDamage RPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using System;

public class Enemy : MonoBehaviour, IHealth
{
    [Header("Stats")]
    [SerializeField] private float health;

    [SerializeField]private float moveSpeed = 16;
    [SerializeField] private float moveSpeedModifiers;
    [SerializeField] private float minSpeed = 10;
    [SerializeField] private float moveDrag = 5;
    [SerializeField] private float damage = 10;

    [SerializeField] private float attackSpeed = 1.5f;
    [SerializeField] private float attackRange = 0.2f;
    [SerializeField] private int rewardForKilling;
    /// <summary>
    /// Countdown to the next Attack call; set to attackSpeed in Start and again after each hit.
    /// </summary>
    [SerializeField] private float attackTimerTimer;

    [SerializeField] private bool canTakeDmg = true;

    /// <summary>
    /// Base velocity change that Push scales by its strength multiplier and the push mutator.
    /// </summary>
    public float curPushStrength = 25;

    [SerializeField]
    private bool attacking;
    [SerializeField]
    private Item spellToCast;
    /// <summary>
    /// Ability instance created from spellToCast in Start; when set, attacks spawn its projectile
    /// instead of dealing direct damage.
    /// </summary>
    [SerializeField]
    private Ability actuallyCastingThisSpell;
    /// <summary>
    /// False: targets safe-zone objects and walks toward the point stored at the last retarget.
    /// True: targets living wizards and follows closestTargetObject's current position.
    /// </summary>
    [SerializeField]
    private bool ignoreBarriers;
    [Header("Parts")]
    public Animator animator;
    public PhotonView pw;
    public Rigidbody rb;
    [Header("Info")]
    [SerializeField] private bool dead;
    public Wizard lastDamager;
    private bool goldGiven;
    private List<StatusEffect> statusEffects = new List<StatusEffect>();
    private bool moving;
    [SerializeField] private Vector3 move;
    /// <summary>
    /// Point the enemy walks to and faces. It starts at Vector3.zero, and FindNearestTarget only
    /// replaces it with a nearer point.
    /// </summary>
    [SerializeField] private Vector3 rotateTowardsTarget;
    [SerializeField] private float updateTargetTimerTimer;
    [SerializeField] private float updateTargetTimer = 1;
    private Vector3 nearestWizard;

    [SerializeField] private bool canControl;
    [SerializeField]
    private GameObject closestTargetObject;
    public bool CanTakeDmg { get => canTakeDmg; set => canTakeDmg = value; }
    public float Health { get => health; set => health = value; }
    public bool Dead { get => dead; set => dead = value; }
    public Wizard LastDamagerWizard { get => lastDamager; set => lastDamager = value; }
    public Vector3 Move { get => move; set => move = value; }
    public bool CanControl { get => canControl; set => canControl = value; }
    public float MoveSpeedModifiers { get => moveSpeedModifiers; set => moveSpeedModifiers = value; }
    public bool Slippery { get; set; }
    
    
    [SerializeField]
    private EnemyType enemyType;
    private void Start()
    {
        if (pw == null)
        {
            pw = GetComponent<PhotonView>();
        }
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        
        // Both timers start full, so the first retarget comes after updateTargetTimer and the
        // first hit at least attackSpeed after attacking begins.
        updateTargetTimerTimer = updateTargetTimer;

        attackTimerTimer = attackSpeed;

        
        if(spellToCast != null)
        {
            InstantiateSpell(spellToCast);
        }
        startedAttack = false;
    }
    private void InstantiateSpell(Item spell)
    {
        // IndexOf gives -1 when the spell is not in the shared item list. That case, like any
        // out-of-range index, falls back to StartSpell's prefab, while Init still receives the raw
        // index.
        int index = IngameMatch.AllAvailableItems.IndexOf(spell);
        // Offline the ability is created locally. In a room only the owning client creates it over
        // the network by prefab name; other clients keep whatever is serialized in
        // actuallyCastingThisSpell.
        if (!PhotonNetwork.inRoom)
        {
            if(index > IngameMatch.AllAvailableItems.Count-1 || index < 0)
            {
                actuallyCastingThisSpell = Instantiate(IngameMatch.StartSpell.AbilityPrefab, transform.position, transform.rotation).GetComponent<Ability>();
            }
            else
            {
                actuallyCastingThisSpell = Instantiate(IngameMatch.AllAvailableItems[index].AbilityPrefab, transform.position, transform.rotation).GetComponent<Ability>();
            }
            
            actuallyCastingThisSpell.Init(null, index);
        }
        else if (GetComponent<PhotonView>().isMine)
        {
            
            if (index > IngameMatch.AllAvailableItems.Count - 1 || index < 0)
            {
                actuallyCastingThisSpell = PhotonNetwork.Instantiate(IngameMatch.StartSpell.AbilityPrefab.name, transform.position, transform.rotation, 0).GetComponent<Ability>();
            }
            else
            {
                actuallyCastingThisSpell = PhotonNetwork.Instantiate(IngameMatch.AllAvailableItems[index].AbilityPrefab.name, transform.position, transform.rotation, 0).GetComponent<Ability>();
            }
            actuallyCastingThisSpell.Init(null, index);
        }
    }
    void Update()
    {
        if (!dead)
        {
            updateTargetTimerTimer -= Time.deltaTime;

            if (updateTargetTimerTimer <= 0)
            {
                updateTargetTimerTimer = updateTargetTimer;
                FindNearestTarget();
            }
            // Eyeballs face the target object every frame; LateUpdate then strips everything but
            // yaw.
            if (closestTargetObject != null && enemyType == EnemyType.Eyeball)
            {
                transform.LookAt(closestTargetObject.transform.position, Vector3.up);
            }
            // Counting pauses while a hit is pending (startedAttack), so the next countdown begins
            // only after CountDownToAnimationHit finishes.
            if (attacking && !startedAttack)
            {
                

                attackTimerTimer -= Time.deltaTime;
                if (attackTimerTimer <= 0 && !Dead && CanControl)
                {
                    Attack();
                }
            }
        }
        else if(enemyType == EnemyType.Eyeball && deathRotation)
        {
            transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, transform.up, 0.5f * Time.deltaTime, 0.0f));
            transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, transform.right, 0.5f * Time.deltaTime, 0.0f));
        }
    }

    private void FixedUpdate()
    {
        // Drag is reapplied every physics step, so a change to the drag mutator takes effect
        // immediately.
        rb.drag = moveDrag * IngameMatch.Mutators.MovementDragMult;

        if (pw.isMine)
        {
            if (canControl && !dead && !Manager<TutorialManager>.Instance.IsTutorialMode)
            {
                // Example: moveSpeed 16 with modifiers -10 and MoveSpeedMult 1 gives 6, which is
                // raised to minSpeed 10; the speed never drops below minSpeed.
                float movespeed = (moveSpeed + MoveSpeedModifiers) * IngameMatch.Mutators.MoveSpeedMult;

                if (movespeed <= minSpeed)
                {
                    movespeed = minSpeed;
                }

                if (!ignoreBarriers)
                {
                    if (Vector3.Distance(rotateTowardsTarget, transform.position) > attackRange)
                    {
                        if (animator != null)
                        {
                            // Checking the local Run bool first avoids sending RunTriggerRPC every
                            // physics step while already running.
                            if (!animator.GetBool("Run"))
                            {
                                pw.RPC("RunTriggerRPC", PhotonTargets.All);
                            }
                        }

                        Vector3 difference = rotateTowardsTarget - transform.position;
                        // The force is kept level.
                        difference.y = 0;

                        Move = difference;
                        // Below y -0.1 no drive force is applied, so an enemy that has dropped
                        // below that height stops pushing toward its target.
                        if (transform.position.y < -0.1f)
                        {
                            Move = Vector3.zero;
                        }
                        if (closestTargetObject != null && closestTargetObject.GetComponent<Wizard>())
                        {
                            if (closestTargetObject.GetComponent<Wizard>().Dead)
                            {
                                // A dead wizard target is replaced by a far-off point.
                                // FindNearestTarget only accepts nearer points, so the call right
                                // after it can take any new target.
                                rotateTowardsTarget = new Vector3(10000, 10000, 10000);
                                Move = Vector3.zero;
                                FindNearestTarget();
                            }
                        }

                        if (Move != Vector3.zero)
                        {
                            // Inside FixedUpdate Time.deltaTime is the fixed step. With the
                            // default 0.02 s the factor deltaTime * 50 is 1, so the acceleration
                            // equals movespeed.
                            rb.AddForce(Move.normalized * movespeed * Time.deltaTime * 50, ForceMode.Acceleration);
                        }
                    }
                    else
                    {
                        if (animator != null)
                        {
                            if (animator.GetBool("Run"))
                            {
                                pw.RPC("StopRunningRPC", PhotonTargets.All);
                            }
                        }

                        // StartAttack is broadcast only while not attacking; that RPC sets
                        // attacking, and Attack clears it.
                        if (!attacking)
                        {
                            pw.RPC("StartAttack", PhotonTargets.All);
                        }
                    }
                    transform.LookAt(rotateTowardsTarget, Vector3.up);
                }
                else
                {
                    // Does nothing while no target object has been found.
                    if (closestTargetObject != null)
                    {
                        if (Vector3.Distance(closestTargetObject.transform.position, transform.position) > attackRange)
                        {
                            if (animator != null)
                            {
                                if (!animator.GetBool("Run"))
                                {
                                    pw.RPC("RunTriggerRPC", PhotonTargets.All);
                                }
                            }

                            Vector3 difference = closestTargetObject.transform.position - transform.position;
                            difference.y = 0;

                            Move = difference;
                            if (transform.position.y < -0.1f)
                            {
                                Move = Vector3.zero;
                            }
                            if (Move != Vector3.zero)
                            {
                                rb.AddForce(Move.normalized * movespeed * Time.deltaTime * 50, ForceMode.Acceleration);
                            }
                        }
                        else
                        {
                            if (animator != null)
                            {
                                if (animator.GetBool("Run"))
                                {
                                    pw.RPC("StopRunningRPC", PhotonTargets.All);
                                }
                            }

                            if (!attacking)
                            {
                                pw.RPC("StartAttack", PhotonTargets.All);
                            }
                        }
                        transform.LookAt(closestTargetObject.transform.position, Vector3.up);
                    }
                }
            }
            else
            {
               // Sent every physics step while the enemy cannot act (no control, dead or tutorial
               // mode), keeping Run false on all clients.
               pw.RPC("StopRunningRPC", PhotonTargets.All);
            }
        }
    }

    protected void LateUpdate()
    {
        if (!dead)
        {
            // Keeps living enemies upright by discarding pitch and roll, leaving only yaw.
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);            
        }
    }

    [PunRPC]
    void RunTriggerRPC()
    {
        if (animator != null)
        {
            // RunTrigger fires only on the change from not running, so repeated RPCs do not
            // restart the run animation.
            if (!animator.GetBool("Run"))
            {
                animator.SetTrigger("RunTrigger");
            }
            animator.SetBool("Run", true);
        }
    }
    [PunRPC]
    void StopRunningRPC()
    {
        if (animator != null)
        {
            animator.SetBool("Run", false);
        }
    }


    /// <summary>
    /// Linear scan by centre distance; returns null for an empty array.
    /// </summary>
    private GameObject GetClosestEnemy(GameObject[] enemies)
    {
        GameObject tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = transform.position;
        foreach (GameObject t in enemies)
        {
            float dist = Vector3.Distance(t.transform.position, currentPos);
            if (dist < minDist)
            {
                tMin = t;
                minDist = dist;
            }
        }
        return tMin;
    }
    /// <summary>
    /// Measures to the nearest point on each object's collider and skips objects without one. As a
    /// side effect it sets closestTargetObject to the winner. With no candidate it returns
    /// Vector3.zero and leaves closestTargetObject unchanged.
    /// </summary>
    private Vector3 GetClosestPositionOnClosestEnemy(GameObject[] enemies)
    {
        Vector3 returnPosition = Vector3.zero;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = transform.position;
        foreach (GameObject t in enemies)
        {
            Collider c = t.GetComponent<Collider>();
            if (c != null)
            {
                Vector3 tempPos = c.ClosestPoint(currentPos);
                float dist = Vector3.Distance(tempPos, currentPos);
                if (dist < minDist)
                {
                    returnPosition = tempPos;
                    minDist = dist;
                    closestTargetObject = t;
                }
            }
        }
        return returnPosition;
    }

    private void FindNearestTarget()
    {
        Vector3 newPos = Vector3.zero;

        List<GameObject> tempObjectList = new List<GameObject>();

        // Without ignoreBarriers every safe-zone object is a candidate; otherwise only the wizards
        // of players who are not dead.
        if(!ignoreBarriers)
        {
            tempObjectList.AddRange(Manager<ZapSafeZoneHandler>.Instance.allZones);
            newPos = GetClosestPositionOnClosestEnemy(tempObjectList.ToArray());
        }
        else
        {
            foreach (PlayerPun pPun in IngameMatch.Active.players)
            {
                if (!pPun.wizard.Dead)
                {
                    tempObjectList.Add(pPun.wizard.gameObject);
                }
            }
            newPos = GetClosestPositionOnClosestEnemy(tempObjectList.ToArray());
        }

        

        // The enemy switches to the new point only when it is nearer than its current target.
        if (Vector3.Distance(newPos, transform.position) < Vector3.Distance(rotateTowardsTarget, transform.position))
        {
            rotateTowardsTarget = newPos;
        }
    }

    [PunRPC]
    public void StartAttack(PhotonMessageInfo info)
    {
        if (animator != null)
        {
            animator.SetBool("Attacking", true);
        }
        attacking = true;
    }

    /// <summary>
    /// Called from Update when attackTimerTimer reaches zero. Marks the hit as pending, starts the
    /// delayed hit and ends the attacking phase. FixedUpdate may therefore send StartAttack again
    /// while the hit is still pending.
    /// </summary>
    public void Attack()
    {
        startedAttack = true;
        StartCoroutine(CountDownToAnimationHit());
        if (animator != null)
        {
            animator.SetTrigger("Attack");
        }
        attacking = false;
        if (animator != null)
        {
            animator.SetBool("Attacking", false);
        }
    }
    private bool startedAttack;
    private IEnumerator CountDownToAnimationHit()
    {
        // Example with attackSpeed 1.5: the first countdown runs 1.5 s and the hit lands 1.1 s
        // after Attack. The timer is only reset here, so while the enemy stays in range successive
        // hits are about 2.6 s apart.
        yield return new WaitForSeconds(1.1f);
        startedAttack = false;
        attackTimerTimer = attackSpeed;
        // The hit lands only if the owner still controls a living enemy and the target point is
        // still inside attackRange after the wait.
        if (pw.isMine && closestTargetObject != null && canControl && !dead && Vector3.Distance(rotateTowardsTarget, transform.position) < attackRange)
        {
            if(actuallyCastingThisSpell != null)
            {
                AbilityResult abilityResult = CreateSingleProjectile();
                // CreateSingleProjectile can return null (spell not ready, or this client is not
                // the owner), and then the attack does nothing.
                if (abilityResult)
                {
                    if (actuallyCastingThisSpell.spawnAboveTarget)
                    {
                        // Abilities flagged spawnAboveTarget keep their spawn height but move to
                        // the target's x and z.
                        abilityResult.transform.position = new Vector3(rotateTowardsTarget.x, abilityResult.transform.position.y, rotateTowardsTarget.z);
                    }
                    if (PhotonNetwork.inRoom)
                    {
                        abilityResult.GetComponent<PhotonView>().RPC("InitWithTargetAsEnemy", PhotonTargets.All, gameObject.layer, rotateTowardsTarget, abilityResult.gameObject.transform.position, abilityResult.gameObject.transform.rotation);
                    }
                    else
                    {
                        abilityResult.InitWithTargetAsEnemy(gameObject.layer, rotateTowardsTarget, abilityResult.gameObject.transform.position, abilityResult.gameObject.transform.rotation);
                    }
                    
                }
            }
            else
            {
                // Melee damage goes to the target's PhotonView as a TakeDamage RPC; a wizard
                // target also has LastDamagerNonWizard set to "THE VOID".
                closestTargetObject.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);
                if (closestTargetObject.GetComponent<Wizard>())
                {
                    closestTargetObject.GetComponent<Wizard>().LastDamagerNonWizard = "THE VOID";
                }
            }
        }
    }

    /// <summary>
    /// Returns the single slot of CreateProjectile(1), which may be null.
    /// </summary>
    public AbilityResult CreateSingleProjectile()
    {
        return CreateProjectile(1)[0];
    }

    /// <summary>
    /// Returns count slots. They stay null when the ability is not ReadyToFire, when another client
    /// owns this enemy, or when no projectile prefab is set. The cooldown restarts only when a
    /// prefab is present and the spawn loop has run.
    /// </summary>
    private AbilityResult[] CreateProjectile(int count)
    {
        AbilityResult[] abilities = new AbilityResult[count];

        if (!actuallyCastingThisSpell.ReadyToFire)
        {
            return abilities;
        }
        if (!PhotonNetwork.inRoom || GetComponent<PhotonView>().isMine)
        {
            if (actuallyCastingThisSpell.projectileToSpawn)
            {
                Vector3 projectilePositionOffset = actuallyCastingThisSpell.projectileSpawnOffset;
                SphereCollider sphereCollider = actuallyCastingThisSpell.projectileToSpawn.GetComponent<SphereCollider>();
                if (sphereCollider)
                {
                    // Example: radius 0.5 with ProjectileSizeMult 2 gives size 1, adding (0, 1, 1)
                    // to the offset. The offset is then rotated by the enemy's rotation.
                    float size = sphereCollider.radius * IngameMatch.Mutators.ProjectileSizeMult;
                    projectilePositionOffset += Vector3.up * size + Vector3.forward * size;
                }

                for (int i = 0; i < count; i++)
                {
                    AbilityResult ability = null;
                    // Prefabs whose name contains "3Split" are instantiated fresh. All others come
                    // from the pool, are handed to this enemy's owner and are activated in place.
                    if (actuallyCastingThisSpell.projectileToSpawn.name.Contains("3Split"))
                    {
                        if (PhotonNetwork.inRoom)
                        {
                            ability = PhotonNetwork.Instantiate(actuallyCastingThisSpell.projectileToSpawn.name, transform.position + transform.rotation * projectilePositionOffset, transform.rotation, 0).GetComponent<AbilityResult>();
                        }
                        else
                        {
                            ability = Instantiate(actuallyCastingThisSpell.projectileToSpawn, transform.position + transform.rotation * projectilePositionOffset, transform.rotation).GetComponent<AbilityResult>();
                        }
                    }
                    else
                    {
                        ability = Manager<PoolManager>.Instance.GetAbility(actuallyCastingThisSpell.projectileToSpawn.name);
                        ability.GetComponent<PhotonView>().TransferOwnership(pw.ownerId);
                        ability.gameObject.SetActive(true);
                        ability.transform.position = transform.position + transform.rotation * projectilePositionOffset;
                        ability.transform.rotation = transform.rotation;
                    }


                    if (ability != null)
                    {

                        ability.transform.localScale *= IngameMatch.Mutators.ProjectileSizeMult;

                        abilities[i] = ability;
                    }
                }

                actuallyCastingThisSpell.remainingCooldown = actuallyCastingThisSpell.cooldown;
                return abilities;
            }
            else
            {
                Debug.LogError("No projectile assigned to ability");
            }

            return new AbilityResult[count];
        }

        return abilities;
    }
    [PunRPC]
    public void TakeDamage(float damage, PhotonMessageInfo info)
    {
        // Damage is applied only by the owner of this enemy and only for calls addressed to this
        // PhotonView; death is then spread with the Kill RPC.
        if (CanTakeDmg && info.photonView == pw && info.photonView.isMine)
        {
            if (animator != null)
            {
                animator.SetTrigger("Hit");
            }
            // Example: 10 damage with DamageMult 1.5 removes 15, so 12 health drops to -3 and
            // triggers Kill.
            Health -= damage * IngameMatch.Mutators.DamageMult;
            if (Health <= 0)
            {
                pw.RPC("Kill", PhotonTargets.All);
            }
        }
    }
    [PunRPC]
    public void Kill(PhotonMessageInfo info)
    {
        if (!PhotonNetwork.inRoom || info.photonView == pw)
        {
            // Checking Dead first means repeated Kill RPCs from further hits do nothing.
            if (Dead == false)
            {
                if(animator != null)
                {
                    animator.SetBool("Dead", true);
                }

                Dead = true;
                // The NoCollision tag also makes Push ignore the corpse.
                gameObject.tag = "NoCollision";
                gameObject.layer = 12;

                StartCoroutine(CountDownToDespawn());

                if (Manager<WaveManager>.Instance.spawnedEnemies.Contains(this))
                {
                    Manager<WaveManager>.Instance.spawnedEnemies.Remove(this);
                }

                if (lastDamager != null)
                {
                    // goldGiven ensures the last damager is paid rewardForKilling at most once.
                    if (!goldGiven)
                    {
                        lastDamager.Dust += rewardForKilling;
                        goldGiven = true;
                    }
                }
            }
        }
    }
    private bool deathRotation;

    [PunRPC]
    public void Push(Vector3 direction, float strengthMult, float strengthIncreaseMult, PhotonMessageInfo info)
    {
        Debug.Log("voidling HIT");
        // && binds tighter than ||, so offline the push always applies, and in a room only the
        // owner applies it for calls to this view.
        if (!PhotonNetwork.inRoom || info.photonView == pw && pw.isMine)
        {
            direction.y = 0;

            if (tag != "NoCollision" && direction != Vector3.zero)
            {
                direction = direction.normalized;

                // VelocityChange ignores mass. curPushStrength 25, strengthMult 2 and PushMult 1
                // change velocity by 50 along the flattened direction.
                rb.AddForce(direction * curPushStrength * strengthMult * IngameMatch.Mutators.PushMult, ForceMode.VelocityChange);
            }
        }
    }
    /// <summary>
    /// Corpse lifecycle: 2.5 s of tumbling, then the collider is disabled and rotation frozen. Four
    /// seconds later the owner destroys it across the room, 6.5 s after death.
    /// </summary>
    IEnumerator CountDownToDespawn()
    {
        deathRotation = true;
        yield return new WaitForSeconds(2.5f);
        deathRotation = false;
        GetComponent<Collider>().enabled = false;

        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        yield return new WaitForSeconds(4f);
        if (pw.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }
    
    
    private void Rotate(Wizard target, Vector2 input)
    {
        // Acts only when an axis is outside the dead zone. The slerp factor deltaTime * 30 turns
        // most of the way within a few frames.
        if ((input.x > Manager<InputHandler>.Instance.axisDeadZone || input.x < -Manager<InputHandler>.Instance.axisDeadZone || input.y > Manager<InputHandler>.Instance.axisDeadZone || input.y < -Manager<InputHandler>.Instance.axisDeadZone) && input != Vector2.zero)
        {
            Vector3 directionToLookAt = new Vector3(input.x, 0, -input.y);
            target.transform.rotation = Quaternion.Slerp(target.transform.rotation, Quaternion.LookRotation(directionToLookAt, Vector3.up), Time.deltaTime * 30);
        }
    }
    private void Movement(Wizard target, Vector2 input)
    {
        if (input.x > Manager<InputHandler>.Instance.axisDeadZone || input.x < -Manager<InputHandler>.Instance.axisDeadZone || input.y > Manager<InputHandler>.Instance.axisDeadZone || input.y < -Manager<InputHandler>.Instance.axisDeadZone)
        {
            // Stick y maps to -z. Example: input (1, 1) becomes (1, 0, -1), is clamped to length 1
            // as about (0.71, 0, -0.71), and is halved again when moveSpeed is 100 or more.
            Vector3 direction = new Vector3(input.x, 0, -input.y);
            direction = Vector3.ClampMagnitude(direction, 1);
            if (moveSpeed >= 100)
            {
                direction = direction / 2;
            }
            target.Move = direction;
        }
        else
        {
            target.Move = Vector3.zero;
        }
    }

    private enum EnemyType
    {
        Voidling,
        Eyeball,
        spell
    }
}
