/*
 * Drives the shrinking arena. It holds the inner, outer and central tiles, resets them for a
 * round, and on the master client removes one random tile per interval while shrinking is on.
 * Start rebuilds allZones and restores every tile, and StartDecreasing turns shrinking on. Update
 * counts down and calls MakeArenaSmaller, which destroys tiles through their DisableRPC. Tiles
 * report wizards through WizardEnter and WizardLeave, and each wizard's Safe flag is set from
 * whether any tile in allZones still lists it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

#pragma warning disable

public class ZapSafeZoneHandler : Manager<ZapSafeZoneHandler>
{
    /// <summary>
    /// Central tile; its allEmitters are indexed to match innerZones.
    /// </summary>
    public GameObject SafeZone;
    public List<Wizard> wizards = new List<Wizard>();
    /// <summary>
    /// allZones holds every tile not yet disabled; Disable removes entries and Start rebuilds the
    /// list.
    /// </summary>
    public List<GameObject> innerZones = new List<GameObject>(),
                            outerZones = new List<GameObject>(),
                            allZones = new List<GameObject>();

    /// <summary>
    /// Seconds between shrink steps; timer counts down from this value.
    /// </summary>
    public float intervals;
    public float timer;

    /// <summary>
    /// Set once no inner tile remains, which stops further shrink steps.
    /// </summary>
    public bool aquiredMinimumSize;
    public bool isDecreasing;
    public bool isActive;

    /// <summary>
    /// Once the outer ring is down to minOuterZones tiles, a roll of 1–99 above outerWeight removes
    /// an inner tile instead of an outer one.
    /// </summary>
    public float outerWeight = 75;
    public int minOuterZones = 3;
    public float waitTimeBeforeDetonation = 1;

    public Color lineStartColor, emitterStartColor, lightStartColor, endColor;

    /// <summary>
    /// Order matters. Every tile's disabled flag is cleared and allZones rebuilt before CheckEdges
    /// runs, so no neighbour reads as disabled and every edge emitter is hidden. ResetColor then
    /// restores full health and colours.
    /// </summary>
    public void Start()
    {
        allZones.Clear();
        wizards.Clear();

        aquiredMinimumSize = false;
        isDecreasing = false;
        isActive = false;
        timer = intervals;

        foreach (GameObject zone in innerZones)
        {
            zone.SetActive(true);
            zone.GetComponent<ZapSafeZone>().disabled = false;
            zone.GetComponent<ZapSafeZone>().localWizards.Clear();
            allZones.Add(zone);
        }
        foreach (GameObject zone in outerZones)
        {
            zone.SetActive(true);
            zone.GetComponent<ZapSafeZone>().disabled = false;
            zone.GetComponent<ZapSafeZone>().localWizards.Clear();
            allZones.Add(zone);
        }
        SafeZone.SetActive(true);
        SafeZone.GetComponent<ZapSafeZone>().disabled = false;
        SafeZone.GetComponent<ZapSafeZone>().localWizards.Clear();

        // The central tile's emitters mark destroyed inner tiles, so they all start hidden.
        foreach (GameObject go in SafeZone.GetComponent<ZapSafeZone>().allEmitters)
        {
            go.SetActive(false);
        }
        allZones.Add(SafeZone);

        foreach (GameObject go in innerZones)
        {
            go.GetComponent<ZapSafeZone>().CheckEdges();
            go.GetComponent<ZapSafeZone>().ResetColor();
        }

        foreach (GameObject go in outerZones)
        {
            go.GetComponent<ZapSafeZone>().CheckEdges();
            go.GetComponent<ZapSafeZone>().ResetColor();
        }

        SafeZone.GetComponent<ZapSafeZone>().CheckEdges();
        SafeZone.GetComponent<ZapSafeZone>().ResetColor();
        
    }

    /// <summary>
    /// Reactivates and recolours every tile and hides the centre emitters. In tutorial mode
    /// isActive is set but isDecreasing is not, so Update never shrinks the arena.
    /// </summary>
    public void StartDecreasing()
    {
        aquiredMinimumSize = false;

        if (!Manager<TutorialManager>.Instance.IsTutorialMode)
            isDecreasing = true;
        
        isActive = true;
        timer = intervals;


        foreach (GameObject go in innerZones)
        {
            go.SetActive(true);
            go.GetComponent<ZapSafeZone>().ResetColor();

        }

        foreach (GameObject go in outerZones)
        {
            go.SetActive(true);
            go.GetComponent<ZapSafeZone>().ResetColor();
        }

        foreach (GameObject go in SafeZone.GetComponent<ZapSafeZone>().allEmitters)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Only the master client counts down, so one client picks which tiles fall. The timer resets
    /// to intervals instead of carrying the overshoot; with intervals of 10, a tile goes roughly
    /// every 10 seconds.
    /// </summary>
    public void Update()
    {
        if (isDecreasing && PhotonNetwork.isMasterClient)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                timer = intervals;

                if (!aquiredMinimumSize)
                    MakeArenaSmaller(outerWeight, minOuterZones);
            }
        }
    }

    /// <summary>
    /// The parameters shadow the fields of the same names. Each pass collects the tiles not yet
    /// disabled, and the rounds counter is shared with the inner loops, capping all attempts at
    /// about 1000.
    /// </summary>
    public void MakeArenaSmaller(float outerWeight, int minOuterZones)
    {
        bool zoneDisabled = false;
        int rounds = 0;
        while (!zoneDisabled)
        {
            rounds++;
            if (rounds > 1000)
                break;

            List<GameObject> outerList = new List<GameObject>();
            List<GameObject> innerList = new List<GameObject>();

            for (int i = 0; i < outerZones.Count; i++)
            {
                if (outerZones[i].GetComponent<ZapSafeZone>() && !outerZones[i].GetComponent<ZapSafeZone>().disabled)
                    outerList.Add(outerZones[i]);
            }

            for (int i = 0; i < innerZones.Count; i++)
            {
                if (innerZones[i].GetComponent<ZapSafeZone>() && !innerZones[i].GetComponent<ZapSafeZone>().disabled)
                    innerList.Add(innerZones[i]);
            }

            // With no inner tile left, the minimum size is reached and Update stops calling this.
            if (innerList.Count <= 0)
            {
                aquiredMinimumSize = true;
                break;
            }

            // Outer tiles go first while more than minOuterZones remain. After that,
            // Random.Range(1, 100) yields 1–99; with outerWeight 75, a roll of 76–99 (24 of 99
            // values) takes an inner tile and any other roll takes an outer one. With no outer
            // tile left, the inner branch is always used.
            if (outerList.Count == 0 || outerList.Count <= minOuterZones)
            {
                if (outerList.Count == 0 | Random.Range(1, 100) > outerWeight)
                {
                    while (!zoneDisabled)
                    {
                        rounds++;
                        if (rounds > 1000)
                            break;

                        // Picks a random inner tile and retries until one passes GetActive().
                        int i = Random.Range(0, innerList.Count);
                        if (innerList[i].GetActive())
                        {
                            // Online, both the centre emitter and the disable go out as buffered
                            // RPCs so late joiners replay them; offline, the same two steps run
                            // locally.
                            if (PhotonNetwork.connectedAndReady)
                            {
                                GetComponent<PhotonView>().RPC("SetEmittersActive", PhotonTargets.AllBuffered, this.innerZones.IndexOf(innerList[i]));
                                innerList[i].GetComponent<PhotonView>().RPC("DisableRPC", PhotonTargets.AllBuffered, waitTimeBeforeDetonation);
                            }
                            else
                            {
                                SafeZone.GetComponent<ZapSafeZone>().allEmitters[this.innerZones.IndexOf(innerList[i])].SetActive(true);
                                StartCoroutine(innerList[i].GetComponent<ZapSafeZone>().Disable(waitTimeBeforeDetonation));
                            }

                            zoneDisabled = true;
                            break;
                        }
                    }
                }
                else
                {
                    while (!zoneDisabled)
                    {
                        rounds++;
                        if (rounds > 1000)
                            break;

                        int i = Random.Range(0, outerList.Count);

                        if (outerList[i].GetActive())
                        {
                            // Outer tiles have no centre emitter, so only DisableRPC is sent.
                            outerList[i].GetComponent<PhotonView>().RPC("DisableRPC", PhotonTargets.AllBuffered, waitTimeBeforeDetonation);

                            zoneDisabled = true;
                            break;
                        }
                    }
                }

            }
            else
            {
                while (!zoneDisabled)
                {
                    rounds++;
                    if (rounds > 1000)
                        break;

                    int i = Random.Range(0, outerList.Count);

                    if (outerList[i].GetActive())
                    {
                        outerList[i].GetComponent<PhotonView>().RPC("DisableRPC", PhotonTargets.AllBuffered, waitTimeBeforeDetonation);

                        zoneDisabled = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lights the centre emitter at an innerZones index; callers pass innerZones.IndexOf, which
    /// must fall within allEmitters.
    /// </summary>
    [PunRPC]
    public void SetEmittersActive(int indexNumber)
    {
        SafeZone.GetComponent<ZapSafeZone>().allEmitters[indexNumber].SetActive(true);
    }

    /// <summary>
    /// Entry and exit share one recompute, because the tile has already updated its own list before
    /// calling.
    /// </summary>
    public void WizardEnter(Wizard wizard)
    {
        WizardLeave(wizard);
    }

    /// <summary>
    /// A wizard is safe if any tile still in allZones lists it, so a tile removed by Disable stops
    /// counting before its fade ends. Every entry must carry a ZapSafeZone.
    /// </summary>
    public void WizardLeave(Wizard wizard)
    {
        bool isAnywhereSafe = false;

        foreach (GameObject go in allZones)
        {
            ZapSafeZone zone = go.GetComponent<ZapSafeZone>();

            if (zone.localWizards.Contains(wizard))
            {
                isAnywhereSafe = true;
            }
        }

        wizard.Safe = isAnywhereSafe;
    }

    /// <summary>
    /// Empty: nothing is written to or read from the stream.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        return;
    }

    /// <summary>
    /// Shows or hides the health bar canvas of every outer and inner tile and of the central one.
    /// </summary>
    public void EnableHealthbar(bool enabled)
    {
        foreach (GameObject go in outerZones)
        {
            go.GetComponent<ZapSafeZone>().CanvasHoldingHealthBar.SetActive(enabled);
        }
        foreach (GameObject go in innerZones)
        {
            go.GetComponent<ZapSafeZone>().CanvasHoldingHealthBar.SetActive(enabled);
        }

        SafeZone.GetComponent<ZapSafeZone>().CanvasHoldingHealthBar.SetActive(enabled);
    }
}
