/*
 * Models one tile of a shrinking arena. It tracks which wizards stand inside its trigger, takes
 * networked damage, and when destroyed fades out over timed steps before deactivating. It shares
 * state with the handler from Manager<ZapSafeZoneHandler>: the handler reads localWizards and
 * disabled, and a dying tile removes itself from the handler's allZones. Neighbours are linked
 * through zoneBelow, zoneLeft and zoneRight, and CheckEdges lights the emitter facing a disabled
 * neighbour. Destruction starts either from TakeDamage at zero health or from the handler's
 * MakeArenaSmaller, in both cases through DisableRPC or the Disable coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

#pragma warning disable

public class ZapSafeZone : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake and called whenever wizards enter, leave, or are flushed on disable.
    /// </summary>
    private ZapSafeZoneHandler handler;
    public ZapSafeZone zoneBelow, zoneLeft, zoneRight;
    /// <summary>
    /// Wizards currently inside this tile's trigger. Enter adds without checking for an existing
    /// entry, so a wizard may appear more than once; exit removes every copy.
    /// </summary>
    public List<Wizard> localWizards = new List<Wizard>();

    /// <summary>
    /// Maximum health. The bar fill is currentHealth / startHealth, so 15 of 25 shows 0.6.
    /// </summary>
    public float startHealth = 25;
    public float currentHealth = 25;

    /// <summary>
    /// When this object is the handler's SafeZone, the list is indexed in step with innerZones:
    /// emitter k marks the loss of inner tile k.
    /// </summary>
    public List<GameObject> allEmitters = new List<GameObject>();
    public GameObject MiddleEmitter, LeftEmitter, RightEmitter;

    /// <summary>
    /// Filled in Awake with every child particle system, inactive ones included; ResetColor and
    /// Disable recolour them.
    /// </summary>
    public List<ParticleSystem> psList = new List<ParticleSystem>();
    public GameObject HealthBar, CanvasHoldingHealthBar;

    /// <summary>
    /// Set while the tile is being destroyed or is inactive. Neighbours and the handler read it to
    /// draw edges and to skip this tile.
    /// </summary>
    public bool disabled;
    /// <summary>
    /// Intensity of the first child light at Awake. ResetColor restores it, and each fade step
    /// removes an eighth of it.
    /// </summary>
    private float lightIntensity;
    /// <summary>
    /// Shown while the tile is inactive and hidden again when it is enabled.
    /// </summary>
    public GameObject purpleCloud;

   /// <summary>
   /// When the health bar is not assigned, it is found among active child images by the name
   /// HealthBar, and the last match wins. The bar's canvas starts hidden.
   /// </summary>
   void Awake()
    {
        currentHealth = startHealth;
        handler = Manager<ZapSafeZoneHandler>.Instance;
        disabled = false;
        psList.AddRange(GetComponentsInChildren<ParticleSystem>(true));

        if (GetComponentInChildren<Light>() != null)
        {
            lightIntensity = GetComponentInChildren<Light>().intensity;
        }

        if (HealthBar == null)
        {
            Image[] images = GetComponentsInChildren<Image>();
            foreach (Image image in images)
            {
                if (image.gameObject.name == "HealthBar")
                {
                    HealthBar = image.gameObject;
                }
            }
        }

        CanvasHoldingHealthBar = HealthBar.GetComponentInParent<Canvas>().gameObject;
        CanvasHoldingHealthBar.SetActive(false);

        if (HealthBar != null)
            HealthBar.GetComponent<Image>().fillAmount = currentHealth / startHealth;
    }

    /// <summary>
    /// Also runs at the end of a completed Disable. Each wizard leaves the list before WizardLeave
    /// is called, so the handler's safety check no longer counts this tile, and walking backwards
    /// keeps indices valid while removing. Health and colours are then reset for a later round, and
    /// the cloud is shown.
    /// </summary>
    void OnDisable()
    {
        disabled = true;
        for (int i = localWizards.Count - 1; i >= 0; i--)
        {
            Wizard wizard = localWizards[i];
            localWizards.RemoveAt(i);
            handler.WizardLeave(wizard);
        }
        ResetColor();

        if (purpleCloud != null)
            purpleCloud.SetActive(true);
    }

    private void OnEnable()
    {
        if (purpleCloud != null)
            purpleCloud.SetActive(false);
    }

    /// <summary>
    /// Restores full health and the handler's starting colours: particle systems whose name
    /// contains Line get lineStartColor, and all others get emitterStartColor.
    /// </summary>
    public void ResetColor()
    {
        currentHealth = startHealth;

        if (HealthBar != null)
            HealthBar.GetComponent<Image>().fillAmount = currentHealth / startHealth;

        if (GetComponentInChildren<Light>() != null)
        {
            GetComponentInChildren<Light>().color = Manager<ZapSafeZoneHandler>.Instance.lightStartColor;
            GetComponentInChildren<Light>().intensity = lightIntensity;
        }

        for (int i = 0; i < psList.Count; i++)
        {
            if (psList[i].name.Contains("Line"))
                psList[i].startColor = Manager<ZapSafeZoneHandler>.Instance.lineStartColor;
            else
                psList[i].startColor = Manager<ZapSafeZoneHandler>.Instance.emitterStartColor;
        }
    }

    /// <summary>
    /// The wizard is registered before the handler is called, so the handler's scan of allZones
    /// finds it here and marks it safe.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Wizard>())
        {
            localWizards.Add(other.GetComponent<Wizard>());
            handler.WizardEnter(other.GetComponent<Wizard>());
        }
    }

    /// <summary>
    /// Removes the wizard from this tile, then lets the handler recompute Safe over all remaining
    /// tiles, so a wizard standing across two tiles stays safe.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Wizard>())
        {
            Wizard wizard = other.GetComponent<Wizard>();

            for (int i = localWizards.Count - 1; i >= 0; i--)
            {
                if (localWizards[i] == wizard)
                    localWizards.RemoveAt(i);
            }
            handler.WizardLeave(wizard);
        }
    }

    /// <summary>
    /// For each assigned neighbour, the emitter on that side is shown while the neighbour is
    /// disabled and hidden otherwise; an unassigned side is left untouched. The handler calls this
    /// after resetting tiles, and Disable calls it on a dying tile's neighbours.
    /// </summary>
    public void CheckEdges()
    {
        if (zoneBelow)
        {
            if (zoneBelow.disabled)
            {
                if (MiddleEmitter != null)
                    MiddleEmitter.SetActive(true);
            }
            else
            {
                if (MiddleEmitter != null)
                    MiddleEmitter.SetActive(false);
            }
        }

        if (zoneLeft)
        {
            if (zoneLeft.disabled)
            {
                if (LeftEmitter != null)
                    LeftEmitter.SetActive(true);
            }
            else
            {
                if (LeftEmitter != null)
                    LeftEmitter.SetActive(false);
            }
        }

        if (zoneRight)
        {
            if (zoneRight.disabled)
            {
                if (RightEmitter != null)
                    RightEmitter.SetActive(true);
            }
            else
            {
                if (RightEmitter != null)
                    RightEmitter.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Damage counts only when the message targets this tile's PhotonView and this client owns it,
    /// so a single client decides when the tile dies. The match mutator scales it: 10 damage at
    /// multiplier 1.5 removes 15, taking 25 health to 10 and the bar to 0.4.
    /// </summary>
    [PunRPC]
    public void TakeDamage(float damage, PhotonMessageInfo info)
    {
        if (!disabled && info.photonView == GetComponent<PhotonView>())
        if (info.photonView.isMine)
        {
            currentHealth -= damage * IngameMatch.Mutators.DamageMult;

            // The bar is updated and revealed only in DefendTheEye.
            if (IngameMatch.GameMode == GameMode.DefendTheEye)
                if (HealthBar != null)
                {
                    HealthBar.GetComponent<Image>().fillAmount = currentHealth / startHealth;
                    CanvasHoldingHealthBar.SetActive(true);
                }

            // An inner tile first lights the SafeZone emitter at its own innerZones index,
            // buffered so clients that join later replay it. The disable sequence then starts on
            // all clients, with waitTimeBeforeDetonation as the length of each fade step.
            if (currentHealth <= 0)
            {
                    if (Manager<ZapSafeZoneHandler>.Instance.innerZones.Contains(this.gameObject))
                    {
                        Manager<ZapSafeZoneHandler>.Instance.GetComponent<PhotonView>().RPC("SetEmittersActive", PhotonTargets.AllBuffered, Manager<ZapSafeZoneHandler>.Instance.innerZones.IndexOf(this.gameObject));
                    }
                    GetComponent<PhotonView>().RPC("DisableRPC", PhotonTargets.All, Manager<ZapSafeZoneHandler>.Instance.waitTimeBeforeDetonation);
            }
        }
    }

    /// <summary>
    /// Network entry point, so every client runs the same fade coroutine.
    /// </summary>
    [PunRPC]
    public void DisableRPC(float wait)
    {
        StartCoroutine(Disable(wait));
    }

    /// <summary>
    /// Marks the tile disabled and drops it from allZones at once, so the handler stops counting it
    /// for safety and shrinking before the fade finishes.
    /// </summary>
    public IEnumerator Disable(float wait)
    {
        disabled = true;
        Manager<ZapSafeZoneHandler>.Instance.allZones.Remove(this.gameObject);

        // Losing the central SafeZone ends a DefendTheEye match as a loss; in other modes it only
        // logs a warning.
        if (Manager<ZapSafeZoneHandler>.Instance.SafeZone == this.gameObject)
        {
            switch (IngameMatch.GameMode)
            {
                case GameMode.DefendTheEye:
                    {
                        Manager<Announcer>.Instance.Announce("The void has consumed the arena!");
                        Manager<WinHandler>.Instance.DefendTheEyeWin = false;
                        IngameMatch.Instance.Win();
                        break;
                    }
                default:
                    {
                        Debug.LogWarning("SafeZone got disabled outside of wave based gameplay");
                        break;
                    }
            }
        }
        else
        {
            // Neighbours re-run CheckEdges, so any that link back to this tile now show the
            // emitter facing it.
            if (zoneBelow != null)
                zoneBelow.CheckEdges();
            if (zoneLeft != null)
                zoneLeft.CheckEdges();
            if (zoneRight != null)
                zoneRight.CheckEdges();

            bool fading = true;
            int rounds = 0;

            if (GetComponentInChildren<Light>())
                GetComponentInChildren<Light>().color = Manager<ZapSafeZoneHandler>.Instance.endColor;

            for (int i = 0; i < psList.Count; i++)
            {
                psList[i].startColor = Manager<ZapSafeZoneHandler>.Instance.endColor;
            }

            // Alpha on a 0–255 scale, lowered by 51 per step: 255, 204, 153, 102, 51, which gives
            // 1.0, 0.8, 0.6, 0.4 and 0.2.
            float fade = 255;

            while (fading)
            {

                // Stops early when shrinking has been halted outside DefendTheEye, or when
                // DefendTheEye is no longer active.
                if (!Manager<ZapSafeZoneHandler>.Instance.isDecreasing 
                    && IngameMatch.GameMode != GameMode.DefendTheEye 
                    || (IngameMatch.GameMode == GameMode.DefendTheEye && !Manager<ZapSafeZoneHandler>.Instance.isActive))
                    break;
                
                // fading turns false once rounds passes 4, but that round's body still runs, so
                // the loop makes five steps. Each step cuts light intensity by an eighth, leaving
                // 3/8, and waits wait real seconds, about 5 seconds in all when wait is 1.
                rounds++;
                    if (rounds > 4)
                        fading = false;
                    
                    if (GetComponentInChildren<Light>())
                        GetComponentInChildren<Light>().intensity -= (lightIntensity / 8);

                    for (int i = 0; i < psList.Count; i++)
                    {
                        Color endColor = Manager<ZapSafeZoneHandler>.Instance.endColor;
                        psList[i].startColor = new Color(endColor.r, endColor.g, endColor.b, fade / 255);
                    }
                    fade -= 51;

                    yield return new WaitForSecondsRealtime(wait);
            }

            // The tile deactivates only while shrinking is still on, and that deactivation fires
            // OnDisable to flush wizards and reset colours. An interrupted fade leaves the tile
            // active but flagged disabled.
            if (Manager<ZapSafeZoneHandler>.Instance.isDecreasing || 
                (IngameMatch.GameMode == GameMode.DefendTheEye && Manager<ZapSafeZoneHandler>.Instance.isActive))
            {
                disabled = true;
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Empty: nothing is written to or read from the stream.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        return;
    }
}
