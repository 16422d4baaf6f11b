using System;
using UnityEngine;

/// <summary>
/// A spell in one of a wizard's slots, or an enemy's spell; it sits on the AbilityPrefab of its
/// Item. Firing spawns projectileToSpawn at the caster, starts it on every client and restarts the
/// cooldown: the spell cannot fire again until the cooldown has run down.
/// </summary>
public class Ability : MonoBehaviour
{
    public Item item;

    [Header("Charging")]
    [SerializeField]
    private AbilityChargeMode chargeMode;
    [SerializeField]
    [Tooltip("Seconds to charge fully")]
    private float chargeTime = 1;
    [SerializeField]
    [Tooltip("How far a fully charged Position spell reaches")]
    private float positionChargeDistance = 10;

    [Header("Cooldown")]
    public float cooldown = 1;
    public float remainingCooldown;

    [Header("Casting")]
    public AudioClip castingAudio;
    public AudioClip onCastAudio;
    public Color color = Color.white;

    [Header("Result")]
    public GameObject projectileToSpawn;
    /// <summary>
    /// Where the result spawns, relative to the caster and turned with it.
    /// </summary>
    public Vector3 projectileSpawnOffset;
    /// <summary>
    /// A Position spell's result spawns over its target instead of in front of the caster.
    /// </summary>
    public bool spawnAboveTarget;

    private Wizard caster;
    private int slot;

    public Item Item
    {
        get { return item; }
    }

    public AbilityChargeMode ChargeMode
    {
        get { return chargeMode; }
    }

    public float ChargeTime
    {
        get { return chargeTime; }
    }

    public float PositionChargeDistance
    {
        get { return positionChargeDistance; }
    }

    public bool ReadyToFire
    {
        get { return remainingCooldown <= 0; }
    }

    /// <summary>
    /// The part of the cooldown still to run: 1 just after firing, 0 when ready. Setting it takes
    /// that part of this spell's own cooldown, so a rebound slot keeps its progress.
    /// </summary>
    public float CooldownPct
    {
        get { return cooldown > 0 ? remainingCooldown / cooldown : 0; }
        set { remainingCooldown = value * cooldown; }
    }

    /// <summary>
    /// Binds the spell to its caster (null for an enemy) and slot; comes first, before anything
    /// else is asked of it. An item id outside AllAvailableItems means the start spell, whose
    /// prefab the callers have then instantiated.
    /// </summary>
    public void Init(Wizard caster, int itemID, int slotID = -1)
    {
        this.caster = caster;
        slot = slotID;
        if (itemID >= 0 && itemID < IngameMatch.AllAvailableItems.Count)
        {
            item = IngameMatch.AllAvailableItems[itemID];
        }
        else
        {
            item = IngameMatch.StartSpell;
        }

        if (caster != null)
        {
            caster.SetAbilityPic(slot, item.Picture);
        }
    }

    private void Update()
    {
        if (remainingCooldown > 0)
        {
            remainingCooldown = Mathf.Max(0, remainingCooldown - Time.deltaTime);
        }
    }

    /// <summary>
    /// The wizard keeps the charge itself; a spell has nothing to prepare.
    /// </summary>
    public void StartCharging()
    {
    }

    public void FireWithTarget(Vector3 targetPos)
    {
        AbilityResult result = Spawn();
        if (result == null)
        {
            return;
        }

        if (spawnAboveTarget)
        {
            result.transform.position = new Vector3(targetPos.x, result.transform.position.y, targetPos.z);
        }

        if (PhotonNetwork.inRoom)
        {
            result.GetComponent<PhotonView>().RPC("InitWithTarget", PhotonTargets.All, caster.PlayerNumber, targetPos, result.transform.position, result.transform.rotation);
        }
        else
        {
            result.InitWithTarget(caster.PlayerNumber, targetPos, result.transform.position, result.transform.rotation);
        }
        Fired();
    }

    /// <summary>
    /// Fires along direction with the charge reached, 0 to 1.
    /// </summary>
    public void FireWithPower(Vector3 direction, float power)
    {
        AbilityResult result = Spawn();
        if (result == null)
        {
            return;
        }

        if (PhotonNetwork.inRoom)
        {
            result.GetComponent<PhotonView>().RPC("InitWithPower", PhotonTargets.All, caster.PlayerNumber, direction, power, result.transform.position, result.transform.rotation);
        }
        else
        {
            result.InitWithPower(caster.PlayerNumber, direction, power, result.transform.position, result.transform.rotation);
        }
        Fired();
    }

    /// <summary>
    /// Spawns the result at the caster as Enemy.CreateProjectile does: split projectiles are made
    /// fresh, the others come from the pool and are handed to the caster's owner. Nothing is
    /// spawned while the spell cools down.
    /// </summary>
    private AbilityResult Spawn()
    {
        if (!ReadyToFire)
        {
            return null;
        }
        if (!projectileToSpawn)
        {
            Debug.LogError("No projectile assigned to ability");
            return null;
        }

        Vector3 offset = projectileSpawnOffset;
        SphereCollider sphereCollider = projectileToSpawn.GetComponent<SphereCollider>();
        if (sphereCollider)
        {
            // A bigger projectile spawns higher and further out, clear of the caster.
            float size = sphereCollider.radius * IngameMatch.Mutators.ProjectileSizeMult;
            offset += Vector3.up * size + Vector3.forward * size;
        }
        Vector3 position = caster.transform.position + caster.transform.rotation * offset;
        Quaternion rotation = caster.transform.rotation;

        AbilityResult result;
        if (projectileToSpawn.name.Contains("3Split"))
        {
            if (PhotonNetwork.inRoom)
            {
                result = PhotonNetwork.Instantiate(projectileToSpawn.name, position, rotation, 0).GetComponent<AbilityResult>();
            }
            else
            {
                result = Instantiate(projectileToSpawn, position, rotation).GetComponent<AbilityResult>();
            }
        }
        else
        {
            result = Manager<PoolManager>.Instance.GetAbility(projectileToSpawn.name);
            result.GetComponent<PhotonView>().TransferOwnership(caster.GetComponent<PhotonView>().ownerId);
            result.gameObject.SetActive(true);
            result.transform.position = position;
            result.transform.rotation = rotation;
        }
        result.transform.localScale *= IngameMatch.Mutators.ProjectileSizeMult;

        // Projectile and ShockWave raise these without a null check. A pooled result is fired by
        // many spells, so it gets one listener, not one more for each shot.
        result.InitEvent -= IgnoreEvent;
        result.InitEvent += IgnoreEvent;
        result.OnHitEvent -= IgnoreEvent;
        result.OnHitEvent += IgnoreEvent;
        return result;
    }

    private static void IgnoreEvent(object sender, EventArgs e)
    {
    }

    private void Fired()
    {
        remainingCooldown = cooldown;
        caster.AbilityDoneFireSprite(slot);
    }

    /// <summary>
    /// Removes the spell, when its slot is rebound or the wizard's spells are stripped.
    /// </summary>
    public void Cleanup()
    {
        if (PhotonNetwork.inRoom && GetComponent<PhotonView>().isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
