/*
 * Builds the screens a player goes through before a match, along with the input that drives them.
 * BuildMenus makes the camera, lights and services, then the InputHandler, then the menu canvas
 * with its main menu, options and mode selection. The input has to exist first, because the main
 * menu writes player one's selection into it and the options hand it the mouse toggle. Every entry
 * comes from Entry, which pairs a Selectable with a UIMenuObject and a label, and Column links a
 * menu's entries top to bottom for up and down movement. The static fields set here, such as
 * MenuHandler, ModeSelection and ToHatSelection, are read later by BuildMatch.
 */
using System.Collections.Generic;
using InputEnums;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// Set by BuildInput; the main menu and the options write into it, so it has to be set before
    /// they are built.
    /// </summary>
    public static InputHandler Input;
    public static MenuHandlerPlaceholder MenuHandler;
    public static UIModeSelection ModeSelection;
    /// <summary>
    /// Set in BuildMainMenu and then handed to the SteamScript further down in BuildMenus.
    /// </summary>
    public static UIMenuObject PlayOnline;
    /// <summary>
    /// The entries that lead from the mode selection on to the hat selection.
    /// </summary>
    public static UIMenuObject[] ToHatSelection;
    public static Announcer Announcer;

    /// <summary>
    /// The camera, the event system, the lights, the input pump, the menus before a match, and the
    /// services that live beside them: the announcer, Steam, Photon's launcher and Discord.
    /// </summary>
    private static void BuildMenus()
    {
        Camera camera = MainCamera();
        Node<AudioSource>("CameraAudio", camera.transform);

        Node<EventSystem>("EventSystem");
        Node<Light>("ShopLights");
        Node<Light>("IngameLights");
        Node<LightingController>("Lighting");
        Node<SettingsEventHandler>("SettingsEventHandler");

        Announcer = Node<Announcer>("Announcer");
        Announcer.Set("text", Label("AnnouncementText", Announcer.transform));

        // Runs before the menus, because BuildMainMenu sets currentlySelected[0] and BuildOptions
        // sets playerOneMouseToggle.
        BuildInput();

        Transform canvas = Node<Canvas>("Menu").transform;
        MenuHandler = Node<MenuHandlerPlaceholder>("MenuHandler");
        MenuHandler.menu = canvas.gameObject;
        MenuHandler.MenuCursor = Node<Image>("MenuCursor", canvas).gameObject;
        MenuHandler.Set("playerPunPrefab", PlayerPunPrefab);
        TextMeshProUGUI press = Node<TextMeshProUGUI>("PressToJoin", canvas);
        // The linear curve runs from 0 at time 0 to 1 at time 1.
        press.gameObject.AddComponent<UiTextColorFade>().fadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        MenuHandler.pressObject = press.gameObject;

        MenuHandler.mainMenu = Node("MainMenu", canvas);
        MenuHandler.gameModeSelection = Node("ModeSelection", canvas);
        GameObject options = Node("Options", canvas);

        // All three menus are built while active; the mode selection and the options are hidden
        // afterwards, and the main menu stays shown.
        BuildMainMenu(MenuHandler.mainMenu, MenuHandler.gameModeSelection, options);
        BuildOptions(options, MenuHandler.mainMenu);
        BuildModeSelection(MenuHandler.gameModeSelection, MenuHandler.mainMenu);
        MenuHandler.gameModeSelection.SetActive(false);
        options.SetActive(false);

        SteamScript steam = Node<SteamScript>("Steam");
        steam.gameObject.AddComponent<SteamManager>();
        // PlayOnline is set only by BuildMainMenu above, so this line has to follow it.
        steam.playOnline = PlayOnline;
        Launcher launcher = Node<Launcher>("Launcher");
        launcher.discordController = Node<DiscordController>("Discord", launcher.transform);
        launcher.discordController.Set("steamScript", steam);
    }

    /// <summary>
    /// The camera over the arena, looking down on it from the south, with its animator and its
    /// controller.
    /// </summary>
    private static Camera MainCamera()
    {
        Camera camera = Node<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<Animator>();
        camera.gameObject.AddComponent<CameraController>();
        // Sixteen up and twelve back along -Z. Pitched 55 degrees down, the centre of the view
        // meets the ground about 16 / tan 55 ≈ 11.2 ahead, near (0, 0, -0.8).
        camera.transform.position = new Vector3(0, 16, -12);
        camera.transform.rotation = Quaternion.Euler(55, 0, 0);
        return camera;
    }

    private static void BuildInput()
    {
        Input = Node<InputHandler>("InputHandler");
        Input.MenuInputHandler = true;
        // The Rewired buttons arrive as these keys (InputHandler.Update); Accept also readies and
        // Back also works as the in-game menu button.
        var keys = new Dictionary<KeyCode, InputAction>
        {
            { KeyCode.UpArrow, InputAction.Up },
            { KeyCode.DownArrow, InputAction.Down },
            { KeyCode.LeftArrow, InputAction.Left },
            { KeyCode.RightArrow, InputAction.Right },
            { KeyCode.Return, InputAction.Select },
            { KeyCode.Backspace, InputAction.Return },
            { KeyCode.JoystickButton0, InputAction.Spell1 },
            { KeyCode.JoystickButton1, InputAction.Spell2 },
            { KeyCode.JoystickButton2, InputAction.Spell3 },
            { KeyCode.JoystickButton3, InputAction.Spell4 },
            { KeyCode.JoystickButton6, InputAction.IngameMenu },
            { KeyCode.Mouse0, InputAction.MouseClick }
        };
        // CopyFrom takes over the pairs above. Each key maps to one action there, so a key with a
        // second meaning goes in the secondary dictionary below.
        Input.keyCodeActionDictionarie.CopyFrom(keys);
        Input.secondaryKeyCodeActionDictionarie.Add(KeyCode.Return, InputAction.Ready);
        Input.secondaryKeyCodeActionDictionarie.Add(KeyCode.Backspace, InputAction.IngameMenu);
        // The left stick; its Y comes inverted, so positive is down.
        Input.axisStringDictionarie.Add("LeftStickXPos", InputAction.Right);
        Input.axisStringDictionarie.Add("LeftStickXNeg", InputAction.Left);
        Input.axisStringDictionarie.Add("LeftStickYPos", InputAction.Down);
        Input.axisStringDictionarie.Add("LeftStickYNeg", InputAction.Up);
        // Movement in either direction on the X axis also maps to RotateMovement.
        Input.axisStringDictionarie.Add("LeftStickXBoth", InputAction.RotateMovement);
        // Four null slots, one per player, so that the main menu can set index 0.
        Input.currentlySelected.AddRange(new GameObject[4]);
    }

    /// <summary>
    /// A menu entry: a button with a label that takes the menu input. Select acts on its button,
    /// Back returns from its menu.
    /// </summary>
    private static UIMenuObject Entry(string name, Transform menu, string label)
    {
        UIMenuObject entry = Entry<Button>(name, menu, label);
        // Only the button form gets an Image as its target graphic.
        entry.GetComponent<Button>().targetGraphic = entry.gameObject.AddComponent<Image>();
        return entry;
    }

    /// <summary>
    /// A menu entry that holds a T, a button, toggle or slider.
    /// </summary>
    private static UIMenuObject Entry<T>(string name, Transform menu, string label) where T : Selectable
    {
        GameObject go = Node(name, menu);
        go.AddComponent<T>();
        UIMenuObject entry = go.AddComponent<UIMenuObject>();
        // This child is the Text that the later GetComponentInChildren<Text> calls find for
        // entries made with an empty label.
        Label("Label", go.transform, label);
        // Both actions point at the entry's own object, so Select and Back act on it. Menus that
        // need something else overwrite ReturnAction afterwards, as the in-game menu does with
        // null.
        entry.Set("SelectAction", go).Set("ReturnAction", go);
        // The menu is the parent object the entry is placed under.
        entry.currentMenu = menu.gameObject;
        return entry;
    }

    /// <summary>
    /// Links the entries of a menu top to bottom.
    /// </summary>
    private static void Column(params UIMenuObject[] entries)
    {
        // For entries a, b and c: a.bottom is b, b.top is a, b.bottom is c and c.top is b. The
        // ends get no link to each other, and with zero or one entry the loop does nothing.
        for (int i = 0; i < entries.Length - 1; i++)
        {
            entries[i].bottomObject = entries[i + 1].gameObject;
            entries[i + 1].Set("topObject", entries[i].gameObject);
        }
    }

    private static void OnClick(UIMenuObject entry, UnityEngine.Events.UnityAction call)
    {
        // Entries made with Entry<Toggle> or Entry<Slider> have no Button, and every call here
        // passes a button entry.
        entry.GetComponent<Button>().onClick.AddListener(call);
    }

    private static void BuildMainMenu(GameObject mainMenu, GameObject modeSelection, GameObject options)
    {
        Transform menu = mainMenu.transform;
        UIMenuObject local = Entry("PlayLocal", menu, "Play Local");
        local.nextMenu = modeSelection;
        // Each click lambda captures its own local entry.
        OnClick(local, () => MenuHandler.ConnectToOfflineRoom(local));
        PlayOnline = Entry("PlayOnline", menu, "Play Online");
        PlayOnline.nextMenu = modeSelection;
        // online is a local copy, so the lambda keeps this entry even if the PlayOnline field
        // changes later.
        UIMenuObject online = PlayOnline;
        OnClick(online, () => MenuHandler.ConnectToOnlineRoom(online));
        UIMenuObject settings = Entry("OptionsEntry", menu, "Options");
        settings.nextMenu = options;
        OnClick(settings, settings.Select);

        // MenuLinks sits on the main menu object so that the three link entries can call its
        // methods.
        MenuLinks links = mainMenu.AddComponent<MenuLinks>();
        UIMenuObject discord = Entry("Discord", menu, "Discord");
        OnClick(discord, links.DiscordLink);
        UIMenuObject twitter = Entry("Twitter", menu, "Twitter");
        OnClick(twitter, links.TwitterLink);
        UIMenuObject facebook = Entry("Facebook", menu, "Facebook");
        OnClick(facebook, links.FacebookLink);
        // With no previous menu, returning quits.
        UIMenuObject quit = Entry("Quit", menu, "Quit");
        OnClick(quit, quit.Return);
        // Play Local is at the top and Quit at the bottom, with no wrap between them.
        Column(local, online, settings, discord, twitter, facebook, quit);

        Node<Text>("News", menu).gameObject.AddComponent<txtUpdater>();
        // Player one's selection starts on Play Local; index 0 exists because BuildInput filled
        // four slots.
        Input.currentlySelected[0] = local.gameObject;
    }

    private static void BuildOptions(GameObject options, GameObject mainMenu)
    {
        Transform menu = options.transform;
        var entries = new List<UIMenuObject>();

        // Full Screen is made first so the resolution script can hold its toggle. It is added to
        // the list after Resolution, though, so it sits below it in the column.
        UIMenuObject fullScreen = Entry<Toggle>("FullScreen", menu, "Full Screen");
        // Empty label: the Text of its Label child is handed to the change script below.
        UIMenuObject resolution = Entry("Resolution", menu, "");
        resolution.enableLeftRightMovement = true;
        ResolutionChangeScript resolutionChange = resolution.gameObject.AddComponent<ResolutionChangeScript>();
        resolutionChange.fullScreenToggle = fullScreen.GetComponent<Toggle>();
        resolutionChange.Set("text", resolution.GetComponentInChildren<Text>());
        // Created at runtime rather than loaded from an asset, and named ResolutionHolder.
        var previousResolution = ScriptableObject.CreateInstance<ResolutionScriptableCreater>();
        previousResolution.name = "ResolutionHolder";
        resolutionChange.Set("previousRes", previousResolution);
        entries.Add(resolution);
        entries.Add(fullScreen);

        UIMenuObject display = Entry("Display", menu, "");
        display.enableLeftRightMovement = true;
        DisplayChangeScript displayChange = display.gameObject.AddComponent<DisplayChangeScript>();
        displayChange.Set("text", display.GetComponentInChildren<Text>());
        // Starts hidden; the display script holds it.
        GameObject warning = Label("RestartWarning", menu, "Restart required").gameObject;
        warning.SetActive(false);
        displayChange.Set("warningText", warning);
        entries.Add(display);

        UIMenuObject quality = Entry("Quality", menu, "");
        quality.enableLeftRightMovement = true;
        quality.gameObject.AddComponent<QualityChangeScript>().Set("text", quality.GetComponentInChildren<Text>());
        entries.Add(quality);

        UIMenuObject volume = Entry<Slider>("Volume", menu, "Volume");
        volume.enableLeftRightMovement = true;
        Slider slider = volume.GetComponent<Slider>();
        // Set before the listener is added, so this starting value does not call
        // VolumeSliderChanged.
        slider.value = 1;
        VolumeChangerScript volumeChanger = volume.gameObject.AddComponent<VolumeChangerScript>();
        slider.onValueChanged.AddListener(volumeChanger.VolumeSliderChanged);
        entries.Add(volume);

        UIMenuObject rumble = Entry<Toggle>("Rumble", menu, "Rumble");
        rumble.gameObject.AddComponent<RumbleSettings>();
        entries.Add(rumble);

        UIMenuObject mouse = Entry<Toggle>("Mouse", menu, "Player One Uses Mouse");
        Input.playerOneMouseToggle = mouse.GetComponent<Toggle>();
        entries.Add(mouse);

        UIMenuObject apply = Entry("Apply", menu, "Apply");
        // Looks up the SettingsEventHandler instance when clicked, not at build time.
        OnClick(apply, () => Manager<SettingsEventHandler>.Instance.Apply());
        entries.Add(apply);
        UIMenuObject back = Entry("Back", menu, "Back");
        OnClick(back, back.Return);
        entries.Add(back);

        // Every options entry, Back included, returns to the main menu.
        foreach (UIMenuObject entry in entries)
        {
            entry.Set("previousMenu", mainMenu);
        }
        Column(entries.ToArray());
    }

    private static void BuildModeSelection(GameObject modeSelection, GameObject mainMenu)
    {
        Transform menu = modeSelection.transform;
        UIMenuObject mode = Entry("Mode", menu, "");
        mode.enableLeftRightMovement = true;
        mode.Set("previousMenu", mainMenu);
        OnClick(mode, mode.Select);
        ModeSelection = mode.gameObject.AddComponent<UIModeSelection>();
        ModeSelection.Set("text", mode.GetComponentInChildren<Text>());
        ModeSelection.Set("description", Label("Description", mode.transform));
        // The mode selection starts on SelectGameMode, which is also the first of the nine active
        // modes added below.
        ModeSelection.Set("selectedGameMode", GameMode.SelectGameMode);
        ModeSelection.SelectGameMode = SelectModeSettings;
        ModeSelection.activeGameModes.AddRange(new[]
        {
            GameMode.SelectGameMode, GameMode.WizardRumble, GameMode.Normal2, GameMode.Roulette, GameMode.Dodgeball,
            GameMode.Bumbercar, GameMode.DevMode, GameMode.Chaos, GameMode.DefendTheEye
        });
        // UIMenuParent holds the objects to switch on when the menu opens; the mode entry is the
        // first.
        modeSelection.AddComponent<UIMenuParent>().objectsToEnable.Add(mode.gameObject);

        UIMenuObject tutorial = Entry("Tutorial", menu, "Tutorial");
        tutorial.Set("previousMenu", mainMenu);
        // The tutorial starts on its first help box; the shop, the pick and the battle show the next.
        OnClick(tutorial, () => Manager<TutorialManager>.Instance.SetTutorialBool());
        OnClick(tutorial, () => Manager<TutorialManager>.Instance.InvokeTutorial());
        // The three listeners run in the order they were added: the tutorial flag is set, the
        // tutorial is started, then the entry's own Select runs.
        OnClick(tutorial, tutorial.Select);

        GameObject roomObject = Node("Room", menu);
        // A UIMenuObject with no Selectable and no Entry call, so its menu, its previous menu and
        // its Back action are set by hand here; Back acts on the room object itself.
        UIMenuObject room = roomObject.AddComponent<UIMenuObject>();
        room.currentMenu = modeSelection;
        room.Set("previousMenu", mainMenu);
        room.Set("ReturnAction", roomObject);
        roomObject.AddComponent<OpenCloseRoomUIObject>().Set("text", Label("Label", roomObject.transform));
        // Mode at the top, then Tutorial, then Room.
        Column(mode, tutorial, room);
        // The switch turns itself off in offline mode; the mode selection turns it on each time it
        // opens.
        modeSelection.GetComponent<UIMenuParent>().objectsToEnable.Add(roomObject);
        // Room is left out, so only Mode and Tutorial get the hat selection as their next menu in
        // BuildSelection.
        ToHatSelection = new[] { mode, tutorial };
    }
}
