/*
 * Drives one crystal's UI image through a set of animated states and keeps those states in step
 * across a Photon room. Each public state method has a matching [PunRPC] method. On a connected
 * master client the public method broadcasts that RPC to every client, itself included; otherwise
 * it runs the RPC body locally only. The RPC bodies set triggers on anim and sometimes
 * movementAnim, then record the new CrystalState, which State exposes read-only. Separately,
 * Update copies the sprite chosen by currentSprite onto the Image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrystalHelper : MonoBehaviour
{
    private Image image;

    /// <summary>
    /// Fractional sprite index that Update floors, so 2.7 shows sprites[2]; once floored it must
    /// lie between 0 and sprites.Length - 1 or Update throws.
    /// </summary>
    public float currentSprite;
    public Sprite[] sprites;

    public ParticleSystem particleSystem;

    public Animator anim;
    public Animator movementAnim;

    public Text scoreText;

    public bool dontHide;

    private List<Image> imageContainer = new List<Image>();
    public enum CrystalState
    {
        NotActivated,
        Activate,
        Selecting,
        NotSelected,
        Selected,
        Buying,
        Bought,
        Explode,
        PlayerTrigger,
        Hidden
    }
    private CrystalState state;
    public CrystalState State
    {
        get { return state; }
    }
     private PhotonView pw;
    /// <summary>
    /// Inspector-assigned references are kept, and the lookups only fill fields left empty.
    /// movementAnim has no lookup and must be assigned, since several RPC bodies call it directly.
    /// </summary>
    void Awake()
    {
        image = GetComponent<Image>();

        if (particleSystem == null)
        {
            particleSystem = GetComponentInChildren<ParticleSystem>();
        }
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        if (pw == null)
        {
            pw = GetComponent<PhotonView>();
        }
    }
    private void Update()
    {
        // Assigning only when the sprite differs avoids setting the Image's sprite every frame.
        if (image.sprite != sprites[Mathf.FloorToInt(currentSprite)])
        {
            image.sprite = sprites[Mathf.FloorToInt(currentSprite)];
        }
    }
    public void PlayParticles()
    {
        // The master client fans the call out to all clients; anyone else, offline or a non-master
        // client, just plays locally.
        if(PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("PlayParticlesRPC", PhotonTargets.All);
        }
        else
        {
            PlayParticlesRPC();
        }
    }
    [PunRPC]
    public void PlayParticlesRPC()
    {
        if (particleSystem != null)
        {
            particleSystem.Play();
        }
    }
    public void NotActivated()
    {
        if (PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("NotActivatedRPC", PhotonTargets.All);
        }
        else
        {
            NotActivatedRPC();
        }
    }
    [PunRPC]
    public void NotActivatedRPC()
    {
        anim.SetTrigger("NotActivated");
        movementAnim.SetTrigger("NotActivated");
        state = CrystalState.NotActivated;
    }
    public void Activate()
    {
        if (PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("ActivateRPC", PhotonTargets.All);
        }
        else
        {
            ActivateRPC();
        }
    }
    [PunRPC]
    public void ActivateRPC()
    {
        anim.SetTrigger("Activate");
        // Activation also fires the movement animator's NotActivated trigger, the same one
        // NotActivatedRPC uses.
        movementAnim.SetTrigger("NotActivated");
        state = CrystalState.Activate;
    }
    public void Selecting()
    {
        if(PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("SelectingRPC", PhotonTargets.All);
        }
        else
        {
            SelectingRPC();
        }
    }
    [PunRPC]
    public void SelectingRPC()
    {
        anim.SetTrigger("Selecting");
        state = CrystalState.Selecting;
    }
    [PunRPC]
    public void NotSelectedRPC()
    {
        anim.SetTrigger("NotSelected");
        state = CrystalState.NotSelected;
    }
    public void NotSelected()
    {
        if (PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("NotSelectedRPC", PhotonTargets.All);
        }
        else
        {
            NotSelectedRPC();
        }
    }
    [PunRPC]
    public void SelectedRPC()
    {
        anim.SetTrigger("Selected");
        state = CrystalState.Selected;
    }
    public void Selected()
    {
        if (PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("SelectedRPC", PhotonTargets.All);
        }
        else
        {
            SelectedRPC();
        }
    }
    [PunRPC]
    public void BuyingRPC()
    {
        anim.SetTrigger("Buying");
        // The movement trigger fires only when entering Buying from a state other than Bought,
        // PlayerTrigger or Buying. Repeated Buying calls, or a return from Bought, therefore do
        // not restart the movement animation.
        if (state != CrystalState.Bought && state != CrystalState.PlayerTrigger 
            && state != CrystalState.Buying)
        {
            movementAnim.SetTrigger("Buying");
        }
        state = CrystalState.Buying;
    }
    public void Buying()
    {
        if (PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("BuyingRPC", PhotonTargets.All);
        }
        else
        {
            BuyingRPC();
        }
    }
    [PunRPC]
    public void BoughtRPC()
    {
        anim.SetTrigger("Bought");
        state = CrystalState.Bought;
    }
    public void Bought()
    {
        if (PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("BoughtRPC", PhotonTargets.All);
        }
        else
        {
            BoughtRPC();
        }
    }
    [PunRPC]
    public void ExplodeRPC()
    {
        // Particles start through PlayParticles, which applies the same master-client routing as
        // the state methods.
        PlayParticles();

        anim.SetTrigger("Explode");
        state = CrystalState.Explode;
    }
    public void Explode()
    {
        if (PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("ExplodeRPC", PhotonTargets.All);
        }
        else
        {
            ExplodeRPC();
        }
    }
    [PunRPC]
    public void PlayerTriggerRPC()
    {
        anim.SetTrigger("PlayerTrigger");
        state = CrystalState.PlayerTrigger;
    }
    public void PlayerTrigger()
    {
        if (PhotonNetwork.connectedAndReady && PhotonNetwork.isMasterClient)
        {
            pw.RPC("PlayerTriggerRPC", PhotonTargets.All);
        }
        else
        {
            PlayerTriggerRPC();
        }
    }
    /// <summary>
    /// Unlike the other state changes, hiding is local only: no RPC is sent, so other clients keep
    /// their own state. With dontHide set, both Hide and Show do nothing.
    /// </summary>
    public void Hide()
    {
        if (!dontHide)
        {
            movementAnim.SetTrigger("Hide");
            state = CrystalState.Hidden;
        }
    }
    public void Show()
    {
        if (!dontHide)
        {
            // Showing reuses the networked NotActivated path, so the crystal comes back in
            // NotActivated whatever its state before hiding.
            NotActivated();
        }
    }
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
