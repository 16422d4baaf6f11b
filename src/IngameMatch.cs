/*
 * Runs a networked match as a scene-wide singleton: it picks shop spells, starts the match, checks
 * each frame for round and match ends, switches between shop and battle, and resets everything
 * back to mode selection. Most state changes are Photon RPCs so every client applies them, while
 * spell picking, networked object destruction and shop loading are started only by the master
 * client. Control runs MatchStart to MatchStartRPC and MakeReady, then SpawnWizard and StartGame
 * on each client; once every room player is counted, CountDown fills players and LoadShop opens
 * the shop. DoneShopping leads to UnloadShop and the fight, Update ends rounds and reopens the
 * shop, and BackToModeSelection clears the match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;
using Rewired;
using TMPro;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

public class IngameMatch : PunBehaviourManager<IngameMatch> {

    [SerializeField] MenuHandlerPlaceholder menuHandler;

    [SerializeField] GameObject localPlayerBar;
    
    [SerializeField] Mutators mutators;

    [SerializeField] GameMode gameMode;
    /// <summary>
    /// Entry of gameModeSettings whose GameMode matches the current mode, or null when none
    /// matches; chosen by the GameMode setter and read by MatchStartRPC for starting dust and
    /// per-round rewards.
    /// </summary>
    [SerializeField] GameModeSettings currentGameModeSettings;
    [SerializeField] public List<GameModeSettings> gameModeSettings = new List<GameModeSettings>();

    [Tooltip("The spell players will receive in empty slots."), Header("Start Spell")]
    [SerializeField] Item startSpell;
    [Tooltip("The spell all players have. (Shockwave)"), Header("Allround spell")]
    [SerializeField] Item serverWideSpell;

    [Header("Charging up")]
    [SerializeField]
    float positionStartCharge = 0.2f, powerStartCharge = 0.4f;

	public List<PlayerPun> players = new List<PlayerPun>();

    [Header("Available spells")]
    [SerializeField]
    private List<Item> availableItems = new List<Item>();
    [SerializeField]
    private List<Item> allAvailableItems = new List<Item>();
    [SerializeField]
    private int amountOfItemsInShop = 12;

    [Header("Tutorial Items")]
    [SerializeField]
    private List<Item> tutorialItems = new List<Item>();


    [Header("Player Material & Prefab")]
    [SerializeField]
    int playerCount;
    [SerializeField] PlayerPun playerPrefab;
    /// <summary>
    /// Indexed by a player's position in MakeReady's array, so it needs at least one material per
    /// PlayerPun in the scene.
    /// </summary>
    [SerializeField] public Material[] playerMaterials;

    [SerializeField]
    private List<Wizard> wizards = new List<Wizard>();
    /// <summary>
    /// Indexed by playerNumber - 1 throughout, so player numbers start at 1 and each number needs
    /// an entry here.
    /// </summary>
    public List<GameObject> spawnPos = new List<GameObject>();

    /// <summary>
    /// Serialized defaults; MatchStartRPC replaces them from currentGameModeSettings when settings
    /// exist.
    /// </summary>
    [SerializeField] int roundCoins = 2, winnerCoins = 2;
    [SerializeField] int killCoins = 3;

    [Header("Shop information")]
    [SerializeField]
    string shopSceneName;

    [Header("Player Cooldown and Ability Bars")]
    public GameObject[] playerUI;
    public GameObject hudToSpawnUI;
    [SerializeField]
    private List<Text> readyTexts = new List<Text>();
    [Header("Ingame Menu Objects")]
    [SerializeField]
    private GameObject ingameMenu;

    public delegate void BattleStartDelegate();
    /// <summary>
    /// Raised by UnloadShop when the fight begins after shopping.
    /// </summary>
    public static event BattleStartDelegate BattleStart;

    public delegate void ShopStartDelegate();
    /// <summary>
    /// Raised by LoadShop when the shop opens.
    /// </summary>
    public static event ShopStartDelegate ShopStart;

    [Header("Object groups")]
    [SerializeField]
    Transform playersGroup;

    [SerializeField]
    bool inShop = false, loading = false;
    /// <summary>
    /// Async scene operations polled in Update; each is set back to null once done, so its
    /// completion code runs only once.
    /// </summary>
    AsyncOperation shopLoadOp, shopUnloadOp;

    [SerializeField]
    private HudPositions hudPositions;

    public delegate void WinDelegate();
    /// <summary>
    /// Raised by DelayWin and Win; the master starts DelayWin when a wizard reaches roundsToWin.
    /// </summary>
    public event WinDelegate WinEvent;

    [SerializeField]
    bool roundDone = false, matchDone = false;

    /// <summary>
    /// Set in Awake to the instance that woke last; every static accessor below reads it.
    /// </summary>
    static IngameMatch active;
    /// <summary>
    /// The current active game match.
    /// </summary>
    public static IngameMatch Active
    {
        get { return active; }
    }

    /// <summary>
    /// Falls back to a new Mutators when no match is active, so callers get an object rather than
    /// null.
    /// </summary>
    public static Mutators Mutators
    {
        get
        {
            if (Active)
                return Active.mutators;
            return new Mutators();
        }
    }

    /// <summary>
    /// Reads WizardRumble when no match is active.
    /// </summary>
    public static GameMode GameMode
    {
        get
        {
            if (Active)
                return Active.gameMode;
            return GameMode.WizardRumble;
        }

        // Stores the mode, then scans gameModeSettings; GameMode in the comparison is this
        // property, so it reads the value just stored. With several matches the last one wins,
        // with none the settings become null, and with no active match the value is dropped.
        set
        {
            if (Active)
            {
                Active.gameMode = value;

                bool selectedGameModeIsInList = false;
                foreach (GameModeSettings c in Active.gameModeSettings)
                {
                    if (c.GameMode == GameMode)
                    {
                        Active.currentGameModeSettings = c;
                        selectedGameModeIsInList = true;
                    }
                }
                if (!selectedGameModeIsInList)
                {
                    Active.currentGameModeSettings = null;
                }
            }
        }
    }

    /// <summary>
    /// Null when no match is active or the current mode has no settings entry.
    /// </summary>
    public static GameModeSettings GameModeSettings
    {
        get
        {
            if (Active)
                return Active.currentGameModeSettings;
            return null;
        }
    }

    /// <summary>
    /// Reads Active directly, so unlike the properties above it needs an active match.
    /// </summary>
    public static List<Item> AvailableItems
    {
        get
        {
            return Active.availableItems;
        }
    }

    public static List<Item> AllAvailableItems
    {
        get
        {
            return Active.allAvailableItems;
        }
    }

    public static int PlayerCount
    {
		get {
            return Active.playerCount;
        }
    }

    /// <summary>
    /// Linear search of players by playerNumber; returns the first match, or null when none, for
    /// example before CountDown has filled the list.
    /// </summary>
    public static PlayerPun GetPlayer(int num) {
        foreach (PlayerPun player in Active.players) {
            if(player.playerNumber == num) {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetPlayer, but matching joystickNumber, the local controller slot.
    /// </summary>
    public static PlayerPun GetPlayerFromLocalNumber(int num) {
        foreach (PlayerPun player in Active.players) {
            if(player.joystickNumber == num) {
                return player;
            }
        }
        return null;
    }

    public static int KillCoins
    {
        get { return Active.killCoins; }
    }

	public bool MatchDone{
		get{ return matchDone; }
		set{ matchDone = value; }
	}

	protected override void Awake(){
        base.Awake();
        // Replaces any earlier instance, so the statics follow whichever match woke last.
        active = this;
        // The player count chosen in the player selection menu, when there is one.
        playerCount = PlayerPrefs.GetInt("PlayerAmount", playerCount);
	}

	/// <summary>
	/// Subscribes to the win screen's return, shows the join prompt, plays menu music and sets
	/// photonLoading so Update skips round checks until CountDown clears it; AddSpellsToShop then
	/// fills the shop on the master.
	/// </summary>
	void Start () {
		Manager<WinHandler>.Instance.ReturnEvent += ReturnFromWin;

        Manager<MenuHandlerPlaceholder>.Instance.pressObject.GetComponent<TextMeshProUGUI>().text = "PRESS START OR SPACE TO JOIN";

        
        Music.clip = actualMenuMusic;
        Music.Play();
        photonLoading = true;
        AddSpellsToShop();

	}

    public AudioSource Music;
    public AudioSource Ambient;

    public AudioClip inGameMusic;
    public AudioClip inGameAmbient;
    public AudioClip menuMusic;
    public AudioClip actualMenuMusic;

    /// <summary>
    /// Read-write access to playerCount, which Awake may already have replaced from PlayerPrefs.
    /// </summary>
    public int SetPlayerCount
    {
        get { return playerCount; }
        set { playerCount = value; }
    }

    /// <summary>
    /// True from UnloadShop until LoadShop or BackToModeSelection clears it.
    /// </summary>
    public bool ShoppingEnded
    {
        get { return shoppingEnded; }
    }

    public static Item StartSpell
    {
        get { return Active.startSpell; }
    }

    public static Item ServerWideSpell
    {
        get { return Active.serverWideSpell; }
    }

    public HudPositions HudPositions
    {
        get { return hudPositions; }
        set { hudPositions = value; }
    }

	public GameObject IngameMenu{
		get{ return ingameMenu; }
		set{ ingameMenu = value; }
	}

    public bool RoundDone
    {
        get { return roundDone; }
        set { roundDone = value; }
    }

    public float PositionStartCharge
    {
        get { return positionStartCharge; }
        set { positionStartCharge = value; }
    }

    public float PowerStartCharge
    {
        get { return powerStartCharge; }
        set { powerStartCharge = value; }
    }

    public List<Wizard> Wizards
    {
        get
        { return wizards; }
    }

    // How long we wait for start of next round after someone wins
    const float ROUND_END_TIME = 2.0f;
    /// <summary>
    /// Counts down in Update while a round is done and is set back to ROUND_END_TIME when it runs
    /// out, so each pause lasts about two seconds of frame time.
    /// </summary>
    float roundEndTimer = ROUND_END_TIME;

    /// <summary>
    /// Every client clears its own list; only the master picks, and its picks reach the others as
    /// AddSpellToShop RPCs.
    /// </summary>
    public void AddSpellsToShop()
    {
        availableItems.Clear();
        if (PhotonNetwork.isMasterClient)
            PickSpellsForShop();
    }

    /// <summary>
    /// Picks without repeats by drawing from a local copy of the pool and removing each pick.
    /// Example: pool of 20, shop size 12: each pass draws a random index from what remains of the
    /// copy, sends the item's index in the full pool and removes it, so after 12 passes 8 items
    /// remain in the copy.
    /// </summary>
    void PickSpellsForShop()
    {
        int safeInt = 0;
        int addedItems = 0;

        // This local list shadows the field; the field is still reached as this.allAvailableItems
        // to get the IDs sent to other clients.
        List<Item> allAvailableItems = new List<Item>();
        allAvailableItems.AddRange(this.allAvailableItems);

        while (true)
        {
            safeInt++;
            // Ends the loop after 1000 passes with an error log.
            if (safeInt > 1000)
            {
                Debug.LogError("Safetyint triggered");
                break;
            }
            // Stops at the shop size, or in tutorial mode at the end of tutorialItems, whichever
            // comes first.
            if (addedItems >= amountOfItemsInShop || (Manager<TutorialManager>.Instance.IsTutorialMode && addedItems >= tutorialItems.Count))
            {
                break;
            }
            Item tempItem = null;

            if (Manager<TutorialManager>.Instance.IsTutorialMode)
            {
                tempItem = tutorialItems[addedItems];
            } else
            {
                tempItem = allAvailableItems[UnityEngine.Random.Range(0, allAvailableItems.Count())];
            }
            
            // Outside tutorial mode an item already offered is skipped; tutorial mode adds every
            // entry in order, repeats included.
            if (!availableItems.Contains(tempItem) || Manager<TutorialManager>.Instance.IsTutorialMode)
            {
                // The ID is the item's index in the full serialized pool, not in the shrinking
                // copy; Others excludes the master, which adds the item itself on the next line.
                GetComponent<PhotonView>().RPC("AddSpellToShop", PhotonTargets.Others, this.allAvailableItems.IndexOf(tempItem));
                availableItems.Add(tempItem);
                addedItems++;
                allAvailableItems.Remove(tempItem);
            }
        }

            
        
    }

    [PunRPC]
    public void AddSpellToShop(int itemID)
    {
        // An index outside the local pool is ignored with a warning instead of throwing; valid
        // ones are appended without clearing, as AddSpellsToShop clears first.
        if (itemID < 0 || itemID >= allAvailableItems.Count)
        {
            Debug.LogWarning("Spell index out of range: " + itemID);
            return;
        }
        availableItems.Add(allAvailableItems[itemID]);
    }

    /// <summary>
    /// When connected, MatchStartRPC runs on every client; otherwise it runs only locally.
    /// </summary>
    public void MatchStart()
    {
        if (PhotonNetwork.connectedAndReady)
        {
            GetComponent<PhotonView>().RPC("MatchStartRPC", PhotonTargets.All);
        }
        else
        {
            MatchStartRPC();
        }
    }

    [PunRPC]
    public void MatchStartRPC()
    {
        InMenu = false;
        foreach (PlayerPun pp in players)
        {
            // Player 1 uses spawnPos[0], player 2 spawnPos[1], and so on.
            pp.wizard.transform.position = spawnPos[pp.playerNumber - 1].transform.position;
            pp.wizard.transform.rotation = spawnPos[pp.playerNumber - 1].transform.rotation;
            pp.wizard.CanTakeDmg = true;
            pp.wizard.Deck.Clear();
            pp.wizard.menuMoveToTarget = false;

            pp.wizard.animator.SetBool("NotReady", true);
            pp.wizard.HealthBarGO.SetActive(true);
            pp.wizard.PlayerCircleGO.SetActive(true);

            if (currentGameModeSettings != null)
            {
                pp.wizard.Dust = currentGameModeSettings.StartingDust;
            }

        }

        MakeReady();

        // A null user is logged and skipped, so the other users are still cleared.
        foreach (ShopUser su in shop.Users)
        {
            if (su != null)
            {
                if (su.deck) // Is set on PC and Mobile.
                {
                    su.deck.ClearCards();
                }
                if (su.hand) // Set on PC, but not set in Mobile
                {
                    su.hand.ClearCards();
                }
            } else
            {
                Debug.LogError("Shopuser null!");
            }

        }

        if (currentGameModeSettings != null)
        {
            // These replace the serialized defaults for the rest of the match.
            roundCoins = currentGameModeSettings.RoundDust;
            winnerCoins = currentGameModeSettings.WinningDust;
            killCoins = currentGameModeSettings.DustPerWizardKill;
        } else
        {
            Debug.LogError("CurrentGameModeSettings is null");
        }
    }

    /// <summary>
    /// True at start and after BackToModeSelection, false from MatchStartRPC; while loading or
    /// shopping, Update revives dead wizards only when this is set, and
    /// CheckForEnoughtPlayersOrLeave reads it.
    /// </summary>
    public bool InMenu = true;

    public ShopManager shop;

	public GameObject normalCameraPosition;

    [SerializeField]
    bool photonLoading;
    bool shoppingEnded = false;
    bool playerUISpawned;
    /// <summary>
    /// Makes LoadShop send SetupPlayerUI only on the first shop load; nothing in this class sets it
    /// back.
    /// </summary>
    bool setupPlayerUISpawned;

    /// <summary>
    /// Number of round wins that ends the match; Update compares RoundsWon against it.
    /// </summary>
    public int roundsToWin;
    public void OnLevelWasLoaded(int level)
    {
    }

    /// <summary>
    /// First completes any finished shop load or unload; then, when not in the shop and not
    /// loading, runs the round logic for the current mode: DefendTheEye reacts to roundDone,
    /// Tutorial does nothing, and other modes end a round when at most one wizard is alive.
    /// Otherwise dead wizards are revived while in the menu.
    /// </summary>
    private void Update()
    {
        // Loading the shop
        if (shopLoadOp != null && shopLoadOp.isDone)
        {
            shopLoadOp = null;
            inShop = true;
            loading = false;

            // Lock zoom
            FindObjectOfType<CameraController>().Lock(new Vector3(0f, 2.6f, 0f));
            // Places up to four players at fixed shop spots, two on each side of x = 0 and two
            // rows on z; a fifth or later player keeps its position.
            if (players.Count >= 1)
            {
                players[0].transform.position = new Vector3(-2.2f, 0f, 1.5f);
            }
            if (players.Count >= 2)
            {
                players[1].transform.position = new Vector3(2.2f, 0f, 1.5f);
            }
            if (players.Count >= 3)
            {
                players[2].transform.position = new Vector3(-2.2f, 0f, -1.5f);
            }
            if (players.Count >= 4)
            {
                players[3].transform.position = new Vector3(2.2f, 0f, -1.5f);
            }
        }

        //Unloading the shop
        if (shopUnloadOp != null && shopUnloadOp.isDone)
        {
            shopUnloadOp = null;

            inShop = false;
            loading = false;

            // Unlock zoom
            FindObjectOfType<CameraController>().Unlock();
            // Plays the first Animation component found in the scene.
            FindObjectOfType<Animation>().Play();
        }
        // Load/unload
        if (!isInShop && !loading && !photonLoading)
        {
            if(GameMode == GameMode.DefendTheEye)
            {
                // Both flags mean the wave run is over: waves are reset and the master sends every
                // client back to mode selection, which clears the flags.
                if (roundDone && matchDone)
                {
                    Manager<WaveManager>.Instance.Reset();
                    if (PhotonNetwork.isMasterClient)
                    {
                        GetComponent<PhotonView>().RPC("BackToModeSelection", PhotonTargets.All);
                    }
                }
                else if (roundDone)
                {
                    // After the round ends, waits out the timer, pays roundCoins to everyone, then
                    // the master opens the shop for all and wizards are returned to their spawns.
                    roundEndTimer -= Time.deltaTime;
                    if (roundEndTimer <= 0f)
                    {

                        foreach (PlayerPun pwD in players)
                        {
                            pwD.wizard.Dust += roundCoins;
                        }

                        roundDone = false;
                        roundEndTimer = ROUND_END_TIME;

                        if (PhotonNetwork.isMasterClient)
                            photonView.RPC("LoadShop", PhotonTargets.All);

                        // Revive players
                        foreach (PlayerPun pw2D in players)
                        {
                            if (pw2D.wizard != null)
                            {
                                pw2D.wizard.Safe = true;
                                pw2D.wizard.transform.position = spawnPos[pw2D.playerNumber - 1].transform.position;
                                // Only the owner sends Revive, to all clients, so each wizard is
                                // revived once per client; the other modes' branch below calls
                                // Revive locally instead.
                                if (pw2D.wizard.pw.isMine)
                                {
                                    pw2D.wizard.pw.RPC("Revive", PhotonTargets.All);
                                }
                            }
                        }

                        if (Manager<ZapSafeZoneHandler>.Instance != null)
                        {
                            // Restarts the zone with shrinking off; UnloadShop starts the
                            // shrinking again for modes other than DefendTheEye.
                            Manager<ZapSafeZoneHandler>.Instance.Start();
                            Manager<ZapSafeZoneHandler>.Instance.isDecreasing = false;
                        }

                        foreach (PlayerPun pp in players)
                        {
                            // Registers every wizard with the restarted zone and its handler.
                            Manager<ZapSafeZoneHandler>.Instance.SafeZone.GetComponent<ZapSafeZone>().localWizards.Add(pp.wizard);
                            Manager<ZapSafeZoneHandler>.Instance.wizards.Add(pp.wizard);
                        }
                    }
                }
            }else if(GameMode == GameMode.Tutorial)
            {
            } else
            {
                // Ends the round once at most one wizard is alive; the !RoundDone test makes it
                // run once per round. Example: three players with two dead: all three get
                // roundCoins, and the survivor also gets winnerCoins and one more round win. With
                // none alive it is a draw and only roundCoins are paid.
                if (players.Where(a => !a.wizard.Dead).Count() <= 1 && !RoundDone)
                {
                    foreach (PlayerPun pw in players)
                    {
                        pw.wizard.Dust += roundCoins;
                    }

                    PlayerPun victor = players.Where(a => !a.wizard.Dead).FirstOrDefault();
                    RoundDone = true;
                    if (victor)
                    {
                        victor.wizard.Dust += winnerCoins;
                        victor.wizard.RoundsWon++;
                        // Reaching roundsToWin ends the match: MatchDone keeps the round timer
                        // below from running, and the master raises WinEvent one second later.
                        if (victor.wizard.RoundsWon >= roundsToWin)
                        {
                            Manager<WinHandler>.Instance.playerWinner = victor;
                            Manager<Announcer>.Instance.Announce(victor.wizard.WizardName + " wins the match!");
                            MatchDone = true;
							if (PhotonNetwork.isMasterClient) {
								StartCoroutine(DelayWin(1f));
							}
                        }
                        else
                        {
                            Manager<Announcer>.Instance.Announce(victor.wizard.WizardName + " wins the round! Wins: " + victor.wizard.RoundsWon + "/" + roundsToWin);
                        }
                    }
                    else
                    {
                        Manager<Announcer>.Instance.Announce("It's a draw!");
                    }
                }

                // Waits ROUND_END_TIME after the round, then the master opens the shop for all;
                // once MatchDone is set this no longer runs, and the win flow decides what comes
                // next.
                if (RoundDone && !MatchDone)
                {
                    roundEndTimer -= Time.deltaTime;
                    if (roundEndTimer <= 0f)
                    {
                        RoundDone = false;
                        roundEndTimer = ROUND_END_TIME;

                        if (PhotonNetwork.isMasterClient)
                            photonView.RPC("LoadShop", PhotonTargets.All);
                        // Revive players
                        foreach (PlayerPun pw2 in players)
                        {
                            if (pw2.wizard != null)
                            {
                                pw2.wizard.Safe = true;
                                pw2.wizard.transform.position = spawnPos[pw2.playerNumber - 1].transform.position;
                                // Called locally on every client, unlike the owner-sent Revive RPC
                                // in the DefendTheEye branch.
                                pw2.wizard.Revive();
                            }
                        }

                        if (Manager<ZapSafeZoneHandler>.Instance != null)
                        {
                            Manager<ZapSafeZoneHandler>.Instance.Start();
                            Manager<ZapSafeZoneHandler>.Instance.isDecreasing = false;
                        }

                        foreach (PlayerPun pp in players)
                        {
                            Manager<ZapSafeZoneHandler>.Instance.SafeZone.GetComponent<ZapSafeZone>().localWizards.Add(pp.wizard);
                            Manager<ZapSafeZoneHandler>.Instance.wizards.Add(pp.wizard);
                        }
                    }
                }
            }
        } else
        {
            // Keeps the menu free of dead wizards: each dead one is moved back to its spawn and
            // revived.
            if (InMenu)
            {
                foreach (PlayerPun pp in players)
                {
                    if (pp != null && pp.wizard != null && pp.wizard.Dead)
                    {
                        pp.wizard.transform.position = spawnPos[pp.playerNumber - 1].transform.position;
                        pp.wizard.Revive();
                    }
                }
            }
        }
    }
	/// <summary>
	/// Raises WinEvent after the delay; Update starts it only on the master.
	/// </summary>
	public IEnumerator DelayWin( float delay ) {
		yield return new WaitForSeconds( delay );
        if (WinEvent != null)
        {
            WinEvent();
        }
	}
	/// <summary>
	/// Raises WinEvent at once, without a delay.
	/// </summary>
	public void Win() {
        if (WinEvent != null)
        {
            WinEvent();
        }
	}

	/// <summary>
	/// Subscribed in Start to the win screen's return; sends every client back to mode selection.
	/// </summary>
	void ReturnFromWin() {
        GetComponent<PhotonView>().RPC("BackToModeSelection", PhotonTargets.All);
    }

    /// <summary>
    /// Does nothing while InMenu is set, so a call from the menu does not reset a match that has
    /// not started.
    /// </summary>
    public void BackToModeSelectionCall()
    {
        if (!InMenu)
            GetComponent<PhotonView>().RPC("BackToModeSelection", PhotonTargets.All);
    
    }

	[PunRPC]
	void BackToModeSelection()
    {
        Manager<ZapSafeZoneHandler>.Instance.EnableHealthbar(false);
        Manager<MenuHandlerPlaceholder>.Instance.MenuCursor.SetActive(false);
        foreach (RewiredPlayerConnecter connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
        {
            // The menu cursor is shown only when some connecter has RewiredID 0, the same test
            // UnloadShop makes before showing it.
            if (connecter.RewiredID == 0)
            {
                Manager<MenuHandlerPlaceholder>.Instance.MenuCursor.SetActive(true);
            }
        }
        Manager<InputHandler>.Instance.StartCoroutine(Manager<InputHandler>.Instance.DelayEnter(0.2f));
        Manager<InputHandler>.Instance.StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));

        Manager<WaveManager>.Instance.DespawnAllAndReset();

        
        if (Manager<TutorialManager>.Instance.IsTutorialMode)
        {
            Manager<TutorialSpawnManager>.Instance.StopSpawning();
        }
	
        
        // Start spelen van animatie
        Camera.main.GetComponent<Animator>().SetTrigger("TriggerGameOverReset");
        Manager<MenuHandlerPlaceholder>.Instance.pressObject.GetComponent<TextMeshProUGUI>().gameObject.SetActive(true);
        Manager<MenuHandlerPlaceholder>.Instance.pressObject.GetComponent<TextMeshProUGUI>().text = "PRESS START OR SPACE TO JOIN";


        // Hiding is the same however often it runs, so the RPC each client sends here leaves one
        // result.
        GetComponent<PhotonView>().RPC("DeSpawnPlayerUI", PhotonTargets.All);

        DestroyAllObjects();

        RoundDone = false;
        matchDone = false;
        InMenu = true;
        // Stops Update's round checks until the next CountDown.
        photonLoading = true;

        shoppingEnded = false;
        SelectionManager.Instance.enabled = false;

        if (Manager<TutorialManager>.Instance.IsTutorialMode)
        {
            // InvokeTutorial runs while tutorial mode is still on, and only then is the mode
            // switched off.
            Manager<TutorialManager>.Instance.InvokeTutorial();
            Manager<TutorialManager>.Instance.IsTutorialMode = false;
        }
        Manager<MenuHandlerPlaceholder>.Instance.InMenu = true;

        Manager<CrystalHandler>.Instance.ShowAll();
        // ResetShop looks up the users' panels, which needs the shop active; it hides it again.
        shop.gameObject.SetActive(true);
        // ResetShop is called right after the shop object is made active.
        shop.ResetShop();
		// Covers every PlayerPun in the scene, not only the players list; each wizard gets a fresh
		// list of empty ability slots before RouletteAbilities.
		foreach( PlayerPun pw in FindObjectsOfType<PlayerPun>() ) {
            pw.ready = false;
			pw.wizard.ResetWizard();
            pw.wizard.CanTakeDmg = false;
            pw.wizard.RoundsWon = 0;
            pw.wizard.Move = Vector3.zero;
            pw.wizard.Revive();
            pw.wizard.Safe = true;
            pw.wizard.HealthBarGO.SetActive(false);
            pw.wizard.PlayerCircleGO.SetActive(false);
            pw.wizard.activeAbilities.Clear();
            pw.wizard.Deck.Clear();
            // Example: with abilitySlotCount 4, activeAbilities becomes four null entries.
            for (int i = 0; i < pw.wizard.abilitySlotCount; i++)
            {
                pw.wizard.activeAbilities.Add(null);
            }
            pw.wizard.RouletteAbilities();

            // Crystal helpers are indexed by playerNumber - 1, like spawnPos.
            Manager<CrystalHandler>.Instance.crystalHelpers[pw.playerNumber - 1].Activate();
		}


        if (Manager<ZapSafeZoneHandler>.Instance != null)
        {
            Manager<ZapSafeZoneHandler>.Instance.Start();
            Manager<ZapSafeZoneHandler>.Instance.isDecreasing = false;
        }

        foreach (PlayerPun pp in players)
        {
            Manager<ZapSafeZoneHandler>.Instance.SafeZone.GetComponent<ZapSafeZone>().localWizards.Add(pp.wizard);
            Manager<ZapSafeZoneHandler>.Instance.wizards.Add(pp.wizard);


            // Local slot of the connecter with this player's number; the last match wins, and -1
            // stays when none matches, which logs an error instead of writing a slot.
            int localNum = -1;
            foreach(RewiredPlayerConnecter connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
            {
                if (connecter.PlayerNumber == pp.playerNumber)
                {
                    localNum = connecter.LocalNumber;
                }

            }

            if (Manager<InputHandler>.Instance.currentlySelected.Count > localNum && localNum >= 0)
            {
                Manager<InputHandler>.Instance.currentlySelected[localNum] = pp.wizard.gameObject;
            } else
            {
                Debug.LogError("PlayerNumber is out of index " + localNum);
            }
        }

        foreach (ShopUser su in shop.Users)
        {
            su.IsReady = false;
            su.deck.ClearCards();
            if (su.hand) // Set on PC, but not set in Mobile
                su.hand.ClearCards();
        }
        readyPlayers = 0;

        

        SelectionArrowManager.Instance.TurnArrowsOff();
        // An open ingame menu is closed by replaying the opener's input through SetIngameMenu; it
        // only closes once its opening delay has passed.
        if (ingameMenu.GetActive() == true)
		{
			SetIngameMenu( lastOpenerOfIngameMenuJoystickNumber, gameObject );
        }
        Manager<MenuHandlerPlaceholder>.Instance.menu.SetActive(true);
        Manager<MenuHandlerPlaceholder>.Instance.gameModeSelection.SetActive(true);
        Manager<MenuHandlerPlaceholder>.Instance.pressObject.SetActive(true);
        Manager<MenuHandlerPlaceholder>.Instance.mainMenu.SetActive(false);

        // Only the master or an offline game points slot 0 at the mode selection's first
        // UIMenuObject.
        if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
        {
            Manager<InputHandler>.Instance.currentlySelected[0] = Manager<MenuHandlerPlaceholder>.Instance.gameModeSelection.GetComponentInChildren<UIMenuObject>().gameObject;
        }

        // For the first connecter with RewiredID 0, that player's wizard stops using the mouse and
        // stops moving; both loops stop at their first match.
        foreach (RewiredPlayerConnecter connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
        {
            if (connecter.RewiredID == 0)
            {
                foreach (PlayerPun p in players)
                {
                    if (p.wizard.PlayerNumber == connecter.PlayerNumber)
                    {
                        p.wizard.usingMouse = false;
                        p.wizard.Move = Vector3.zero;
                        break;
                    }
                }
                break;

            }
        }

        Manager<InputHandler>.Instance.inModeSelection = true;

        Manager<InputHandler>.Instance.StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(2));
        Manager<InputHandler>.Instance.StartCoroutine(Manager<InputHandler>.Instance.DelayEnter(2));

        var steamID = Steamworks.SteamUser.GetSteamID().ToString();

        // partyId is the Steam ID string with the digit 1 appended, since adding an int to a
        // string concatenates; the plain ID is the join secret.
        Launcher.Instance.discordController.presence.partyId = steamID + 1;
        Launcher.Instance.discordController.presence.joinSecret = steamID;
        Launcher.Instance.discordController.presence.instance = false;
        Launcher.Instance.discordController.presence.state = "Waiting for players";
        Launcher.Instance.discordController.presence.details = "Waiting in lobby";
        DiscordRpc.UpdatePresence(ref Launcher.Instance.discordController.presence);
    }

    /// <summary>
    /// After waitTime, asks every wizard to reset on all clients, buffered for players who join
    /// later, clears shop readiness, reselects this client's wizards for their controllers and then
    /// disconnects.
    /// </summary>
    IEnumerator Restarting( float waitTime ) {

		yield return new WaitForSeconds( waitTime );
		foreach( PlayerPun pw in FindObjectsOfType<PlayerPun>() ) {
		    pw.wizard.GetComponent<PhotonView>().RPC( "ResetWizard", PhotonTargets.AllBuffered );

            foreach (ShopUser su in shop.Users)
            {
                su.IsReady = false;
            }

            for (int i = 0; i < players.Count; i++)
            {
                // Only players this client owns with joystickNumber above 0 are reselected;
                // joystick 1 maps to slot 0.
                if (players[i].GetComponent<PhotonView>().isMine && players[i].joystickNumber > 0)
                {
                    Manager<InputHandler>.Instance.currentlySelected[players[i].joystickNumber - 1] = players[i].wizard.gameObject;
                }
            }
        }

        
        PhotonNetwork.Disconnect();
	}

    [PunRPC]
    public void MakeReady()
    {
        PlayerPun[] PWs = FindObjectsOfType<PlayerPun>();
        for (int i = FindObjectsOfType<PlayerPun>().Length - 1; i >= 0; i--)
        {
            PlayerPun pw = PWs[i];

            if (pw.playerPrefab != null && pw.GetComponent<PhotonView>().isMine)
            {
                pw.wizard.transform.position = spawnPos[pw.playerNumber - 1].transform.position;
                Debug.Log(pw.wizard);
                // Buffered, so clients that join later also receive the link.
                photonView.RPC("SpawnWizard", PhotonTargets.AllBuffered, pw.GetComponent<PhotonView>().viewID, pw.wizard.GetComponent<PhotonView>().viewID);


                pw.name = "Player " + (i + 1);

                foreach (SkinnedMeshRenderer smr in pw.GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    if (smr.gameObject.tag == "PlayerColor")
                    {
                        smr.sharedMaterial = playerMaterials[i];
                    }
                }

                pw.gameObject.layer = LayerMask.NameToLayer("Player" + (i + 1));

                if (pw.joystickNumber == 1)
                {
                    // Sent only for a player with joystickNumber 1; buffered, so later joiners
                    // also count it.
                    photonView.RPC("StartGame", PhotonTargets.AllBuffered);

                }
            }
        }
    }

    int readyPlayers = 0;
    [PunRPC]
    public void StartGame() {
        // BackToModeSelection sets the counter back to 0 for the next match.
        readyPlayers++;
        if (readyPlayers >= PhotonNetwork.playerList.Length) {
            StartCoroutine(CountDown());
        } else {
            Debug.Log(readyPlayers + " players ready");
        }
    }

    /// <summary>
    /// Yields once, then rebuilds players from every PlayerPun that has a wizard, in reverse array
    /// order. The master closes the room and opens the shop for all, and clearing photonLoading
    /// lets Update run the round checks.
    /// </summary>
    IEnumerator CountDown()
    {
        yield return new WaitForSeconds(0f);
        players.Clear();
        PlayerPun[] tmpPlayers = FindObjectsOfType<PlayerPun>();
        for (int i = FindObjectsOfType<PlayerPun>().Length - 1; i >= 0; i--)
        {
            PlayerPun pw = tmpPlayers[i];
            if (pw.wizard != null)
            {
                players.Add(pw);
            }
        }

        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.IsOpen = false;
            photonView.RPC("LoadShop", PhotonTargets.All);
        }
        photonLoading = false;
    }

    [PunRPC]
    void SpawnWizard(  int playerViewID, int wizardViewID ) {
        PlayerPun player = null;
        foreach( PlayerPun pw in FindObjectsOfType<PlayerPun>() ) {
            if( pw.GetComponent<PhotonView>().viewID == playerViewID ) {
                player = pw;
            }
        }
        if( player != null ) {
            foreach( Wizard ws in FindObjectsOfType<Wizard>() ) {
                if( ws.GetComponent<PhotonView>().viewID == wizardViewID ) {
                    player.wizard = ws;
                }
            }
            if(player.wizard != null)
            {
                if (!wizards.Contains(player.wizard))
                {
                    wizards.Add(player.wizard);
                }

                if (player.wizard.P1UseMouse)
                {
                    player.wizard.ActivateMouse = true;
                }

                player.wizard.Revive();
            }
        }
        else
        {
            Debug.LogWarning("Player is null");
        }
    }

    [PunRPC]
    void LoadShop() {
        if (!isInShop)
        {
            isInShop = true;



            Manager<MenuHandlerPlaceholder>.Instance.MenuCursor.SetActive(false);
            AddSpellsToShop();
            DestroyAllObjects();
            if (!setupPlayerUISpawned)
            {
                foreach (PlayerPun p in players)
                {
                    // Buffered, so the UI setup also reaches clients that join later.
                    p.wizard.GetComponent<PhotonView>().RPC("SetupPlayerUI", PhotonTargets.AllBuffered, p.playerNumber);
                }
                setupPlayerUISpawned = true;
            }
            GetComponent<PhotonView>().RPC("DeSpawnPlayerUI", PhotonTargets.All);
            playerUISpawned = false;
            ShopStart();
            Ambient.Stop();
            Music.clip = menuMusic;
            Music.loop = true;
            Music.Play();
            shoppingEnded = false;
            shop.gameObject.SetActive(true);
            shop.SetUpShop();
            // With a keyboard player, slot 0's shop user gets the keyboard flag; otherwise, when
            // slot 0 is a shop user, player 1's wizard is set to not use the keyboard.
            if(Manager<InputHandler>.Instance.PlayerUsingKeyboard)
            {
                Manager<InputHandler>.Instance.currentlySelected[0].GetComponent<ShopUser>().Player.UsingKeyboard = Manager<InputHandler>.Instance.PlayerUsingKeyboard;
            } else if (Manager<InputHandler>.Instance.currentlySelected[0] != null && Manager<InputHandler>.Instance.currentlySelected[0].GetComponent<ShopUser>() != null)
            {
                Debug.Log(Manager<InputHandler>.Instance.currentlySelected[0]);
                Debug.Log(Manager<InputHandler>.Instance.currentlySelected[0].GetComponent<ShopUser>());
                Debug.Log(Manager<InputHandler>.Instance.currentlySelected[0].GetComponent<ShopUser>().Player);
                GetPlayer(1).wizard.UsingKeyboard = false;
            }
            

            if (Manager<TutorialManager>.Instance.IsTutorialMode)
            {
                Manager<TutorialManager>.Instance.InvokeTutorial();
            }

            foreach (PlayerPun p in players)
            {
                // Wizards cannot be controlled while shopping; UnloadShop gives control back.
                p.wizard.CanControl = false;
                p.wizard.menuMoveToTarget = false;
                p.wizard.Revive();
            }
            
            // Disable enemy detection
            foreach (ProjectileHitEffect wp in FindObjectsOfType<ProjectileHitEffect>())
            {
                wp.targetWizards.Clear();
            }
        }
    }

    /// <summary>
    /// Leaves the shop: shows the cursor when a RewiredID 0 connecter exists, raises BattleStart,
    /// plays battle music, has the master spawn player UI, hands out bought abilities, hides the
    /// shop, gives control back, sets off the crystals, reselects wizards and starts the mode's
    /// wave or zone shrink.
    /// </summary>
    void UnloadShop() {
        isInShop = false;

        bool keyboardConnected = false;
        foreach (RewiredPlayerConnecter connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
        {
            if (connecter.RewiredID == 0)
            {
                keyboardConnected = true;
                break;
            }
        }

        if(keyboardConnected)
        Manager<MenuHandlerPlaceholder>.Instance.MenuCursor.SetActive(true);
        BattleStart();
        Music.clip = inGameMusic;
        Ambient.clip = inGameAmbient;
        Music.Play();
        Ambient.Play();
        if (PhotonNetwork.isMasterClient)
        {
            foreach (PlayerPun p in players)
            {
                // Buffered, so the UI also spawns for clients that join later.
                p.wizard.GetComponent<PhotonView>().RPC("SpawnPlayerUI", PhotonTargets.AllBuffered, p.playerNumber);
            }
            playerUISpawned = true;
        }

        // Abilities are handed out while the shop object is still active, right before it is
        // hidden.
        shop.GiveAblitiesToPlayers();

        shop.gameObject.SetActive(false);
        //Start spelen van animatie
        Camera.main.GetComponent<Animator>().SetTrigger("TriggerShopToGame");
        Manager<MenuHandlerPlaceholder>.Instance.pressObject.GetComponent<TextMeshProUGUI>().gameObject.SetActive(false);

        if (Manager<TutorialManager>.Instance.IsTutorialMode)
        {
            Manager<TutorialManager>.Instance.InvokeTutorial();
        }

        foreach (PlayerPun p in players)
        {
            p.wizard.CanControl = true;
            Manager<CrystalHandler>.Instance.crystalHelpers[p.playerNumber - 1].Explode();
            Manager<CrystalHandler>.Instance.crystalHelpers[p.playerNumber - 1].PlayerTrigger();

            // Only this client's players with a controller slot get their wizard selected;
            // joystick 1 maps to slot 0.
            if (p.GetComponent<PhotonView>().isMine && p.joystickNumber > 0)
            {
                Manager<InputHandler>.Instance.currentlySelected[p.joystickNumber - 1] = p.wizard.gameObject;
            }
        }


        shoppingEnded = true;
        SelectionArrowManager.Instance.TurnArrowsOff();

        if (localPlayerBar != null)
        {
            localPlayerBar.SetActive(false);
        } else
        {
            Debug.LogWarning("LocalPlayerBar is null");
        }

        //if you just continued a wave, start next wave
        switch(GameMode)
        {
            // DefendTheEye starts its next wave; other modes start the safe zone shrinking when a
            // handler exists.
            case GameMode.DefendTheEye:

                Manager<WaveManager>.Instance.StartNextWave();
                Manager<ZapSafeZoneHandler>.Instance.EnableHealthbar(false);
                break;

            default:
                if (Manager<ZapSafeZoneHandler>.Instance)
                {
                    Manager<ZapSafeZoneHandler>.Instance.StartDecreasing();
                    Manager<ZapSafeZoneHandler>.Instance.EnableHealthbar(false);
                }
                break;

        }

    }

    [PunRPC]
    public void DoneShopping()
    {
        if (Active)
            Active.UnloadShop();
        else
            Debug.LogError("No match active");
    }

    [SerializeField]
    public List<GameObject> instantiatedPlayerUIs = new List<GameObject>();

    [PunRPC]
    public void DeSpawnPlayerUI()
    {
        // Walks from the last index down to 0, hiding each UI; entries are hidden, not removed
        // from the list.
        int size = instantiatedPlayerUIs.Count;
        while (size-- > 0)
        {
            
            instantiatedPlayerUIs[size].gameObject.SetActive(false);
        }
    }

	bool ingameMenuReady = false;
	/// <summary>
	/// Toggles the ingame menu for a controller: when open and past its opening delay, closes it
	/// and returns selection to the stored object; when closed, opens it, stores thisObject as the
	/// return target and selects the first Button.
	/// </summary>
	public void SetIngameMenu(int joystickNumber, GameObject thisObject) {
			if( ingameMenu.GetActive() == true && ingameMenuReady == true) {
				// Looked up before the menu is hidden, as inactive children are not found.
				GameObject previousSelection = ingameMenu.GetComponentInChildren<UIMenuObject>().PreviousSelection;
				ingameMenu.SetActive( false );
				Manager<InputHandler>.Instance.MenuInputHandler = false;
				Manager<InputHandler>.Instance.SwitchSelectionClick( previousSelection, joystickNumber );
			} else if( ingameMenu.GetActive() == false ) {
				// A press while the menu is still opening is ignored, so the selection the menu
				// returns to stays the opener's.
				// Saved so BackToModeSelection can close the menu for the controller that opened
				// it.
				lastOpenerOfIngameMenuJoystickNumber = joystickNumber;
				ingameMenu.SetActive( true );
				ingameMenu.GetComponentInChildren<UIMenuObject>().PreviousSelection = thisObject;
				Manager<InputHandler>.Instance.MenuInputHandler = true;
				Manager<InputHandler>.Instance.SwitchSelectionClick( ingameMenu.transform.GetComponentInChildren <Button>().gameObject, joystickNumber );
				StartCoroutine(DelayInput(0.2f));
			}
	}
	/// <summary>
	/// Blocks closing the menu for the given delay after it opens.
	/// </summary>
	IEnumerator DelayInput(float delay) {
		ingameMenuReady = false;
		yield return new WaitForSeconds( delay );
		ingameMenuReady = true;
	}

    /// <summary>
    /// Uses the slot of the controller that last opened the menu; joystick numbers start at 1, so
    /// opener 1 reads slot 0.
    /// </summary>
    public void BackToMainMenu()
    {
        Debug.LogError("back to main?");
        // The menu's entry sits in the slot of the player who opened the menu.
        int opener = lastOpenerOfIngameMenuJoystickNumber - 1;
        if (Manager<InputHandler>.Instance.currentlySelected[opener] != null)
        {
            if (Manager<InputHandler>.Instance.currentlySelected[opener].GetComponent<UIMenuObject>() != null)
            {
                // The match is stopped and reset as a return to mode selection leaves it, then
                // the mode selection returns to the main menu.
                BackToModeSelection();
                // Returns through the first object the mode selection enables.
                Manager<MenuHandlerPlaceholder>.Instance.gameModeSelection.GetComponent<UIMenuParent>().objectsToEnable[0].GetComponent<UIMenuObject>().Return();
            } else
            {
                Debug.LogError("Not UIMenuobject selected when returning to main menu");
            }
        }
    }

	public void QuitGame()
	{
		Application.Quit();
	}


    /// <summary>
    /// Random.Range with ints excludes the upper bound, so with 20 items the index is 0 to 19.
    /// </summary>
    public Item GetRandomSpell() {
        return AllAvailableItems[UnityEngine.Random.Range(0, AllAvailableItems.Count)];
    }

    /// <summary>
    /// Only the master destroys, through PhotonNetwork.Destroy so the objects go away on every
    /// client; on other clients this does nothing.
    /// </summary>
    void DestroyAllObjects()
    {

        if (PhotonNetwork.isMasterClient)
        {
            foreach (Projectile o in FindObjectsOfType<Projectile>())
            {
                PhotonNetwork.Destroy(o.gameObject);
            }
            foreach (ProjectileExplosion o in FindObjectsOfType<ProjectileExplosion>())
            {
                PhotonNetwork.Destroy(o.gameObject);
            }
            foreach (ProjectileHitEffect o in FindObjectsOfType<ProjectileHitEffect>())
            {
                PhotonNetwork.Destroy(o.gameObject);
            }
            foreach (TriggerZone o in FindObjectsOfType<TriggerZone>())
            {
                PhotonNetwork.Destroy(o.gameObject);
            }

            foreach (AbilityResult o in FindObjectsOfType<AbilityResult>())
            {
                PhotonNetwork.Destroy(o.gameObject);
            }
        }
    }

    /// <summary>
    /// Announces the leaver, then checks the player count after 1.5 seconds.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Manager<Announcer>.Instance.Announce(otherPlayer.NickName + " just left the game");
        StartCoroutine(CheckForEnoughtPlayersOrLeave(1.5f));

    }
    /// <summary>
    /// First drops entries Unity reports as destroyed, walking backwards so removals keep the
    /// indexes valid; then, with one player or none left, destroys the remaining wizard and player
    /// components, disconnects and loads scene 0.
    /// </summary>
    void CheckForOtherPlayersThenLeave()
    {
        for (int i = players.Count - 1; i >= 0; i--)
        {
            if (players[i] == null)
            {
                players.RemoveAt(i);
            }
        }

        // If there aren't enough players left to continue, go back to first menu.
        if (players.Count <= 1)
        {
            for (int i = players.Count - 1; i >= 0; i--)
            {
                Destroy(players[i].wizard);
                Destroy(players[i]);
            }
            PhotonNetwork.Disconnect();
            SceneManager.LoadScene(0);
            Manager<Announcer>.Instance.Announce("Everyone left, going back to menu");
        }
    }
    /// <summary>
    /// Waits, then runs the player check unless this client is the master and still in the menu.
    /// </summary>
    IEnumerator CheckForEnoughtPlayersOrLeave(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (InMenu && PhotonNetwork.isMasterClient)
        {
            // When everyone leaves, do nothing
        }
        else
        {
            CheckForOtherPlayersThenLeave();
        }
    }

    /// <summary>
    /// The writing side sends the game mode and readers store it in Active and show it in the mode
    /// selection UI. The field is assigned directly, not through the GameMode setter, so
    /// currentGameModeSettings is not re-chosen here.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(Active.gameMode);
        }
        else
        {
            Active.gameMode = (GameMode)stream.ReceiveNext();
            uiModeSelection.SelectedGameMode = Active.gameMode;
        }
    }

    public UIModeSelection uiModeSelection;

    /// <summary>
    /// Stored when the ingame menu opens; BackToModeSelection and BackToMainMenu use it to act for
    /// that controller.
    /// </summary>
    private int lastOpenerOfIngameMenuJoystickNumber;
    /// <summary>
    /// Shop state tested by Update, LoadShop and UnloadShop: set when the shop opens and cleared
    /// when it closes, separate from inShop.
    /// </summary>
    bool isInShop;
}
