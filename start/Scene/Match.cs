/*
 * Sets up the match object and what it reaches during play: per-player materials, spawn points,
 * HUDs, the in-game menu, the hat selection, crystals, robe materials, win positions and the card
 * camera. BuildMatch fills the static fields Match, Selection, Crystals and SpawnPoints so other
 * parts can wire into them. It reads MenuHandler, ModeSelection and ToHatSelection, which
 * BuildMenus sets, so it has to run after that, as Build orders it. NewMatch runs first because
 * every later step writes into Match. The Photon view IDs given here are 1, 2, 3 and 11 to 14,
 * with none repeated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// Set by NewMatch, and the other builders here write into it, so it is null until BuildMatch
    /// has started.
    /// </summary>
    public static IngameMatch Match;
    public static SelectionManager Selection;
    /// <summary>
    /// The same list object as the CrystalHandler's crystalHelpers, so adding to either one fills
    /// both.
    /// </summary>
    public static List<CrystalHelper> Crystals;
    public static GameObject[] SpawnPoints;

    /// <summary>
    /// Indexed by player number minus one, with four entries to match the four-player arrays built
    /// below.
    /// </summary>
    private static readonly Color[] PlayerColors = { Color.red, Color.blue, Color.green, Color.yellow };

    /// <summary>
    /// The match and what runs beside it before and after the battles: the hat selection, the
    /// players' crystals, HUDs and materials, the win screen and the card camera.
    /// </summary>
    private static void BuildMatch()
    {
        // NewMatch has to come first: the next lines fetch the match's item lists by name and add
        // Items and TutorialItems to them, and every step after that writes into Match.
        GameObject matchObject = NewMatch();
        ((List<Item>)Match.Get("allAvailableItems")).AddRange(Items);
        ((List<Item>)Match.Get("tutorialItems")).AddRange(TutorialItems);
        Match.playerMaterials = new Material[4];
        SpawnPoints = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            Match.playerMaterials[i] = Paint(PlayerColors[i]);
            // With i from 0 to 3 this gives SpawnPos1 at (-4, 0, 4), SpawnPos2 at (4, 0, 4),
            // SpawnPos3 at (-4, 0, -4) and SpawnPos4 at (4, 0, -4).
            SpawnPoints[i] = Node("SpawnPos" + (i + 1), matchObject.transform);
            // The corners of the arena, facing its middle.
            SpawnPoints[i].transform.position = new Vector3(i % 2 == 0 ? -4 : 4, 0, i < 2 ? 4 : -4);
            SpawnPoints[i].transform.LookAt(Vector3.zero);
        }
        // The match gets the same four objects, in player order.
        Match.spawnPos.AddRange(SpawnPoints);
        Match.roundsToWin = 2;
        Match.uiModeSelection = ModeSelection;
        Match.normalCameraPosition = Node("NormalCameraPosition", matchObject.transform);
        Match.HudPositions = Node<HudPositions>("HudPositions", matchObject.transform);
        Match.Set("localPlayerBar", Node("LocalPlayerBar", matchObject.transform));
        Match.inGameMusic = new AudioClip { name = "InGameMusic" };
        Match.inGameAmbient = new AudioClip { name = "InGameAmbient" };
        // The clip in menuMusic has the name ShopMusic, and the one named MenuMusic goes in
        // actualMenuMusic.
        Match.menuMusic = new AudioClip { name = "ShopMusic" };
        Match.actualMenuMusic = new AudioClip { name = "MenuMusic" };

        // One canvas holds all four player HUDs, the in-game menu and the win canvas.
        Transform hud = Node<Canvas>("HUD").transform;
        Match.playerUI = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Player numbers run from 1 to 4 while the array is indexed 0 to 3.
            Match.playerUI[i] = PlayerUI(i + 1, hud);
        }
        // Needs Match to be set, since its entries hook onto Match's methods, and needs
        // MenuHandler from BuildMenus for their previous menu.
        BuildIngameMenu(hud);

        BuildSelection();
        BuildCrystals();

        Node<PhotonView>("SelectionArrowManager").gameObject.AddComponent<SelectionArrowManager>();
        RobeMaterialManager robes = Node<RobeMaterialManager>("RobeMaterialManager");
        robes.P1WizardHat = Paint(Color.red);
        robes.P2WizardHat = Paint(Color.blue);
        robes.P3WizardHat = Paint(Color.green);
        robes.P4WizardHat = Paint(Color.yellow);
        // The four robe lists are gathered into one array so a single loop can give each player
        // three materials: its colour, a darkened copy and white.
        List<Material>[] robeLists = { robes.P1WizardRobes, robes.P2WizardRobes, robes.P3WizardRobes, robes.P4WizardRobes };
        for (int i = 0; i < 4; i++)
        {
            robeLists[i].Add(Paint(PlayerColors[i]));
            // Multiplying a Color by a float scales all four channels, so red becomes (0.6, 0, 0,
            // 0.6); the second robe is darker and also less opaque.
            robeLists[i].Add(Paint(PlayerColors[i] * 0.6f));
            robeLists[i].Add(Paint(Color.white));
        }

        GameObject winObject = Node("WinHandler");
        winObject.AddComponent<PhotonView>().viewID = 3;
        WinHandler win = winObject.AddComponent<WinHandler>();
        win.Set("winCanvas", Node<Animator>("WinCanvas", hud));
        for (int i = 0; i < 4; i++)
        {
            GameObject position = Node("WinPosition" + (i + 1), winObject.transform);
            // With i from 0 to 3 this gives x = -3, -1, 1 and 3 in a row at z = -6, each turned
            // 180 degrees about Y.
            position.transform.position = new Vector3(-3 + 2 * i, 0, -6);
            position.transform.rotation = Quaternion.Euler(0, 180, 0);
            win.WinPositions.Add(position);
        }

        SpellCameraHandler cards = Node<SpellCameraHandler>("SpellCameraHandler");
        CardCameraScript cardCamera = Node<CardCameraScript>("CardCamera", cards.transform);
        cardCamera.gameObject.AddComponent<Camera>();
        cardCamera.header = Label("Header", cardCamera.transform);
        cardCamera.description = Label("Description", cardCamera.transform);
        cardCamera.dustCost = Label("DustCost", cardCamera.transform);
        cardCamera.rune = Node<Image>("Rune", cardCamera.transform);
        cards.cardCamera = cardCamera;
        // The card camera is set both as the single camera and as an entry in the list.
        cards.cameraScrips.Add(cardCamera);
        // 256 by 256 pixels with a 16-bit depth buffer.
        cards.Set("_throwAwayTexture", new RenderTexture(256, 256, 16) { name = "ThrowAway" });
    }

    /// <summary>
    /// The match, in Wizard Rumble until a mode is picked, with its music and ambient sources.
    /// </summary>
    private static GameObject NewMatch()
    {
        GameObject matchObject = Node("IngameMatch");
        matchObject.AddComponent<PhotonView>().viewID = 1;
        Match = matchObject.AddComponent<IngameMatch>();
        Match.Set("menuHandler", MenuHandler);
        Match.Set("gameMode", GameMode.WizardRumble);
        Match.gameModeSettings.AddRange(ModeSettings);
        // The current settings are the entry in ModeSettings whose GameMode is WizardRumble, and
        // Find gives null if there is none.
        Match.Set("currentGameModeSettings", ModeSettings.Find(s => s.GameMode == GameMode.WizardRumble));
        Match.Set("startSpell", StartSpellItem);
        Match.Music = Node<AudioSource>("Music", matchObject.transform);
        Match.Ambient = Node<AudioSource>("Ambient", matchObject.transform);
        return matchObject;
    }

    /// <summary>
    /// A player's battle HUD: four cooldown bars, four spell pictures and their crystals.
    /// </summary>
    private static GameObject PlayerUI(int playerNumber, Transform hud)
    {
        GameObject ui = Node("PlayerUI" + playerNumber, hud);
        AbilityBarHolder bars = ui.AddComponent<AbilityBarHolder>();
        bars.AbilityBars = new Image[4];
        bars.AbilityPics = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            bars.AbilityBars[i] = Node<Image>("AbilityBar" + (i + 1), ui.transform);
            bars.AbilityPics[i] = Node<Image>("AbilityPic" + (i + 1), ui.transform);
            Node<AbilityCrystalTweener>("AbilityCrystal" + (i + 1), ui.transform);
        }
        // Each HUD starts hidden.
        ui.SetActive(false);
        return ui;
    }

    private static void BuildIngameMenu(Transform hud)
    {
        GameObject ingameMenu = Node("IngameMenu", hud);
        Transform menu = ingameMenu.transform;
        UIMenuObject modeSelection = Entry("BackToModeSelection", menu, "Back To Mode Selection");
        OnClick(modeSelection, Match.BackToModeSelectionCall);
        UIMenuObject mainMenu = Entry("BackToMainMenu", menu, "Back To Main Menu");
        OnClick(mainMenu, Match.BackToMainMenu);
        UIMenuObject quit = Entry("QuitGame", menu, "Quit");
        OnClick(quit, Match.QuitGame);
        // Back To Mode Selection sits at the top of the column and Quit at the bottom.
        Column(modeSelection, mainMenu, quit);
        // Back To Main Menu returns from the selected entry to the main menu; Back itself closes
        // the menu, as the in-game menu button does.
        foreach (UIMenuObject entry in new[] { modeSelection, mainMenu, quit })
        {
            entry.Set("previousMenu", MenuHandler.mainMenu).Set("ReturnAction", null);
        }
        // The menu starts inactive and is handed to Match.
        ingameMenu.SetActive(false);
        Match.IngameMenu = ingameMenu;
    }

    /// <summary>
    /// The hat selection: its object takes the players' input once they are past the mode
    /// selection, which opens it as its next menu.
    /// </summary>
    private static void BuildSelection()
    {
        GameObject selection = Node("SelectionManager");
        selection.AddComponent<PhotonView>().viewID = 2;
        Selection = selection.AddComponent<SelectionManager>();
        Selection.markerMaterials = new Material[4];
        Selection.wizardMaterials = new Material[4];
        for (int i = 0; i < 4; i++)
        {
            // Each Paint call makes a new Material, so the markers and the wizards get separate
            // instances of the same colour.
            Selection.markerMaterials[i] = Paint(PlayerColors[i]);
            Selection.wizardMaterials[i] = Paint(PlayerColors[i]);
        }
        // The prompt that Back opens for a player who has not joined; confirming then leaves.
        Selection.wannaLeaveUI = Label("LeaveRoomPrompt", selection.transform, "Leave the room? Accept to leave").gameObject;
        Selection.wannaLeaveUI.SetActive(false);
        selection.AddComponent<WizardHatSelection>();
        // The button that the mode selection's next menu selects, and the entry that checks for
        // the mouse on it; WizardHatSelection comes first, so it takes the input.
        selection.AddComponent<Button>();
        selection.AddComponent<UIMenuObject>();
        // ToHatSelection is set by BuildModeSelection, so this loop needs BuildMenus to have run;
        // it points the Mode and Tutorial entries at this object.
        foreach (UIMenuObject entry in ToHatSelection)
        {
            entry.nextMenu = selection;
        }
    }

    private static void BuildCrystals()
    {
        CrystalHandler handler = Node<CrystalHandler>("CrystalHandler");
        Crystals = handler.crystalHelpers;
        for (int i = 0; i < 4; i++)
        {
            GameObject crystal = Node("Crystal" + (i + 1), handler.transform);
            crystal.AddComponent<Image>();
            // View IDs 11 to 14, one per crystal.
            crystal.AddComponent<PhotonView>().viewID = 11 + i;
            CrystalHelper helper = crystal.AddComponent<CrystalHelper>();
            // One placeholder sprite for each crystal.
            helper.sprites = new[] { new Sprite { name = "Crystal" } };
            helper.anim = crystal.AddComponent<Animator>();
            helper.movementAnim = Node<Animator>("Movement", crystal.transform);
            helper.particleSystem = Node<ParticleSystem>("Particles", crystal.transform);
            helper.scoreText = Label("Score", crystal.transform, "0");
            Crystals.Add(helper);

            // The button icons shown on the crystal, switched between keyboard and pad.
            ButtonSpriteChangerPlatformBased icons = crystal.AddComponent<ButtonSpriteChangerPlatformBased>();
            // Player numbers 1 to 4, matching the crystal's name.
            icons.Set("crystalPlayerNumber", i + 1);
            var sprites = (PlatformSpriteDictionary)icons.Get("platformSpriteDictionary");
            foreach (PlatformButtons button in System.Enum.GetValues(typeof(PlatformButtons)))
            {
                // One named sprite for each PlatformButtons value, so every button has an entry.
                sprites.Add(button, new Sprite { name = button.ToString() });
            }
            var images = (ButtonImagesAndSprite)icons.Get("buttonimagesAndSpriteDictionary");
            foreach (ButtonPos position in System.Enum.GetValues(typeof(ButtonPos)))
            {
                // One Image for each ButtonPos value, placed as a child of the crystal and named
                // after the value.
                images.Add(position, Node<Image>(position.ToString(), crystal.transform));
            }
        }
    }
}
