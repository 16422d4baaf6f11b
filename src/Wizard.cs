/*
 * Drives one player's wizard. The input handler calls the DoAction overloads, which turn buttons,
 * axes and sticks into a flat Move vector and a facing; FixedUpdate then applies Move as Rigidbody
 * force. Charging, firing and binding abilities, taking damage, dying, reviving and resetting all
 * run as Photon RPCs, and on most of them owner checks decide which client does the work. Each
 * frame Update moves the charge level, places the targeting line and marker, and updates the
 * health, push and cooldown bars. It also counts down status effects and safe-zone damage and
 * plays the death trail. OnPhotonSerializeView keeps remote copies in step for cosmetics, player
 * number, health, push strength, dust, movement and control. SpawnPlayerUI must pad
 * activeAbilities to abilitySlotCount before any BindAbility can land in a slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds a Rigidbody whenever this component is added, so Start's GetComponent for rb finds a
/// body to drive. The AudioSource and PhotonView are not required this way; if they are missing,
/// Start only logs a warning.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
/// <summary>
/// Makes the object a player controlled wizard
/// </summary>
public class Wizard : MonoBehaviour, IInputSelection, IHealth
{
    #region Basic Wizard Data
    /// <summary>
    /// The number of the player controlling this wizard, used to assign robe color based on player slot
    /// </summary>
    [SerializeField]
    [Header("Basic")]
    private int playerNumber = 0;

    /// <summary>
    /// The joystick that this player has assigned to them
    /// </summary>
    [SerializeField]
    private int joystickNumber = 0;

    /// <summary>
    /// Health
    /// </summary>
    [SerializeField]
    private float curHealth;
    /// <summary>
    /// Flat speed bonus. Movement adds it to moveSpeed before the MoveSpeedMult mutator, and the
    /// slippery cap adds it to MaxSpeed. ResetWizard and Revive set it to zero, and
    /// OnPhotonSerializeView syncs it to remote copies.
    /// </summary>
    [SerializeField]
    private float moveSpeedModifiers;
    public float MoveSpeedModifiers { get => moveSpeedModifiers; set => moveSpeedModifiers = value; }
    [SerializeField]
    private float speedDragIncrease;

    [SerializeField]
    private bool p1UseMouse;
    public bool P1UseMouse { get => p1UseMouse; set => p1UseMouse = value; }
    /// <summary>
    /// Just some short hand for a bit of coding
    /// </summary>
    [SerializeField]
    private bool activateMouse;
    public bool ActivateMouse { get => activateMouse; set => activateMouse = value; }

    private int loadedAbIndex;

    [SerializeField]
    private LookAtMouse lookAtMouseScript;

    [SerializeField]
    public Animator animator;

    /// <summary>
    /// Items bound into slots 0, 1, 2… in array order by SpawnPlayerUI and ResetWizard. Each goes
    /// through a BindAbility RPC carrying its index in IngameMatch.AllAvailableItems. An item
    /// missing from that list gives index -1, which BindAbility rejects. Entries past
    /// abilitySlotCount fail BindAbility's slot range check.
    /// </summary>
    [SerializeField]
    private Item[] initialAbilities;

    /// <summary>
    /// Drawn from the wizard towards Target while a Power charge runs. Update sets its charge
    /// percent, target and animation speed each frame. SetUpColors tints it from the player color
    /// at half strength up to full strength.
    /// </summary>
    [Header("ChargeLines")]
    [SerializeField]
    private TargettingLine targettingLine;
    /// <summary>
    /// ChargeMarker points at one of these two scene objects in turn: Position charges show
    /// positionMarkerPrefab and Power charges show powerMarkerPrefab. They are shown and hidden
    /// with SetActive and are never instantiated, so they must already be live objects.
    /// </summary>
    [SerializeField]
    private GameObject positionMarkerPrefab;
    [SerializeField]
    private GameObject powerMarkerPrefab;
    [SerializeField]
    private GameObject ChargeLine;
    [SerializeField]
    private MeshRenderer ChargeLineGrower;
    

    /// <summary>
    /// Update eases its fill amount towards curHealth / baseHealth each frame. SetUpColors gives it
    /// the player color.
    /// </summary>
    [Header("Misc")]
    [SerializeField]
    private Image healthBar;
    [SerializeField]
    public GameObject HealthBarGO;
    /// <summary>
    /// Per-frame value: current health as a fraction of the maximum, e.g. 40 / 100 = 0.4.
    /// </summary>
    private float targetHealth;
    [SerializeField]
    public GameObject PlayerCircleGO;
    [SerializeField]
    public Image PlayerCircleImage;
    [SerializeField]
    public Image PlayerCirlceArrowImage;

    /// <summary>
    /// Update fills it from curPushStrength using (strength − 25) / 100.
    /// </summary>
    [SerializeField]
    private Image pushBar;

    /// <summary>
    /// Copied from the AbilityBarHolder on this player's UI panel in SetupPlayerUI. Index i matches
    /// ability slot i. Until then SetAbilityPic has no arrays to write into.
    /// </summary>
    [SerializeField]
    private Image[] abilityBars;
    [SerializeField]
    private Image[] abilityPics;

    /// <summary>
    /// Counts down in Update while the wizard is outside the safe zone, or while an earlier
    /// countdown is still running. Each time it reaches zero outside the zone, a 10-point
    /// TakeDamage RPC goes out and the timer restarts at takeDmgInterVals.
    /// </summary>
    [SerializeField]
    private float takeDmgTimer;
    /// <summary>
    /// Currency. Kill adds IngameMatch.KillCoins to the last wizard that damaged this one, and
    /// ResetWizard restores the amount saved in startCoins at Start. OnPhotonSerializeView syncs
    /// the backing field.
    /// </summary>
    public int Dust
    {
        get { return dust; }
        set { dust = value; }
    }
    [SerializeField] private int dust = 10;
    #endregion

    #region Trail and Animation Variables
    /// <summary>
    /// Spawned across the network by name with PhotonNetwork.Instantiate on every safe-zone damage
    /// tick, so the prefab must be loadable under its object name.
    /// </summary>
    public GameObject OutOfSafeZoneLightning;

    // die particle.
    public GameObject DeathTrail;
    /// <summary>
    /// Instance of poof created two units above the wizard when the death trail starts. The end of
    /// the trail sequence, ResetWizard or Revive destroys it.
    /// </summary>
    public GameObject deathPoof;

    /// <summary>
    /// Death-trail flags. deathTrailSpawned is set once the trail object exists, startTrail once
    /// the poof has spawned, and moveTrail once the 1.5 s wait is over and the trail may fly.
    /// ResetWizard and Revive clear all three.
    /// </summary>
    public bool deathTrailSpawned;
    public bool startTrail;
    public bool moveTrail;
    /// <summary>
    /// Where the death trail flies. DustTrail picks a fixed point from the killer's player number,
    /// or uses a point ten units below the wizard when no wizard killer is recorded.
    /// </summary>
    public Vector3 targetPos;

    // trail particles
    public GameObject magicTrail;
    public GameObject poof;

    //Particle sfx
    private bool wizardDust;
    #endregion

    #region Fields
    /// <summary>
    /// In Movement, moveSpeed plus moveSpeedModifiers, times the MoveSpeedMult mutator, sets the
    /// drive force, and minSpeed is the lowest value that product may take. moveDrag times
    /// MovementDragMult becomes the Rigidbody drag whenever the wizard is not Slippery.
    /// </summary>
    [Header("Speed")]
    [SerializeField]
    private float moveSpeed = 16;
    public float MoveSpeed { get => moveSpeed; set => moveSpeed = value; }
    [SerializeField]
    private float minSpeed = 10;
    [SerializeField]
    private float moveDrag = 5;
    /// <summary>
    /// Copy of Dust taken in Start so ResetWizard can restore the starting amount.
    /// </summary>
    private int startCoins = 0;

    /// <summary>
    /// curPushStrength starts at basePushStrength. Each push received adds pushStrengthIncrease ×
    /// strengthIncreaseMult. Start, ResetWizard and Revive set it back to the base. With base 10,
    /// increase 2 and multipliers of 1, successive pushes land at 10, 12, 14 and so on.
    /// </summary>
    [Header("Pushing")]
    [SerializeField]
    private float basePushStrength = 10;
    [SerializeField]
    private float pushStrengthIncrease = 2;
    public float curPushStrength;

    /// <summary>
    /// Fetched in Start and again in ResetWizard. Movement and Push read it every time they run.
    /// </summary>
    private Rigidbody rb;

    #region --- Abilities ---
    /// <summary>
    /// Slot count. SpawnPlayerUI and ResetWizard pad activeAbilities with this many nulls,
    /// RouletteAbilities rerolls this many slots, and BindAbility's empty-slot path wraps
    /// abilityEmptyChecker back to 0 on reaching it.
    /// </summary>
    [Header("Abilities")]
    [SerializeField]
    public int abilitySlotCount = 4;

    public int AbilitySlotCount
    {
        get { return abilitySlotCount; }
    }

    /// <summary>
    /// Verbs chosen at random for Kill's announcement text. The list must have at least one entry
    /// by the time a wizard dies.
    /// </summary>
    [SerializeField]
    private List<string> killTypes = new List<string>();

    /// <summary>
    /// Items drawn from the front by DrawFromDeck. AddToDeck appends by catalogue index.
    /// RouletteAbility puts a replaced slot's item back at the end unless it is the start spell.
    /// </summary>
    [SerializeField]
    private List<Item> deck = new List<Item>();
    public List<Item> Deck
    {
        get { return deck; }
    }

    /// <summary>
    /// The index is the slot number, and a null entry is an empty slot. The list stays empty until
    /// SpawnPlayerUI or ResetWizard pads it, so before then BindAbility rejects every slot.
    /// </summary>
    public List<Ability> activeAbilities = new List<Ability>();

    /// <summary>
    /// Timed effects. Update lowers each one's TimeLeft every frame and removes it once that
    /// reaches zero.
    /// </summary>
    private List<StatusEffect> statusEffects = new List<StatusEffect>();

    /// <summary>
    /// Slot currently charging, or NONE_CHARGING (-1). Charge sets it, Fire clears it, and Update
    /// clears it on any frame where the wizard cannot act or is dead.
    /// </summary>
    public int chargingIndex = NONE_CHARGING;
    #endregion

    #region --- Identification and Info ---
    /// <summary>
    /// 1-based. The UI panel, spawn point, crystal score and material lookups all index arrays with
    /// PlayerNumber − 1.
    /// </summary>
    public int PlayerNumber { get => playerNumber; set => playerNumber = value; }
    public bool CanControl { get => canControl; set => canControl = value; }
    public bool CanTakeDmg { get => canTakeDmg; set => canTakeDmg = value; }
    /// <summary>
    /// Kill reads it to pay the killer and name them, and DustTrail reads it to choose where the
    /// trail flies. ResetWizard and Revive clear it.
    /// </summary>
    public Wizard LastDamagerWizard
    {
        get { return lastDamager; }
        set { lastDamager = value; }
    }
    /// <summary>
    /// Kill compares it with the text "THE VOID" to credit the kill to the void when no wizard
    /// killer is recorded.
    /// </summary>
    public string LastDamagerNonWizard { get; set; }
    public bool Dead
    {
        get { return dead; }
    }

    [SerializeField]
    private bool dead = false;
    public int RoundsWon
    {
        get { return roundsWon; }
        // Setting it also writes the number into this player's crystal score text, looked up with
        // PlayerNumber − 1, so PlayerNumber must be at least 1 when it is set.
        set { roundsWon = value; Manager<CrystalHandler>.Instance.crystalHelpers[PlayerNumber - 1].scoreText.text = roundsWon.ToString(); }
    }

    /// <summary>
    /// Indexed by currentHat. Hat 0 takes the robe material and every other hat takes the player
    /// hat material.
    /// </summary>
    [SerializeField]
    public List<GameObject> wizardHats = new List<GameObject>();
    [SerializeField]
    public List<GameObject> wizardBeards = new List<GameObject>();
    #endregion

    #region --- Charge data ---
    private bool playerControllerActivated;
    public bool PlayerControllerActivated { get => playerControllerActivated; set => playerControllerActivated = value; }
    private const int NONE_CHARGING = -1;
    /// <summary>
    /// Becomes true once Update has advanced a ready ability's charge for at least one frame. Fire
    /// only releases the ability while it is true, and Movement halves the drive force while it is
    /// true.
    /// </summary>
    public bool chargingHasBegun = false;
    /// <summary>
    /// Shortest throw for Position abilities. The target lies Lerp(2, PositionChargeDistance,
    /// curCharge) along the facing, e.g. a distance of 12 at charge 0.5 puts it 7 units ahead.
    /// </summary>
    private const float MIN_TARGET_DIST = 2;
    /// <summary>
    /// Charge level. Charge starts it at the mode's start value, and it moves by deltaTime /
    /// ChargeTime × ChargeSpeedMult each frame. With ChargeTime 2 and multiplier 1, charging from 0
    /// to 1 takes two seconds.
    /// </summary>
    [SerializeField]
    private float curCharge;
    #endregion

    /// <summary>
    /// Holds a reference to one of the two marker objects, not its own instance. Start sets it to
    /// the power marker, and Update switches it according to the charge mode.
    /// </summary>
    [SerializeField]
    private GameObject chargeMarker;
    public GameObject ChargeMarker
    {
        get { return chargeMarker; }
        set { chargeMarker = value; }
    }
    #region --- Input data ---
    [SerializeField]
    private bool usingKeyboard = false;
    public bool UsingKeyboard
    {
        get { return usingKeyboard; }
        set { usingKeyboard = value; }
    }
    /// <summary>
    /// True if the last movement input was from the mouse, false otherwise.
    /// </summary>
    [SerializeField]
    public bool usingMouse = false;
    /// <summary>
    /// Passed to SetIngameMenu when this wizard opens the in-game menu.
    /// </summary>
    public int JoystickNumber { get => joystickNumber; set => joystickNumber = value; }
    #endregion

    #region --- Movement data ---
    private bool moving;
    /// <summary>
    /// The final movement direction after [wizard pos] + [movement dir] = [final] as directed by the movement input
    /// </summary>
    public Vector3 Move
    {
        get { return move; }
        set { move = value; }
    }
    /// <summary>
    /// Length 1 or less and flat on y. Movement(Wizard, Vector2) sets it from the stick or keys,
    /// and the mouse raycast in Movement() sets it for mouse control. FixedUpdate turns it into
    /// force, and OnPhotonSerializeView syncs it.
    /// </summary>
    [SerializeField]
    private Vector3 move;
    /// <summary>
    /// When set, Update turns the wizard gradually towards rotateTowardsTarget, by at most
    /// rotateSpeed radians per second, instead of snapping.
    /// </summary>
    [SerializeField]
    private bool usingDPad;
    public bool UsingDPad { get => usingDPad; set => usingDPad = value; }
    /// <summary>
    /// Rotate stores a direction here for keyboard or D-pad, but the mouse raycast stores a ground
    /// point. Update reads it according to which input mode is active.
    /// </summary>
    [SerializeField]
    private Vector3 rotateTowardsTarget;
    [SerializeField]
    private float rotateSpeed = 5;
    #endregion

    /// <summary>
    /// While false, Update holds the wizard's height at 0.2 or below. While true, UseMagic ignores
    /// all spell input.
    /// </summary>
    public bool CanFly { get; set; }

    /// <summary>
    /// Outside the safe zone the wizard takes damage over time
    /// </summary>
    [SerializeField]
    private bool safe = true;
    /// <summary>
    /// When false, the owning client takes damage every takeDmgInterVals seconds in Update.
    /// </summary>
    public bool Safe { get => safe; set => safe = value; }

    #region --- Menu Movement ---
    /// <summary>
    /// Both this flag and playerUISetup must be true before Update writes cooldowns into
    /// abilityBars. SpawnPlayerUI sets this one and SetupPlayerUI sets the other, in either order.
    /// </summary>
    private bool playerUIReady = false;
    private bool playerUISetup = false;
    /// <summary>
    /// Makes sure a repeated Kill pays the killer only once. ResetWizard and Revive clear it.
    /// </summary>
    private bool goldGiven = false;

    /// <summary>
    /// False while HatSelectDelay is running.
    /// </summary>
    public bool selectReady = true;
    /// <summary>
    /// While set, Update walks the wizard towards hatTargetPos at menuMoveSpeed units per second.
    /// RunToPoint sets it and ResetWizard clears it.
    /// </summary>
    public bool menuMoveToTarget;
    private Quaternion hatTargetRot;
    public Transform hatTargetPos;
    /// <summary>
    /// Color name given by SetUpColors and used in kill announcements.
    /// </summary>
    public string WizardName = "NoName";
    private float menuMoveSpeed = 10;
    private float step;
    #endregion
    #region --- Other ---
    /// <summary>
    /// Its isMine checks decide which client spawns abilities, ticks zone damage and applies
    /// damage.
    /// </summary>
    public PhotonView pw;

    [SerializeField]
    public Transform hatParent;
    [SerializeField]
    public Transform beardParent;
    [SerializeField]
    public GameObject RobeMat;
    /// <summary>
    /// Indexes into wizardHats, wizardBeards and the robe materials. OnPhotonSerializeView sends
    /// them and swaps the visible pieces on remote copies when they change.
    /// </summary>
    public int currentHat;
    public int currentBeard;
    public int currentRobe;
    /// <summary>
    /// Counts BindAbility calls on the owner. The empty-slot path sets it back to 0 when it reaches
    /// abilitySlotCount.
    /// </summary>
    public int abilityEmptyChecker;
    private AudioSource audioSource;
    private bool canTakeDmg;
    /// <summary>
    /// If not assigned, Start falls back to the transform of the child carrying PhotonAnimatorView.
    /// </summary>
    public Transform actualTransform;
    #endregion

    #region ---- Ice Extension ----

    /// <summary>
    /// List of cards binded on the wizard
    /// </summary>
    public List<Card> cardsCurrentlyBinded = new List<Card>();

    /// <summary>
    /// Makes movement slippery: no drag and steering that keeps momentum
    /// </summary>
    public bool Slippery {get; set;} = false;

    /// <summary>
    /// How strongly movement turns towards the input direction while Slippery
    /// </summary>
    [SerializeField] public float Slipperyness = 0.5f;

    /// <summary>
    /// Max Speed while Slippery
    /// </summary>
    [SerializeField] public float MaxSpeed = 10f;
    #endregion

    /// <summary>
    /// Set when a Position charge reaches 1, so the charge then falls back to PositionStartCharge
    /// before rising again. Holding the button therefore sweeps the target back and forth. Charge
    /// clears it.
    /// </summary>
    [SerializeField]
    private bool reverseCharge;
    #region --- Casting Particles ---
    /// <summary>
    /// Enabled when charging starts and on every frame with a positive charge. Fire switches them
    /// off after half a second through StopCastingParticles.
    /// </summary>
    public GameObject leftCastEmitter;
    public GameObject rightCastEmitter;
    #endregion
    #endregion 
    /// <summary>
    /// Seconds between out-of-zone damage ticks.
    /// </summary>
    public float takeDmgInterVals = .5f;

    #region --- Ability UI ---
    /// <summary>
    /// Start finds it even on an inactive child. SetupPlayerUI adds crystal tweeners to it, so
    /// Start must run before that RPC arrives.
    /// </summary>
    public AbilityPopUpController abPopController;
    #endregion
    #region --- Wizard Menu Item Views ---
    /// <summary>
    /// When set, ResetWizard, Revive and RunToPoint send it a ResetMoveSpeed RPC on all clients.
    /// </summary>
    public PushingSpeedBoost psb;
    /// <summary>
    /// TakeDamage pops it at once when the wizard is hit.
    /// </summary>
    public BalloonAbilityResult balloon;
    #endregion
    /// <summary>
    /// Marker material for this player slot. SetUpColors sets it, and so does a player number
    /// change in OnPhotonSerializeView.
    /// </summary>
    [SerializeField]
    public Material playerColor;
    private int roundsWon;
    private Wizard lastDamager;
    [SerializeField]
    private bool canControl;

    /// <summary>
    /// Caches components, sets health and push strength to their bases, records the starting dust
    /// and rerolls abilities. rb and pw must be assigned before RouletteAbilities, because in a
    /// room it checks pw.isMine and sends BindAbility RPCs.
    /// </summary>
    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null )
        {
            Debug.LogWarning("No audioSource on wizard!");
        }

        rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            Debug.LogWarning("No rigidbody on wizard!");
        }

        pw = GetComponent<PhotonView>();
        if (pw == null)
        {
            Debug.LogWarning("No photonview on wizard!");
        }
        
        // Set Starting Values
        curHealth = baseHealth;
        curPushStrength = basePushStrength;
        startCoins = Dust;
        RouletteAbilities();
        if (actualTransform == null)
        {
            actualTransform = GetComponentInChildren<PhotonAnimatorView>().transform;
        }
        selectReady = true;
        ChargeMarker = powerMarkerPrefab;
        abPopController = GetComponentInChildren<AbilityPopUpController>(true);
    }

    #region --- Initialization ---
    /// <summary>
    /// Links this wizard to the UI panel for its slot: copies the panel's bar and picture arrays
    /// and registers each crystal tweener with the pop-up controller. abPopController must already
    /// be set, which Start does.
    /// </summary>
    [PunRPC]
    public void SetupPlayerUI(int playerNumber)
    {
        var UI = IngameMatch.Active.playerUI[playerNumber - 1];
        abilityBars = UI.GetComponent<AbilityBarHolder>().AbilityBars;
        abilityPics = UI.GetComponent<AbilityBarHolder>().AbilityPics;

        foreach(var et in UI.GetComponentsInChildren<AbilityCrystalTweener>())
        {
            if (et != null)
                abPopController.crystalTweeners.Add(et);
            else
                Debug.LogWarning("CRYSTAL TWEENER IS NULL");
        }

        playerUISetup = true;
    }

    /// <summary>
    /// Activates the slot's UI panel, pads activeAbilities with one null per slot, then asks every
    /// client to bind each initial ability. The padding has to come first, because BindAbility
    /// drops any slot index that is not below the list's length.
    /// </summary>
    [PunRPC]
    public void SpawnPlayerUI(int playerNumber)
    {
        GameObject ui = IngameMatch.Active.playerUI[playerNumber - 1];
        ui.SetActive(true);
        IngameMatch.Active.instantiatedPlayerUIs.Add(ui);

        for (int i = 0; i < abilitySlotCount; i++)
        {
            activeAbilities.Add(null);
        }

        for (int i = 0; i < initialAbilities.Length; i++)
        {
            // Sent to all clients, but only the owner's BindAbility creates the ability, which it
            // then spawns over the network.
            pw.RPC("BindAbility", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(initialAbilities[i]), i, false);
        }

        playerUIReady = true;
    }

    /// <summary>
    /// Applies everything that depends on the player slot: marker material, color name, targeting
    /// line colors, marker tints, robe and current hat materials, selection arrows and UI images.
    /// Numbers outside 1–4 get the name "THE VOID", but the material lookups by playerNumber − 1
    /// still need a valid slot.
    /// </summary>
    [PunRPC]
    public void SetUpColors(int playerNumber)
    {
        playerColor = PunBehaviourManager<SelectionManager>.Instance.markerMaterials[playerNumber - 1];

        switch(playerNumber)
        {
            case 1:
                WizardName = "RED";
                break;
            case 2:
                WizardName = "BLUE";
                break;
            case 3:
                WizardName = "GREEN";
                break;
            case 4:
                WizardName = "YELLOW";
                break;
            default:
                WizardName = "THE VOID";
                break;
        }

        // The minimum charge color halves each channel of the player color, e.g. (1, 0.2, 0)
        // becomes (0.5, 0.1, 0).
        targettingLine.minChargeColor = new Color(playerColor.color.r / 2, playerColor.color.g / 2, playerColor.color.b / 2, 255);
        targettingLine.maxChargeColor = playerColor.color;
        // Assigning through .material gives each renderer its own material instance in Unity, so
        // the tint changes only these marker objects.
        powerMarkerPrefab.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", playerColor.color);
        positionMarkerPrefab.GetComponent<MeshRenderer>().material.SetColor("_TintColor", playerColor.color);
        RobeMat.GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerRobeMat(playerNumber, currentRobe);
        // Hat 0 uses robe variant 0's material and every other hat uses the player's hat material.
        // OnPhotonSerializeView applies the same rule when the hat changes.
        if (currentHat == 0)
        {
            wizardHats[currentHat].GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerRobeMat(playerNumber, 0);
        }
        else
        {
            wizardHats[currentHat].GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerHatMat(playerNumber);
        }
        Manager<SelectionArrowManager>.Instance.SetupArrows(playerNumber);
        PlayerCircleImage.color = playerColor.color;
        PlayerCirlceArrowImage.color = playerColor.color;
        healthBar.color = playerColor.color;
    }

    /// <summary>
    /// Restores the round-start state. It clears the killer and reward flags, lands the wizard,
    /// restores its player layer, health, push strength, dust and speed bonus, and re-enables the
    /// collider, control and damage. It also rebuilds the ability slots from initialAbilities and
    /// puts the wizard at its spawn point. Revive does a smaller subset of this.
    /// </summary>
    [PunRPC]
    public void ResetWizard()
    {
        lastDamager = null;
        goldGiven = false;
        Slippery = false; //makes sure the wizard lands
        // Restores the per-player collision layer, whose name is "Player" followed by the player
        // number. Kill moves a dead wizard to layer 12.
        gameObject.layer = LayerMask.NameToLayer("Player" + playerNumber);
        menuMoveToTarget = false;
        animator.SetBool("Moving", false);
        animator.SetTrigger("StopChannel");
        rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            Debug.LogWarning("No rigidbody on wizard!");
        }
        pw = GetComponent<PhotonView>();
        if (pw == null)
        {
            Debug.LogWarning("No photonview on wizard!");
        }
        // Set Starting Values
        curHealth = baseHealth;
        curPushStrength = basePushStrength;
        Dust = startCoins;

        dead = false;
        GetComponent<Collider>().enabled = true;
        CanControl = true;
        CanTakeDmg = true;

        if (psb != null)
        {
            psb.GetComponent<PhotonView>().RPC("ResetMoveSpeed", PhotonTargets.All);
        }
        moveSpeedModifiers = 0;
        animator.SetBool("Death", false);
        // The list is emptied and padded again so its length matches abilitySlotCount before the
        // initial abilities are rebound into slots 0, 1, 2…
        activeAbilities.Clear();

        for (int i = 0; i < abilitySlotCount; i++)
        {
            activeAbilities.Add(null);
        }

        for (int i = 0; i < initialAbilities.Length; i++)
        {
            GetComponent<PhotonView>().RPC("BindAbility", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(initialAbilities[i]), i, false);
        }

        // Spawn points are indexed by player slot, 1-based, hence the − 1.
        transform.position = IngameMatch.Active.spawnPos[playerNumber - 1].transform.position;

        startTrail = false;
        moveTrail = false;
        deathTrailSpawned = false;

        if (DeathTrail != null)
        {
            Destroy(DeathTrail);
        }
        if (deathPoof != null)
        {
            Destroy(deathPoof);
        }
        // Moves the ground circle under the wizard's new spawn position.
        if (PlayerCircleGO != null && PlayerCircleGO.GetComponent<PlayerCircle>() != null) {
            PlayerCircleGO.GetComponent<PlayerCircle>().SetPlayCircle(transform.position);
            
        }
    }
    #endregion
    /// <summary>
    /// Runs the per-frame steps in a fixed order: menu walk, input-mode detection, facing, charge
    /// reset for a wizard that can't act, height clamp, charge advance, marker placement, UI bars,
    /// status timers, zone damage and death trail. Because the charge reset comes before the charge
    /// advance, a wizard that loses control stops charging in that same frame.
    /// </summary>
    private void Update()
    {
        if (menuMoveToTarget)
        {
            transform.rotation = hatTargetRot;
            // Walks until within 0.2 units of the target. First, if the wizard has dropped below
            // its spawn point's height, it is lifted back up to that height.
            if (Vector3.Distance(transform.position, hatTargetPos.position)> 0.2f)
            {
                if (transform.position.y < IngameMatch.Active.spawnPos[playerNumber - 1].transform.position.y)
                {
                    transform.position = new Vector3(transform.position.x, IngameMatch.Active.spawnPos[playerNumber - 1].transform.position.y, transform.position.z);
                }
                animator.SetBool("Moving", true);
                // Distance for this frame, e.g. 10 × 0.016 ≈ 0.16 units at 60 frames per second.
                step = menuMoveSpeed *Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, hatTargetPos.position, step);
            } else
            {
                animator.SetBool("Moving", false);
            }
        }

        // Outside the main menu, a connector for this player slot with Rewired ID 0 switches the
        // wizard into keyboard-and-mouse mode. Player 1 is left as is during mode selection.
        if(!usingMouse)
        {
            if (!Manager<InputHandler>.Instance.inMainMenu &&
                (PlayerNumber != 1 || !Manager<InputHandler>.Instance.inModeSelection))
            {
                foreach (var connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
                {
                    if (connecter.PlayerNumber == PlayerNumber && connecter.RewiredID == 0)
                    {
                        UsingKeyboard = true;
                        usingMouse = true;
                        break;
                    }
                }
            }
        }

        #region --- Ability Charging ---
        if (CanControl)
        {
            #region --- Hat Select Menu Animation ---
            // The D-pad turns gradually, the mouse snaps the facing to the ground point at the
            // wizard's own height, and the keyboard snaps to the stored direction. A zero
            // rotateTowardsTarget leaves the facing unchanged in all three cases.
            if (UsingDPad)
            {
                if (rotateTowardsTarget != Vector3.zero)
                {
                    transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, rotateTowardsTarget, Time.deltaTime * rotateSpeed, 0.0f));
                }
            }
            else if (usingMouse)
            {
                if ((usingMouse) && rotateTowardsTarget != Vector3.zero)
                {
                    Vector3 targetPosition = new Vector3(rotateTowardsTarget.x,
                                                             this.transform.position.y,
                                                             rotateTowardsTarget.z);
                    transform.LookAt(targetPosition);
                }
            }
            else
            {
                if ((usingKeyboard) && rotateTowardsTarget != Vector3.zero)
                {
                    transform.rotation = Quaternion.LookRotation(rotateTowardsTarget, Vector3.up);
                }
            }

            #endregion
        }


        #region --- Charging Abilities ---
        if (!CanControl || dead)
        {
            chargingIndex = NONE_CHARGING;
            curCharge = 0;
            chargingHasBegun = false;

            if (GameObjectExtensions.GetActive(ChargeMarker))
            {
                ChargeMarker.SetActive(false);
            }
        }
        #endregion


        #endregion

        #region --- Flying ---
        // Forces you down to the ground if not flying
        if (!CanFly)
        {
            // Unless flying, any height above 0.2 is cut back to 0.2 every frame, so upward motion
            // never builds up.
            if (transform.position.y > 0.2f)
            {
                transform.position = new Vector3(transform.position.x, 0.2f, transform.position.z);
            }
        }
        #endregion

        #region --- Setting charging values
        Ability chargingAbility = null;
        // The slot is looked up only while one is charging. A charging slot that has since become
        // null goes to the reset branch below, just like no charge.
        if (chargingIndex != NONE_CHARGING)
        {
            chargingAbility = activeAbilities[chargingIndex];
        }

        if (chargingAbility != null)
        {
            // Charging has started AND the ability is ready to fire
            if (chargingIndex != NONE_CHARGING && chargingAbility.ReadyToFire)
            {
                // A Position charge climbs to 1, then falls back to PositionStartCharge, then
                // climbs again. A Power charge climbs and stays at 1.
                if (reverseCharge)
                {

                    curCharge -= Time.deltaTime / chargingAbility.ChargeTime * IngameMatch.Mutators.ChargeSpeedMult;
                    if (curCharge <= IngameMatch.Active.PositionStartCharge)
                    {
                        reverseCharge = false;
                        curCharge = IngameMatch.Active.PositionStartCharge;
                    }

                }
                else
                {

                    curCharge += Time.deltaTime / chargingAbility.ChargeTime * IngameMatch.Mutators.ChargeSpeedMult;
                    if (curCharge >= 1)
                    {
                        if (chargingAbility.ChargeMode == AbilityChargeMode.Position)
                        {
                            reverseCharge = true;
                        }
                        curCharge = 1;
                    }
                }
                // The casting audio fades in with the charge: volume is curCharge − 0.2, so it
                // reaches 0.8 at full charge.
                audioSource.volume = curCharge - 0.2f;
                chargingHasBegun = true;
            }

        }
        else
        {
            curCharge = 0;
            chargingHasBegun = false;
            targettingLine.On = false;
            audioSource.volume = 0.8f;
            audioSource.loop = false;
        }
        #endregion
        #region --- Chargeing marker ---
        // chargingAbility is never null here, because a null ability zeroes curCharge earlier in
        // the same frame.
        if (curCharge > 0)
        {
            // Cast particles
            leftCastEmitter.SetActive(true);
            rightCastEmitter.SetActive(true);
            targettingLine.ChargePct = curCharge;


            switch (chargingAbility.ChargeMode)
            {
                // Position mode hides the line and puts the position marker at the throw target,
                // between 2 units and PositionChargeDistance ahead of the wizard.
                case AbilityChargeMode.Position:
                    // directional with target
                    Vector3 targetPos = transform.position + transform.forward * Mathf.Lerp(MIN_TARGET_DIST,
                                                                                            chargingAbility.PositionChargeDistance,
                                                                                            curCharge);
                    targettingLine.Target = targetPos;
                    targettingLine.AnimSpd = 1;
                    if (targettingLine.On)
                    {
                        targettingLine.On = false;
                    }
                    if (!GameObjectExtensions.GetActive(ChargeMarker))
                    {
                        ChargeMarker = positionMarkerPrefab;
                        ChargeMarker.SetActive(true);
                    }
                    break;

                case AbilityChargeMode.Power:
                    // Power mode eases the line tip from 0 to 4 units ahead with SmoothStep, e.g.
                    // 2 units at half charge. Its animation speed grows with charge, up to 40 at
                    // full charge.
                    targettingLine.Target = transform.position + transform.forward * Mathf.SmoothStep(0, 4, curCharge);
                    targettingLine.AnimSpd = (curCharge * 40);

                    if (!targettingLine.On)
                    {
                        targettingLine.On = true;
                    }
                    // Switching to the power marker also hides the position marker left over from
                    // an earlier Position charge.
                    if (!GameObjectExtensions.GetActive(powerMarkerPrefab))
                    {
                        ChargeMarker = powerMarkerPrefab;
                        powerMarkerPrefab.SetActive(true);
                        positionMarkerPrefab.SetActive(false);
                    }
                    break;
            }

            // Unity's object truth test also treats a destroyed marker as absent, so a destroyed
            // marker is skipped.
            if (ChargeMarker)
            {
                ChargeMarker.transform.position = targettingLine.Target;

                switch (chargingAbility.ChargeMode)
                {
                    case AbilityChargeMode.Position:
                        // The position marker lies flat, rotated 90° on x while keeping its yaw.
                        // The power marker faces along the wizard's forward.
                        ChargeMarker.transform.rotation = Quaternion.Euler(new Vector3(90, ChargeMarker.transform.eulerAngles.y, ChargeMarker.transform.eulerAngles.z));
                        break;
                    case AbilityChargeMode.Power:
                        ChargeMarker.transform.rotation = Quaternion.LookRotation(transform.forward);
                        break;
                }
            }
        }
        else if (targettingLine.On)
        {
            targettingLine.On = false;
        }
        #endregion

        #region --- Health Bar ---
        {
            // Lerp by 0.5 each frame halves the remaining gap. With the bar at 1.0 and health at
            // 0.6, it shows 0.8, then 0.7, then 0.65, and so on.
            targetHealth = curHealth / baseHealth;
            healthBar.fillAmount = Mathf.Lerp(healthBar.fillAmount, targetHealth, 0.5f);
        }
        #endregion

        #region --- Push strength bar ---
        {
            // Maps push strength 25 to an empty bar and 125 to a full one, e.g. 75 fills it
            // halfway.
            pushBar.fillAmount = (curPushStrength - 25) / 100;
        }
        #endregion 

        #region --- Ability Cooldown images ---
        if (playerUIReady && playerUISetup)
        {
            // Stops at the shorter of the two lists, so a panel with fewer bars than slots does
            // not go out of range.
            for (int i = 0; i < abilityBars.Length && i < activeAbilities.Count; i++)
            {
                if (activeAbilities[i] != null)
                {
                    abilityBars[i].fillAmount = activeAbilities[i].CooldownPct;
                }
            }
        }
        
        #endregion

        #region --- Status Effects ---
        // Loops over a copy so effects can be removed from the list during the loop.
        foreach (StatusEffect se in statusEffects.ToArray())
        {
            se.TimeLeft -= Time.deltaTime;
            if (se.TimeLeft <= 0)
            {
                statusEffects.Remove(se);
            }
        }
        #endregion

        #region --- Take damage over time ---
        // Netwoking stuff in here
        if (pw.isMine)
        {
            if (takeDmgTimer > 0 || !Safe)
            {
                takeDmgTimer -= Time.deltaTime;
                if (CanTakeDmg && !Dead && takeDmgTimer <= 0 && !Safe)
                {
                    takeDmgTimer = takeDmgInterVals;
                    pw.RPC("TakeDamage", PhotonTargets.All, 10f);
                    PhotonNetwork.Instantiate(OutOfSafeZoneLightning.name, gameObject.transform.position, gameObject.transform.rotation, 0);
                }
            }
        }
        #endregion 

        #region Trail
        // A dead wizard plays the death-trail sequence every frame until it is revived or reset.
        if (dead)
        {
            DustTrail();
        }
        #endregion
    }
    /// <summary>
    /// Waits in real time, so the cast particles go off even if the time scale is zero.
    /// </summary>
    private IEnumerator StopCastingParticles()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        leftCastEmitter.SetActive(false);
        rightCastEmitter.SetActive(false);
    }
    /// <summary>
    /// Movement forces are applied in the physics step, where Time.deltaTime equals the fixed step.
    /// </summary>
    private void FixedUpdate()
    {
        Movement();
    }

    /// <summary>
    /// Keeps the wizard across scene loads. OnLevelWasLoaded then destroys it if it is inactive or
    /// disabled when a level loads.
    /// </summary>
    private void OnEnable()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnLevelWasLoaded(int level)
    {
        if (!isActiveAndEnabled)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Sets the slot icon on both the HUD and the pop-up tweener, and shows the cooldown bar as
    /// full. StripAbilities passes a null sprite to clear a slot. The arrays come from
    /// SetupPlayerUI.
    /// </summary>
    public void SetAbilityPic(int abilityIndex, Sprite sprite)
    {
        if (abilityPics[abilityIndex] != null)
        {
            abilityPics[abilityIndex].sprite = sprite;
            abPopController.abilityTweeners[abilityIndex].abilityImage.sprite = sprite;
        }
        if (abilityBars[abilityIndex] != null)
        {
            abilityBars[abilityIndex].fillAmount = 1;
        }
    }

    /// <summary>
    /// Runs each physics step. It sets drag, then, for a living wizard in control, works out the
    /// speed, reads the mouse target in mouse mode and pushes the body along Move. E.g. moveSpeed
    /// 16, no bonus and mutator 1 give 16 × 0.02 × 50 = 16 units/s² at the default fixed step,
    /// halved to 8 while charging.
    /// </summary>
    private void Movement()
    {
        // Add DragMult;
        if (Slippery)
            rb.drag = 0;
        else
            rb.drag = moveDrag * IngameMatch.Mutators.MovementDragMult;

        if (CanControl && !dead)
        {
            float totalSpeed = (moveSpeed + moveSpeedModifiers);

            // Add MoveSpeedMult
            totalSpeed *= IngameMatch.Mutators.MoveSpeedMult;

            // Floor on speed, e.g. a bonus of −8 gives 16 − 8 = 8, which is raised to a minSpeed
            // of 10.
            if (totalSpeed <= minSpeed)
            {
                totalSpeed = minSpeed;
            }

            if (usingMouse)
            {
                // Casts only against the Terrain layer. If the ray hits no terrain, Move keeps its
                // previous value.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, LayerMask.GetMask("Terrain")))
                {
                    Vector3 targetPoint = hit.point;
                    targetPoint.y = 0;
                    Vector3 direction = targetPoint - transform.position;
                    move = direction.normalized;
                    move.y = 0;

                    rotateTowardsTarget = hit.point;
                    rotateTowardsTarget.y = 0;


                    // The wizard stops once it is within one unit of the cursor's hit point; this
                    // distance is measured using the hit's real height.
                    if (Vector3.Distance(transform.position, hit.point) < 1)
                    {
                        move = Vector3.zero;
                    }
                }
            }

            // Add WalkAnimation
            animator.SetBool("Moving", Move != Vector3.zero);

            float momentumSpeed = 1f;
            if (Move != Vector3.zero)
            {
                // Slippery steering blends the current velocity direction towards the input by
                // Slipperyness, e.g. 0.5 gives the halfway vector, so part of the old momentum
                // remains. The blend is not renormalised. From rest the velocity direction is
                // zero, so the first push is Slipperyness times the input.
                if (Slippery)
                    move = Vector3.Lerp(rb.velocity.normalized, move, Slipperyness);
                if (chargingHasBegun)
                {
                    momentumSpeed = totalSpeed / 2f;
                    rb.AddForce(Move * momentumSpeed * Time.deltaTime * 50f, ForceMode.Acceleration);
                }
                else
                    rb.AddForce(Move * totalSpeed * Time.deltaTime * 50, ForceMode.Acceleration);
            }

            // Add MaxSpeed
            if (Slippery)
            {
                // Speed cap while slippery: (MaxSpeed + bonus) × MoveSpeedMult, e.g. (10 + 2) × 1
                // = 12 units per second.
                if(rb.velocity.magnitude > (MaxSpeed + moveSpeedModifiers) * IngameMatch.Mutators.MoveSpeedMult)
                {
                    rb.velocity = rb.velocity.normalized * ((MaxSpeed + moveSpeedModifiers) * IngameMatch.Mutators.MoveSpeedMult);
                }
            }

            // Below a height of −0.1 the wizard is pulled down hard, at 100 × 0.02 × 50 = 100
            // units/s² at the default fixed step.
            if (transform.position.y < -0.1f)
            {
                rb.AddForce(Vector3.down * 100f * Time.deltaTime * 50f, ForceMode.Acceleration);
            }
        }
    }

    /// <summary>
    /// Starts the menu walk that Update carries out. It lifts the wizard to its spawn point if it
    /// is below that height, resets speed boosts, stops channelling and casting audio, and stores
    /// the destination and final rotation.
    /// </summary>
    public void RunToPoint(Transform target, Quaternion rotation)
    {
        if(transform.position.y < IngameMatch.Active.spawnPos[playerNumber - 1].transform.position.y)
        {
            transform.position = IngameMatch.Active.spawnPos[playerNumber - 1].transform.position;
        }

        if (psb != null)
        {
            psb.GetComponent<PhotonView>().RPC("ResetMoveSpeed", PhotonTargets.All);
        }

        animator.SetTrigger("StopChannel");
        hatTargetRot = rotation;
        hatTargetPos = target;
        menuMoveToTarget = true;
        audioSource.Stop();
        audioSource.volume = 0;
    }


    #region --- Health Changes ---
    /// <summary>
    /// Maximum health
    /// </summary>
    public float Health
    {
        get { return baseHealth; }
        set { baseHealth = value; }
    }
    [SerializeField]
    private float baseHealth = 100;

    /// <summary>
    /// Broadcast to every client but applied only where this view is owned. Damage is scaled by
    /// DamageMult, e.g. 10 with a multiplier of 1.5 removes 15. A negative amount heals, capped at
    /// baseHealth. Reaching zero or below broadcasts Kill.
    /// </summary>
    [PunRPC]
    public void TakeDamage(float damage, PhotonMessageInfo info)
    {
        if (CanTakeDmg && info.photonView == pw && info.photonView.isMine)
        {
            if(balloon != null)
            {
                balloon.InstantPop();
            }

            // Rumble is on when the preference reads 0, which is also what an unset key returns.
            // Searching from the end of the list, only the first connector found for this slot
            // vibrates.
            if (PlayerPrefs.GetInt("Rumble") == 0)
            {
                for (int i = Manager<InputHandler>.Instance.RewiredPlayerConnecters.Count - 1; i >= 0; --i)
                {
                    if (Manager<InputHandler>.Instance.RewiredPlayerConnecters[i].PlayerNumber == playerNumber)
                    {
                        Rewired.ReInput.players.GetPlayer(Manager<InputHandler>.Instance.RewiredPlayerConnecters[i].RewiredID).SetVibration(0, 0.1f, 0.2f);
                        break;
                    }
                }
            }

            animator.SetTrigger("TakeDamage");

            curHealth -= damage * IngameMatch.Mutators.DamageMult;

            if (curHealth <= 0)// Kill player
            {
                Debug.LogError("kill! " + playerNumber);
                pw.RPC("Kill", PhotonTargets.All);
            } else if (curHealth > baseHealth)
            {
                curHealth = baseHealth;
            }
        }
    }

    /// <summary>
    /// Runs when offline or for this wizard's own view, and only once per life: it needs the wizard
    /// alive and in control. It plays the death animation, schedules the collider's removal after
    /// 0.5 s, moves the wizard to layer 12, pays the killer once and announces the kill. In
    /// DefendTheEye, once every wizard is dead the match ends as a loss.
    /// </summary>
    [PunRPC]
    public void Kill(PhotonMessageInfo info)
    {
        if (!PhotonNetwork.inRoom || info.photonView == pw)
        {
            if (!dead && CanControl)
            {
                animator.SetBool("Death", true);
                animator.SetTrigger("Died");
                animator.SetBool("Casting", false);
                animator.SetTrigger("StopChannel");
                dead = true;
                StartCoroutine(CountDownToDespawn());
                gameObject.layer = 12;

                // Integer Random.Range excludes the upper bound, so any entry can be picked.
                // killTypes must not be empty.
                string deathType = killTypes[UnityEngine.Random.Range(0, killTypes.Count)];

                if (LastDamagerWizard != null)
                {
                    if (!goldGiven)
                    {
                        LastDamagerWizard.Dust += IngameMatch.KillCoins;
                        goldGiven = true;
                    }
                    Manager<Announcer>.Instance.Announce(LastDamagerWizard.WizardName + " " + deathType + " " + WizardName);
                }
                else if (LastDamagerNonWizard == "THE VOID")
                {
                    Manager<Announcer>.Instance.Announce("THE VOID " + deathType + " " + WizardName);
                }
                else
                {
                    Manager<Announcer>.Instance.Announce(WizardName + " " + deathType + " HIMSELF");
                }

                // FindObjectsOfType returns only active objects, so inactive wizards are not
                // counted when checking whether all are dead.
                if (IngameMatch.GameMode == GameMode.DefendTheEye)
                {
                    // Check if all wizards are dead (that's when DefendTheEye game mode triggers a loss)
                    bool allDead = true;
                    foreach (Wizard wizard in FindObjectsOfType<Wizard>())
                    {
                        if (!wizard.dead)
                        {
                            allDead = false;
                            break;
                        }
                    }
                    if (allDead)
                    {
                        Manager<WinHandler>.Instance.DefendTheEyeWin = false;
                        PunBehaviourManager<IngameMatch>.Instance.Win();
                    }
                }
            }
        }
    }

    #region Die Animation
    /// <summary>
    /// Called every frame while dead. It starts the trail spawn, picks the flight target and starts
    /// the poof. Once moveTrail is set, it flies the trail towards the target at 35 units per
    /// second and schedules cleanup on arrival. Starts repeat on later frames; the flag checks in
    /// DustTrailStates stop them from instantiating the poof or trail a second time.
    /// </summary>
    public void DustTrail()
    {
        float step = 35f * Time.deltaTime;

        if (!deathTrailSpawned)
        {
            StartCoroutine(DustTrailStates(false, false));
        }

        if (LastDamagerWizard != null )
        {
            // A killer with player number 1–4 sends the trail to a fixed point 16 units up. Any
            // other number, like no killer, sinks it 10 units below the wizard.
            switch(LastDamagerWizard.playerNumber)
            {
                case 1:
                    targetPos = new Vector3(-3.45f, 16, -24.55f);
                    break;
                case 2:
                    targetPos = new Vector3(-2.2f, 16, -24.85f);
                    break;
                case 3:
                    targetPos = new Vector3(2.2f, 16, -24.85f);
                    break;
                case 4:
                    targetPos = new Vector3(3.45f, 16, -24.55f);
                    break;
                default:
                    targetPos = new Vector3(transform.position.x, transform.position.y - 10, transform.position.z);
                    break;
            }
        } else
        {
            targetPos = new Vector3(transform.position.x, transform.position.y - 10, transform.position.z);
        }

        if (!startTrail)
        {
            StartCoroutine(DustTrailStates(true, false));
        }

        if (startTrail && DeathTrail != null)
        {

            StartCoroutine(DustTrailStates(true, false));
            if (moveTrail)
            {
                DeathTrail.transform.position = Vector3.MoveTowards(DeathTrail.transform.position, targetPos, step);
                // Comparing exactly with the target works because MoveTowards returns the target
                // itself once it is within one step.
                if (DeathTrail.transform.position == targetPos)
                {
                    StartCoroutine(DustTrailStates(false, true));
                }
            }
        }
    }

    /// <summary>
    /// Helper with three modes. (true, false) spawns the poof once and then, after 1.5 s real time,
    /// lets the trail move. (false, true) destroys the trail and poof after 1.2 s. (false, false)
    /// spawns the trail as a child of the wizard if none exists.
    /// </summary>
    IEnumerator DustTrailStates(bool begin, bool end)
    {
        if (begin && !startTrail)
        {
            deathPoof = Instantiate(poof, new Vector3(transform.position.x, transform.position.y + 2, transform.position.z), Quaternion.Euler(Vector3.zero));
            // The assignment sets startTrail while StartCoroutine is still running, before the
            // first yield, so DustTrail sees the flag in the same frame.
            yield return startTrail = true;
        }

        if (begin && startTrail)
        {
            yield return new WaitForSecondsRealtime(1.5f);
            moveTrail = true;
        }
        else if (end)
        {
            yield return new WaitForSecondsRealtime(1.2f);
            if (DeathTrail != null)
            {
                Destroy(DeathTrail);
            }
            if (deathPoof != null)
            {
                Destroy(deathPoof);
            }
        }
        else if (!begin && !end && DeathTrail == null)
        {
            deathTrailSpawned = true;
            DeathTrail = Instantiate(magicTrail, new Vector3(transform.position.x, transform.position.y + 2, transform.position.z), Quaternion.Euler(Vector3.zero), transform);
        }
    }
    #endregion

    /// <summary>
    /// Turns the collider off half a second after death, unless in the meantime the wizard was
    /// revived or lost control.
    /// </summary>
    IEnumerator CountDownToDespawn()
    {
        yield return new WaitForSeconds(0.5f);

        if (dead && CanControl)
        {
            GetComponent<Collider>().enabled = false;
        }
    }
    #endregion

    #region --- Pushing ---
    /// <summary>
    /// Applies a knockback as an instant velocity change. The direction is flattened and
    /// normalised, so only strength sets its size: curPushStrength × strengthMult × PushMult, e.g.
    /// 10 × 1.5 × 1 = 15 units per second. It runs when offline or for this wizard's own view, and
    /// does nothing for a zero direction or an object tagged NoCollision.
    /// </summary>
    [PunRPC]
    public void Push(Vector3 direction, float strengthMult, float strengthIncreaseMult, PhotonMessageInfo info)
    {
        if (!PhotonNetwork.inRoom || info.photonView == pw)
        {
            direction.y = 0;

            // Make sure this isn't the current user
            if (this.tag != "NoCollision" && direction != Vector3.zero)
            {
                if (PlayerPrefs.GetInt("Rumble") == 0)
                {
                    for (int i = Manager<InputHandler>.Instance.RewiredPlayerConnecters.Count - 1; i >= 0; --i)
                    {
                        if (Manager<InputHandler>.Instance.RewiredPlayerConnecters[i].PlayerNumber == playerNumber)
                        {
                            Rewired.ReInput.players.GetPlayer(Manager<InputHandler>.Instance.RewiredPlayerConnecters[i].RewiredID).SetVibration(0, 0.1f, 0.2f);
                            break;
                        }
                    }
                }
                direction = direction.normalized;
                rb.AddForce(direction * curPushStrength * strengthMult * IngameMatch.Mutators.PushMult, ForceMode.VelocityChange);
                // Each push makes the next one stronger, until Revive.
                curPushStrength += pushStrengthIncrease * strengthIncreaseMult;
            }
        }
    }
    #endregion

    /// <summary>
    /// Brings a dead wizard back at its spawn point with full health and base push strength, and
    /// clears the killer and death visuals. Unlike ResetWizard, it leaves abilities, dust and
    /// CanControl as they were.
    /// </summary>
    [PunRPC]
    public void Revive()
    {
        Slippery = false; //makes sure the player lands

        lastDamager = null;
        goldGiven = false;

        dead = false;

        if (DeathTrail != null)
        {
            Destroy(DeathTrail);
        }
        if (deathPoof != null)
        {
            Destroy(deathPoof);
        }

        GetComponent<Collider>().enabled = true;
        gameObject.layer = LayerMask.NameToLayer("Player" + playerNumber);

        animator.SetBool("Death", false);
        animator.SetTrigger("StopChannel");
        animator.SetBool("Casting", false);

        curHealth = baseHealth;
        curPushStrength = basePushStrength;

        if (psb != null)
        {
            psb.GetComponent<PhotonView>().RPC("ResetMoveSpeed", PhotonTargets.All);
        }

        moveSpeedModifiers = 0;

        transform.position = IngameMatch.Active.spawnPos[playerNumber - 1].transform.position;

        startTrail = false;
        moveTrail = false;
        deathTrailSpawned = false;

        if (DeathTrail != null)
        {
            Destroy(DeathTrail);
        }
        if (deathPoof != null)
        {
            Destroy(deathPoof);
        }

        if (PlayerCircleGO != null && PlayerCircleGO.GetComponent<PlayerCircle>() != null) {
            PlayerCircleGO.GetComponent<PlayerCircle>().SetPlayCircle(transform.position);
        }
    }
    #region --- Casting Spells Input ---
    /// <summary>
    /// Starts charging a slot if its ability is ready. Any other slot already charging is fired
    /// first. It begins the ability's charge, loops its casting audio from silence, tints the
    /// emitters and sets curCharge to the mode's start value. It accepts calls whose info has no
    /// view or this object's view, and out-of-range slots are ignored.
    /// </summary>
    [PunRPC]
    public void Charge(int abIndex, PhotonMessageInfo info)
    {
        if (info.photonView == null || info.photonView.gameObject == gameObject)
        {

            if (!CanControl) return;
            if (abIndex >= 0 && abIndex < activeAbilities.Count)
            {
                if (activeAbilities[abIndex] != null && activeAbilities[abIndex].ReadyToFire)
                {
                    //End previous charge, if there is one
                    if (chargingHasBegun && chargingIndex != abIndex)
                    {
                        // The previous slot is released through the Fire RPC with its own index,
                        // so it fires at whatever charge it had reached.
                        pw.RPC("Fire", PhotonTargets.All, chargingIndex);
                    }

                    activeAbilities[abIndex].StartCharging();

                    reverseCharge = false;
                    audioSource.clip = activeAbilities[abIndex].castingAudio;
                    audioSource.loop = true;
                    audioSource.volume = 0;
                    audioSource.Play();

                    chargingIndex = abIndex;
                    animator.SetBool("Casting", true);
                    animator.SetTrigger("AttackTrigger");

                    leftCastEmitter.GetComponent<ParticleSystem>().startColor = activeAbilities[abIndex].color;
                    rightCastEmitter.GetComponent<ParticleSystem>().startColor = activeAbilities[abIndex].color;
                    leftCastEmitter.SetActive(true);
                    rightCastEmitter.SetActive(true);

                    switch (activeAbilities[abIndex].ChargeMode)
                    {
                        case AbilityChargeMode.Power:
                            curCharge = IngameMatch.Active.PowerStartCharge;
                            break;
                        case AbilityChargeMode.Position:
                            curCharge = IngameMatch.Active.PositionStartCharge;
                            break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Releases the charging slot; a release for any other slot does nothing. If charging had
    /// begun, a Position ability fires at the target point and a Power ability fires along the
    /// facing with curCharge as its power. Then the cast sound plays, audio, animation and charge
    /// are reset, Chaos mode rerolls the slot, and the marker is hidden.
    /// </summary>
    [PunRPC]
    public void Fire(int abIndex, PhotonMessageInfo info)
    {
        if (info.photonView == null || info.photonView.gameObject == gameObject)
        {
            if (chargingIndex != abIndex) return;
            if (abIndex < 0 || abIndex >= activeAbilities.Count) return;
            if (chargingHasBegun)
            {
                chargingHasBegun = false;

                Ability charge = activeAbilities[chargingIndex];

                switch (charge.ChargeMode)
                {
                    case AbilityChargeMode.Position:
                        // directional with target
                        Vector3 targetPos = transform.position + transform.forward * Mathf.Lerp(MIN_TARGET_DIST, charge.PositionChargeDistance, this.curCharge);
                        charge.FireWithTarget(targetPos);
                        break;

                    case AbilityChargeMode.Power:
                        charge.FireWithPower(transform.forward, curCharge);
                        break;
                }
            }
            // The SoundImitter prefab is loaded from Resources and parented to the wizard, so the
            // one-shot cast sound follows it.
            var soundImitter = (GameObject)Instantiate(Resources.Load("SoundImitter"), transform.position, transform.rotation, transform);
            var agSource = soundImitter.GetComponent<AudioSource>();
            agSource.clip = activeAbilities[abIndex].onCastAudio;
            agSource.loop = false;
            agSource.Play();

            audioSource.Stop();
            audioSource.volume = 0;
            animator.SetTrigger("Ability1");
            animator.SetTrigger("Cast");
            animator.SetBool("Casting", false);
            curCharge = 0;

            switch (IngameMatch.GameMode)
            {
                case GameMode.Chaos:
                    if (pw.isMine)
                    {
                        // In Chaos the owner replaces the fired slot with a random spell. This
                        // relies on chargingIndex still holding the slot, which is why it is
                        // cleared only afterwards.
                        pw.RPC("BindAbility", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(IngameMatch.Active.GetRandomSpell()), chargingIndex, false);
                    }
                    break;
            }

            chargingIndex = NONE_CHARGING;

            if (GameObjectExtensions.GetActive(ChargeMarker))
            {
                ChargeMarker.SetActive(false);
            }
            StartCoroutine(StopCastingParticles());

        }
    }
    #endregion
    #region --- Ability Deck System ---
    /// <summary>
    /// Appends the catalogue item at index i to the end of the deck. Indexes outside the catalogue
    /// are ignored.
    /// </summary>
    [PunRPC]
    public void AddToDeck(int i)
    {
        if (i < 0 || i >= IngameMatch.AllAvailableItems.Count)
        {
            return;
        }
        deck.Add(IngameMatch.AllAvailableItems[i]);
    }

    /// <summary>
    /// Removes and returns the front item, or returns null when the deck is empty.
    /// </summary>
    public Item DrawFromDeck()
    {
        if (deck.Count > 0)
        {
            Item result = deck[0];
            deck.RemoveAt(0);
            return result;
        }

        return null;
    }

    public void AbilityDoneFireSprite(int slot)
    {
        abPopController.TriggerAbility(slot);
    }

    #region --- Creating Abilities ---
    /// <summary>
    /// Fills a slot on the owning client. A normal bind cleans up the slot's previous ability and
    /// gives its cooldown percent to the new one. The empty-spot path binds the start spell with no
    /// cooldown. Slots outside activeAbilities are ignored, and normal binds also ignore unknown
    /// item IDs.
    /// </summary>
    [PunRPC]
    public void BindAbility(int itemID, int slot, bool emptySpot, PhotonMessageInfo info)
    {
        if (info.photonView == null || info.photonView.gameObject == gameObject)
        {
            if (slot < 0 || slot >= activeAbilities.Count)
            {
                return;
            }
            if (!emptySpot)
            {
                if (GetComponent<PhotonView>().isMine)
                {
                    if (itemID < 0 || itemID >= IngameMatch.AllAvailableItems.Count)
                    {
                        return;
                    }
                    Item item = IngameMatch.AllAvailableItems[itemID];
                    float cooldown = 0;

                    if (activeAbilities[slot] != null)
                    {
                        activeAbilities[slot].Cleanup();
                        // The cooldown is read after Cleanup, so a swapped-in ability inherits the
                        // slot's remaining cooldown, e.g. a slot halfway through keeps 0.5.
                        cooldown = activeAbilities[slot].CooldownPct;
                    }
                    activeAbilities[slot] = CreateNewAbility(itemID, slot);
                    activeAbilities[slot].CooldownPct = cooldown;
                    abilityEmptyChecker += 1;
                }
            }
            else
            {
                float cooldown = 0;
                if (GetComponent<PhotonView>().isMine)
                {
                    // The itemID argument is not read on this path; the slot always gets the start
                    // spell.
                    activeAbilities[slot] = CreateNewAbility(IngameMatch.AllAvailableItems.IndexOf(IngameMatch.StartSpell), slot);
                    activeAbilities[slot].CooldownPct = cooldown;
                    abilityEmptyChecker += 1;
                    if (abilityEmptyChecker == abilitySlotCount)
                    {
                        abilityEmptyChecker = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates a new ability and returns it
    /// </summary>
    /// <param name="slotID">The ability slot that the spell is created in</param>
    public Ability CreateNewAbility(int itemID, int slotID)
    {
        Ability ability = null;
        if (!PhotonNetwork.inRoom)
        {
            // Instantiate
            if (itemID > IngameMatch.AllAvailableItems.Count - 1 || itemID < 0)
            {
                ability = Instantiate(IngameMatch.StartSpell.AbilityPrefab, transform.position, transform.rotation).GetComponent<Ability>();
            }
            else
            {
                ability = Instantiate(IngameMatch.AllAvailableItems[itemID].AbilityPrefab, transform.position, transform.rotation).GetComponent<Ability>();
            }

            // This needs to be done first, otherwise some abilities behave weirdly
            ability.Init(this, itemID, slotID);
        }
        else
        {
            if (GetComponent<PhotonView>().isMine)
            {

                if (itemID > IngameMatch.AllAvailableItems.Count - 1 || itemID < 0)
                {
                    ability = PhotonNetwork.Instantiate(IngameMatch.StartSpell.AbilityPrefab.name, transform.position, transform.rotation, 0).GetComponent<Ability>();
                }
                else
                {
                    ability = PhotonNetwork.Instantiate(IngameMatch.AllAvailableItems[itemID].AbilityPrefab.name, transform.position, transform.rotation, 0).GetComponent<Ability>();
                }

                // This needs to be done first, otherwise some abilities behave weirdly
                ability.Init(this, itemID, slotID);
            }

        }
        return ability;
    }
    #endregion

    #region ---Strip Abilities---
    /// <summary>
    /// Cleans up every filled slot, sets it to null and clears its icon. The list keeps its length,
    /// so slot indexes stay valid for later binds.
    /// </summary>
    public void StripAbilities()
    {
        for (int i = 0; i < activeAbilities.Count; i++)
        {
            if (activeAbilities[i] != null)
            {
                activeAbilities[i].Cleanup();
                activeAbilities[i] = null;
                SetAbilityPic(i, null);
            }
        }
    }
    #endregion

    /// <summary>
    /// Rerolls slots 0 to AbilitySlotCount − 1, in order.
    /// </summary>
    public void RouletteAbilities()
    {
        for (int i = 0; i < AbilitySlotCount; ++i)
        {
            RouletteAbility(i);
        }
    }

    /// <summary>
    /// Puts the slot's current item at the back of the deck, unless its name matches the start
    /// spell, then draws the front item into the slot. If the deck is empty, the slot gets the
    /// start spell. In a room only the owner draws, and the bind goes to all clients by RPC;
    /// offline it binds directly. E.g. with deck [A, B] and the slot holding C, the deck becomes
    /// [B, C] and the slot gets A.
    /// </summary>
    public void RouletteAbility(int slot)
    {
        if (activeAbilities.Count > slot)
        {
            if (activeAbilities[slot] != null)
            {
                if (activeAbilities[slot].Item.name != IngameMatch.StartSpell.name)
                {
                    deck.Add(activeAbilities[slot].Item);
                }
            }
        }

        if (PhotonNetwork.inRoom)
        {
            if (pw.isMine)
            {
                Item item = DrawFromDeck();

                if (item)
                {
                    GetComponent<PhotonView>().RPC("BindAbility", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(item), slot, false);
                }
                else
                {
                    GetComponent<PhotonView>().RPC("BindAbility", PhotonTargets.All, 100, slot, true);
                }
            }
        }
        else
        {
            Item item = DrawFromDeck();
            if (item)
            {
                BindAbility(IngameMatch.AllAvailableItems.IndexOf(item), slot, false, new PhotonMessageInfo());
            }
            else
            {
                Debug.LogError("True here??");
                BindAbility(100, slot, true, new PhotonMessageInfo());
            }
        }
    }
    #endregion

    #region --- Status Effects ---
    /// <summary>
    /// Update counts effects down and removes them. The same instance added twice counts down twice
    /// per frame.
    /// </summary>
    public void GiveStatusEffect(StatusEffect e)
    {
        statusEffects.Add(e);
    }

    /// <summary>
    /// Filters effects by type with an as cast, so subclasses of T are included. Returns a new
    /// array, which is empty when nothing matches.
    /// </summary>
    private T[] GetStatusEffects<T>() where T : StatusEffect
    {
        List<T> result = new List<T>();

        foreach (StatusEffect se in statusEffects)
        {
            T effect = se as T;
            if (effect != null)
            {
                result.Add(effect);
            }
        }

        return result.ToArray();
    }
    #endregion

    #region --- Networking functions ---
    /// <summary>
    /// Called when in a networked match and syncing serialized values
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(currentRobe);
            stream.SendNext(currentHat);
            stream.SendNext(currentBeard);
            stream.SendNext(playerNumber);

            stream.SendNext(curHealth);
            stream.SendNext(curPushStrength);

            stream.SendNext(dust);

            stream.SendNext(Move);
            stream.SendNext(CanControl);
            stream.SendNext(moveSpeedModifiers);
        }
        else if (stream.isReading)
        {
            int newCurrentRobe = (int)stream.ReceiveNext();
            if (currentRobe != newCurrentRobe)
            {
                currentRobe = newCurrentRobe;
                RobeMat.GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerRobeMat(playerNumber, currentRobe);
                animator.SetTrigger("HatChange");
            }
            int newCurrentHat = (int)stream.ReceiveNext();
            // Hides the old hat before switching. Hat 0 takes the robe material and other hats
            // take the hat material.
            if (currentHat != newCurrentHat && newCurrentHat >= 0 && newCurrentHat < wizardHats.Count)
            {
                wizardHats[currentHat].SetActive(false);
                currentHat = newCurrentHat;
                if (currentHat == 0)
                {
                    wizardHats[currentHat].GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerRobeMat(playerNumber, 0);
                }
                else
                {
                    wizardHats[currentHat].GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerHatMat(playerNumber);
                }

                wizardHats[currentHat].SetActive(true);
                animator.SetTrigger("HatChange");

            }
            int newCurrentBeard = (int)stream.ReceiveNext();
            if (currentBeard != newCurrentBeard && newCurrentBeard >= 0 && newCurrentBeard < wizardBeards.Count)
            {
                wizardBeards[currentBeard].SetActive(false);
                currentBeard = newCurrentBeard;
                wizardBeards[currentBeard].SetActive(true);
                animator.SetTrigger("HatChange");
            }
            int newPlayerNumber = (int)stream.ReceiveNext();
            // A new player number moves the wizard to that player's layer and repaints every child
            // renderer tagged PlayerColor with the slot's shared wizard material. It also updates
            // playerColor.
            if (playerNumber != newPlayerNumber)
            {
                playerNumber = newPlayerNumber;
                gameObject.layer = LayerMask.NameToLayer("Player" + playerNumber);
                foreach (var smr in gameObject.GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    if (smr.gameObject.tag == "PlayerColor")
                    {
                        smr.sharedMaterial = PunBehaviourManager<SelectionManager>.Instance.wizardMaterials[playerNumber - 1];
                    }
                }

                foreach (var meshRenderer in gameObject.GetComponentsInChildren<MeshRenderer>())
                {
                    if (meshRenderer.gameObject.tag == "PlayerColor")
                    {
                        meshRenderer.sharedMaterial = PunBehaviourManager<SelectionManager>.Instance.wizardMaterials[playerNumber - 1];
                    }
                }
                playerColor = PunBehaviourManager<SelectionManager>.Instance.markerMaterials[PlayerNumber - 1];

            }

            curHealth = (float)stream.ReceiveNext();
            curPushStrength = (float)stream.ReceiveNext();

            dust = (int)stream.ReceiveNext();

            Move = (Vector3)stream.ReceiveNext();
            CanControl = (bool)stream.ReceiveNext();
            moveSpeedModifiers = (float)stream.ReceiveNext();
        }
    }
    #endregion

    #region --- Input Handlers ---
    /// <summary>
    /// Handles button-style input. Direction keys set movement and facing while held and clear them
    /// on release. Spell buttons send their state to UseMagic for slots 0–3, Load keys record a
    /// slot in keyboard mode, and the menu and mouse-click actions change menus or input mode.
    /// Returns true for every action listed, including ones it ignores, and false for any other.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, InputEnums.ButtonState state)
    {
        switch (action)
        {
            case InputEnums.InputAction.Right:
                usingMouse = false;
                UsingKeyboard = true;
                if (state == InputEnums.ButtonState.Hold)
                {
                    // Movement and Rotate turn input y into world −z, so Down (0, 1) points
                    // towards −z and Up (0, −1) towards +z.
                    Movement(this, new Vector2(1f, 0f));
                    Rotate(this, new Vector2(1f, 0f));
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    Movement(this, new Vector2(0f, 0f));
                    Rotate(this, new Vector2(0f, 0f));
                }
                return true;

            case InputEnums.InputAction.Left:
                usingMouse = false;
                UsingKeyboard = true;
                if (state == InputEnums.ButtonState.Hold)
                {
                    Movement(this, new Vector2(-1f, 0f));
                    Rotate(this, new Vector2(-1f, 0f));
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    Movement(this, new Vector2(0f, 0f));
                    Rotate(this, new Vector2(0f, 0f));
                }
                return true;

            case InputEnums.InputAction.Down:
                usingMouse = false;
                UsingKeyboard = true;
                if (state == InputEnums.ButtonState.Hold)
                {
                    Movement(this, new Vector2(0f, 1f));
                    Rotate(this, new Vector2(0f, 1f));
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    Movement(this, new Vector2(0f, 0f));
                    Rotate(this, new Vector2(0f, 0f));
                }
                return true;

            case InputEnums.InputAction.Up:
                usingMouse = false;
                UsingKeyboard = true;
                if (state == InputEnums.ButtonState.Hold)
                {
                    Movement(this, new Vector2(0f, -1f));
                    Rotate(this, new Vector2(0f, -1f));
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    Movement(this, new Vector2(0f, 0f));
                    Rotate(this, new Vector2(0f, 0f));
                }
                return true;
            // Diagonals act only while held; releasing one changes nothing here. Movement clamps
            // (1, −1) to length 1, giving about (0.71, 0, 0.71).
            case InputEnums.InputAction.NorthEast:
                usingMouse = false;
                UsingKeyboard = true;
                if (state == InputEnums.ButtonState.Hold)
                {
                    Movement(this, new Vector2(1f, -1f));
                    Rotate(this, new Vector2(1f, -1f));
                }
                return true;
            case InputEnums.InputAction.NorthWest:
                usingMouse = false;
                UsingKeyboard = true;
                if (state == InputEnums.ButtonState.Hold)
                {
                    Movement(this, new Vector2(-1f, -1f));
                    Rotate(this, new Vector2(-1f, -1f));
                }
                return true;
            case InputEnums.InputAction.SouthEast:
                usingMouse = false;
                UsingKeyboard = true;
                if (state == InputEnums.ButtonState.Hold)
                {
                    Movement(this, new Vector2(1f, 1f));
                    Rotate(this, new Vector2(1f, 1f));
                }
                return true;
            case InputEnums.InputAction.SouthWest:
                usingMouse = false;
                UsingKeyboard = true;
                if (state == InputEnums.ButtonState.Hold)
                {
                    Movement(this, new Vector2(-1f, 1f));
                    Rotate(this, new Vector2(-1f, 1f));
                }
                return true;
            case InputEnums.InputAction.Select:
                return true;
            case InputEnums.InputAction.Return:
                return true;
            case InputEnums.InputAction.Spell1:
                if (!UsingKeyboard)
                {
                    UseMagic(this, state, 0);
                }
                else
                {
                    UseMagic(this, state, 0);
                }
                return true;

            case InputEnums.InputAction.Spell2:
                if (!UsingKeyboard)
                {
                    UseMagic(this, state, 1);
                }
                else
                {
                    UseMagic(this, state, 1);
                }
                return true;

            case InputEnums.InputAction.Spell3:
                if (!UsingKeyboard)
                {
                    UseMagic(this, state, 2);
                }
                else
                {
                    UseMagic(this, state, 2);
                }
                return true;

            case InputEnums.InputAction.Spell4:
                if (!UsingKeyboard)
                {
                    UseMagic(this, state, 3);
                }
                else
                {
                    UseMagic(this, state, 3);
                }
                return true;
            case InputEnums.InputAction.Rotate:
                return true;
            case InputEnums.InputAction.Load1:
                if (UsingKeyboard)
                {
                    LoadAbility(0);
                }
                return true;
            case InputEnums.InputAction.Load2:
                if (UsingKeyboard)
                {
                    LoadAbility(1);
                }
                return true;
            case InputEnums.InputAction.Load3:
                if (UsingKeyboard)
                {
                    LoadAbility(2);
                }
                return true;
            case InputEnums.InputAction.Load4:
                if (UsingKeyboard)
                {
                    LoadAbility(3);
                }
                return true;

            // During mode selection the menu button triggers Return on the first menu object.
            // Otherwise it opens the in-game menu for this joystick, but only in game and only if
            // no menu is already open.
            case InputEnums.InputAction.IngameMenu:
                if (Manager<InputHandler>.Instance.inModeSelection)
                {
                    Manager<MenuHandlerPlaceholder>.Instance.gameModeSelection.GetComponent<UIMenuParent>().objectsToEnable[0].GetComponent<UIMenuObject>().Return();
                } else if (!PunBehaviourManager<IngameMatch>.Instance.InMenu && PunBehaviourManager<SelectionManager>.Instance.inGame)
                {
                    PunBehaviourManager<IngameMatch>.Instance.SetIngameMenu(joystickNumber, this.gameObject);
                }
            return true;

            case InputEnums.InputAction.MouseClick:
                usingMouse = true;
                UsingKeyboard = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Handles trigger-style axes. A value above 0.2 counts as pressing the spell and anything else
    /// as releasing it, so every axis update sends either Charge or Fire. Spell4 uses the negative
    /// side and presses below −0.2. Fire does nothing unless that slot is charging.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovement)
    {
        switch (action)
        {
            case InputEnums.InputAction.Up:
                return true;

            case InputEnums.InputAction.Down:
                return true;

            case InputEnums.InputAction.Left:
                return true;

            case InputEnums.InputAction.Right:
                return true;
            case InputEnums.InputAction.Select:
                return true;

            case InputEnums.InputAction.Return:
                return true;

            case InputEnums.InputAction.Spell1:
                if (axisMovement > .2)
                {
                    UsingKeyboard = false;
                    UseMagic(this, InputEnums.ButtonState.Down, 0);
                }
                else
                {
                    UsingKeyboard = false;
                    UseMagic(this, InputEnums.ButtonState.Released, 0);
                }
                return true;

            case InputEnums.InputAction.Spell2:
                if (axisMovement > .2)
                {
                    UsingKeyboard = false;
                    UseMagic(this, InputEnums.ButtonState.Down, 1);
                }
                else
                {
                    UsingKeyboard = false;
                    UseMagic(this, InputEnums.ButtonState.Released, 1);
                }
                return true;

            case InputEnums.InputAction.Spell3:
                if (axisMovement > .2)
                {
                    UsingKeyboard = false;
                    UseMagic(this, InputEnums.ButtonState.Down, 2);
                }
                else
                {
                    UsingKeyboard = false;
                    UseMagic(this, InputEnums.ButtonState.Released, 2);
                }
                return true;

            case InputEnums.InputAction.Spell4:
                if (axisMovement < -.2)
                {
                    UsingKeyboard = false;
                    UseMagic(this, InputEnums.ButtonState.Down, 3);
                }
                else
                {
                    UsingKeyboard = false;
                    UseMagic(this, InputEnums.ButtonState.Released, 3);
                }
                return true;
            case InputEnums.InputAction.Rotate:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Handles two-axis sticks. Rotate and Movement each map one stick. RotateMovement drives both
    /// from a single stick and leaves keyboard mode only once either axis passes the dead zone.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovementX, float axisMovementY)
    {
        switch (action)
        {
            case InputEnums.InputAction.Spell1:
                return true;

            case InputEnums.InputAction.Spell2:
                return true;

            case InputEnums.InputAction.Spell3:
                return true;

            case InputEnums.InputAction.Spell4:
                return true;
            case InputEnums.InputAction.Rotate:
                Rotate(this, new Vector2(axisMovementX, axisMovementY));
                return true;
            case InputEnums.InputAction.Movement:
                Movement(this, new Vector2(axisMovementX, axisMovementY));
                return true;
            case InputEnums.InputAction.RotateMovement:
                if (axisMovementX > Manager<InputHandler>.Instance.axisDeadZone || axisMovementY > Manager<InputHandler>.Instance.axisDeadZone || axisMovementX < -Manager<InputHandler>.Instance.axisDeadZone || axisMovementY < -Manager<InputHandler>.Instance.axisDeadZone)
                {
                    UsingKeyboard = false;
                }
                if (!UsingKeyboard)
                {
                    Rotate(this, new Vector2(axisMovementX, axisMovementY));
                    Movement(this, new Vector2(axisMovementX, axisMovementY));
                }
                return true;
        }
        return false;
}

    /// <summary>
    /// Stores the index of the loaded ability
    /// </summary>
    public void LoadAbility(int abIndex)
    {
        loadedAbIndex = abIndex;
    }

    #region --- Rotating ---

    /// <summary>
    /// Turn the player
    /// </summary>
    /// <param name="target">Who to turn</param>
    /// <param name="input">Player input</param>
    private void Rotate(Wizard target, Vector2 input)
    {
        if (CanControl && !Dead)
        {

            if (input.x > Manager<InputHandler>.Instance.axisDeadZone || input.x < -Manager<InputHandler>.Instance.axisDeadZone || input.y > Manager<InputHandler>.Instance.axisDeadZone || input.y < -Manager<InputHandler>.Instance.axisDeadZone) {
                if (input != Vector2.zero)
                {
                    Vector3 targetDir = new Vector3(input.x, 0, -input.y);
                    if (!UsingKeyboard && !UsingDPad)
                    {
                        target.transform.rotation = Quaternion.Slerp(target.transform.rotation, Quaternion.LookRotation(targetDir, Vector3.up), Time.deltaTime * 30);
                    }
                    //Used for TextRotations
                    else
                    {
                        rotateTowardsTarget = targetDir;
                    }
                }
            }
        }
    }
    #endregion

    #region --- Movement ---
    /// <summary>
    /// Moves the player
    /// </summary>
    private void Movement(Wizard target, Vector2 input)
    {

        if (input.x > Manager<InputHandler>.Instance.axisDeadZone || input.x < -Manager<InputHandler>.Instance.axisDeadZone || input.y > Manager<InputHandler>.Instance.axisDeadZone || input.y < -Manager<InputHandler>.Instance.axisDeadZone)
        {
            Vector3 dir = new Vector3(input.x, 0, -input.y);
            dir = Vector3.ClampMagnitude(dir, 1);
            if (moveSpeed >= 100)
            {
                dir = dir / 2;
            }
            target.Move = dir;
        }
        else
        {
            target.Move = Vector3.zero;
        }

    }
    #endregion

    #region --- Magic ---
    /// <summary>
    /// Does nothing while the target can fly. In a room, Down broadcasts Charge and Released
    /// broadcasts Fire to all clients; offline it calls them directly with a default message info.
    /// Hold and other states do nothing.
    /// </summary>
    public void UseMagic(Wizard target, InputEnums.ButtonState state, int abilityIndex)
    {
        if (!target.CanFly) // Blocks using magic while flying
        {
            if (PhotonNetwork.inRoom)
            {
                if (state == InputEnums.ButtonState.Down)
                {
                    target.GetComponent<PhotonView>().RPC("Charge", PhotonTargets.All, abilityIndex);
                }

                if (state == InputEnums.ButtonState.Released)
                {
                    target.GetComponent<PhotonView>().RPC("Fire", PhotonTargets.All, abilityIndex);
                }
            }
            else
            {
                if (state == InputEnums.ButtonState.Down)
                {
                    target.Charge(abilityIndex, default(PhotonMessageInfo));
                }

                if (state == InputEnums.ButtonState.Released)
                {
                    target.Fire(abilityIndex, default(PhotonMessageInfo));
                }
            }
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// selectReady is false for delay seconds of scaled time, then true again. With overlapping
    /// calls, the first to finish sets it back to true.
    /// </summary>
    public IEnumerator HatSelectDelay(float delay)
    {
        selectReady = false;
        yield return new WaitForSeconds(delay);
        selectReady = true;
    }
}
