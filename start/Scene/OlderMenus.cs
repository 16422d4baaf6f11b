using InputEnums;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class GameScene
{
    public static HudScript Hud;
    public static UserInputHandler PadInput;

    /// <summary>
    /// The older front end: HudScript's four menus, driven from the keyboard by
    /// KeyboardInputhandler through the input pump's selection. Its entries act on their buttons;
    /// Back is an entry of its own, as the menus' Back methods are.
    /// </summary>
    public static void BuildOlderMenus()
    {
        Camera camera = Node<Camera>("Main Camera");
        camera.tag = "MainCamera";
        Node<AudioSource>("Music", camera.transform);
        Node<EventSystem>("EventSystem");
        BuildInput();
        // Not a menu handler: its menu switches look for a match's in-game menu, and here there is
        // no match.
        Input.MenuInputHandler = false;
        MenuHandlerPlaceholder menuHandler = Node<MenuHandlerPlaceholder>("MenuHandler");
        KeyboardInputhandler keyboard = Node<KeyboardInputhandler>("KeyboardInputhandler");
        foreach (var (key, action) in new[] { (KeyCode.UpArrow, InputAction.Up), (KeyCode.DownArrow, InputAction.Down), (KeyCode.LeftArrow, InputAction.Left),
            (KeyCode.RightArrow, InputAction.Right), (KeyCode.Return, InputAction.Select), (KeyCode.Backspace, InputAction.Return) })
        {
            keyboard.keyCodeActionDictionarie.Add(key, action);
            keyboard.menuKeycodeActionDictionarie.Add(key, action);
        }

        Transform canvas = Node<Canvas>("Hud").transform;
        Hud = canvas.gameObject.AddComponent<HudScript>();
        Hud.ingameMenuObject = Node("IngameMenu", canvas);
        Hud.playerSelectMenuObject = Node("PlayerSelection", canvas);
        Hud.modeSelectMenuObject = Node("GameModeSelection", canvas);
        Hud.ingameOptionsObject = Node("IngameOptions", canvas);
        Hud.ingameMenu = Hud.ingameMenuObject.AddComponent<IngameMenu>().Set("hud", Hud);
        Hud.playerSelectMenu = Hud.playerSelectMenuObject.AddComponent<PlayerSelection>();
        Hud.modeSelectMenu = Hud.modeSelectMenuObject.AddComponent<GameModeSelection>();
        Hud.ingameOptions = Hud.ingameOptionsObject.AddComponent<IngameOptions>();
        Hud.playerSelectMenu.Set("ingameMenu", Hud.ingameMenu).Set("modeSelection", Hud.modeSelectMenu);
        Hud.modeSelectMenu.Set("playerSelect", Hud.playerSelectMenu);
        Hud.ingameOptions.Set("ingameMenu", Hud.ingameMenu);

        IngameMenu menu = Hud.ingameMenu;
        UIMenuObject begin = OlderEntry("Begin", menu.gameObject, Hud.playerSelectMenuObject, menu.BeginGame);
        UIMenuObject options = OlderEntry("Options", menu.gameObject, Hud.ingameOptionsObject, menu.Options);
        UIMenuObject quit = OlderEntry("Quit", menu.gameObject, null, menu.QuitGame);
        Column(begin, options, quit);
        menu.menuButtons.AddRange(new[] { begin.gameObject, options.gameObject, quit.gameObject });

        PlayerSelection players = Hud.playerSelectMenu;
        UIMenuObject two = OlderEntry("TwoPlayers", players.gameObject, Hud.modeSelectMenuObject, players.TwoPlayers);
        UIMenuObject three = OlderEntry("ThreePlayers", players.gameObject, Hud.modeSelectMenuObject, players.ThreePlayers);
        UIMenuObject four = OlderEntry("FourPlayers", players.gameObject, Hud.modeSelectMenuObject, players.FourPlayers);
        UIMenuObject playersBack = OlderEntry("Back", players.gameObject, Hud.ingameMenuObject, players.Back);
        Column(two, three, four, playersBack);
        players.selectionButtons.AddRange(new[] { two.gameObject, three.gameObject, four.gameObject });

        GameModeSelection modes = Hud.modeSelectMenu;
        // The TestLevel plays in Photon's offline room, entered before it loads.
        UIMenuObject mode1 = OlderEntry("GameMode1", modes.gameObject, null, () => menuHandler.ConnectToOfflineRoom(null));
        OnClick(mode1, modes.GameMode1);
        UIMenuObject mode2 = OlderEntry("GameMode2", modes.gameObject, null, modes.GameMode2);
        UIMenuObject modesBack = OlderEntry("Back", modes.gameObject, Hud.playerSelectMenuObject, modes.Back);
        Column(mode1, mode2, modesBack);
        modes.modeSelectionButtons.AddRange(new[] { mode1.gameObject, mode2.gameObject });

        // Each row of the options holds its toggle or slider; its entries pick the row and change it.
        IngameOptions settings = Hud.ingameOptions;
        Transform optionsMenu = settings.transform;
        GameObject soundRow = Node("SoundRow", optionsMenu);
        Node<Toggle>("SoundToggle", soundRow.transform).isOn = true;
        UIMenuObject sound = OlderEntry("Sound", soundRow, null, () => { settings.HighlightedOptions = 1; settings.ToggleSound(); });
        settings.optionButtons.Add(soundRow);
        UIMenuObject[] column = { sound, null, null, null, null, null, null, null };
        string[] rows = { "Master", "Music", "FX" };
        for (int i = 0; i < rows.Length; i++)
        {
            int row = i + 2;
            GameObject rowObject = Node(rows[i] + "Row", optionsMenu);
            Slider slider = Node<Slider>(rows[i] + "Slider", rowObject.transform);
            slider.maxValue = 100;
            slider.value = 100;
            settings.optionButtons.Add(rowObject);
            column[2 * i + 1] = OlderEntry(rows[i] + "Down", rowObject, null, () => { settings.HighlightedOptions = row; Change(settings, row, true); });
            column[2 * i + 2] = OlderEntry(rows[i] + "Up", rowObject, null, () => { settings.HighlightedOptions = row; Change(settings, row, false); });
        }
        ((System.Collections.Generic.List<AudioSource>)settings.Get("fxList")).Add(Node<AudioSource>("Effects", optionsMenu));
        column[7] = OlderEntry("Back", settings.gameObject, Hud.ingameMenuObject, settings.Back);
        Column(column);

        Input.currentlySelected[0] = begin.gameObject;
    }

    private static void Change(IngameOptions settings, int row, bool down)
    {
        if (row == 2)
        {
            settings.MasterVolume(down);
        }
        else if (row == 3)
        {
            settings.MusicVolume(down);
        }
        else
        {
            settings.FXVolume(down);
        }
    }

    /// <summary>
    /// An entry of the older menus: its button calls the menu's method and, where it leads to
    /// another menu, opens that one.
    /// </summary>
    private static UIMenuObject OlderEntry(string name, GameObject menu, GameObject nextMenu, UnityEngine.Events.UnityAction call)
    {
        UIMenuObject entry = Entry(name, menu.transform, name);
        entry.Set("ReturnAction", null);
        entry.currentMenu = menu.transform.parent == Hud.transform ? menu : menu.transform.parent.gameObject;
        OnClick(entry, call);
        if (nextMenu != null)
        {
            entry.nextMenu = nextMenu;
            OnClick(entry, entry.Select);
        }
        return entry;
    }

    /// <summary>
    /// "TestLevel", the arena that GameMode1 loads: four wizards and their shop, played with the
    /// pads through UserInputHandler's controllers. The input pump comes along from the menus.
    /// </summary>
    public static void BuildTestLevel()
    {
        BuildAssets();
        Node<AudioSource>("Music", MainCamera().transform);
        Node<Light>("ShopLights");
        Node<Light>("IngameLights");
        Node<LightingController>("Lighting");
        Announcer = Node<Announcer>("Announcer");
        Announcer.Set("text", Label("AnnouncementText", Announcer.transform));
        MenuHandler = Node<MenuHandlerPlaceholder>("MenuHandler");
        MenuHandler.pressObject = Node<TextMeshProUGUI>("PressToJoin").gameObject;
        MenuHandler.MenuCursor = Node("MenuCursor");

        // The match as in the game's scene, where no menu leads to the hat selection; each player
        // spawns its wizard in the room.
        ToHatSelection = new UIMenuObject[0];
        BuildMatch();
        for (int i = 0; i < 4; i++)
        {
            PlayerPun player = Node<PlayerPun>("Player" + (i + 1));
            // This client, player one of the offline room, owns the players.
            PhotonView view = player.gameObject.AddComponent<PhotonView>();
            view.viewID = 21 + i;
            view.ownerId = 1;
            player.playerNumber = i + 1;
            player.joystickNumber = i + 1;
            player.joined = true;
            player.playerPrefab = WizardPrefab;
        }
        BuildShop();
        BuildArena();

        PadInput = Node<UserInputHandler>("UserInputHandler");
        Transform pads = PadInput.transform;
        PadInput.Set("leftStick", Node<MovementController>("Movement", pads));
        PadInput.Set("rightStick", Node<AimingController>("Aiming", pads));
        PadInput.Set("start", Node<MatchRestartController>("Restart", pads).Set("match", Match));
        PadInput.Set("a", Node<UIAcceptController>("Accept", pads));
        PadInput.Set("b", Node<UICancelController>("Cancel", pads));
        PadInput.Set("x", Node<UIEquipController>("Equip", pads));
        PadInput.Set("y", Node<UIReadyController>("Ready", pads));
        PadInput.Set("dPadAxis", Node<UIMoveController>("ShopMove", pads));
    }
}
