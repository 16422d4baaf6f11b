using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the commands of an input script, one a line ('#' starts a comment), feeding the devices
/// and running frames: wait, down, up, tap, axis, key, input, mouse, steam, discord and show.
/// </summary>
public static class InputScript
{
    public static void Run(TextReader script)
    {
        string line;
        // The quit request is checked before each read, so no line runs once the engine has been
        // asked to quit; otherwise the script ends at its last line.
        while (!Engine.QuitRequested && (line = script.ReadLine()) != null)
        {
            int comment = line.IndexOf('#');
            // Everything from the first '#' on is dropped, so "tap 0 Jump # jump" runs as "tap 0
            // Jump". A line holding only a comment or spaces is skipped.
            string command = (comment >= 0 ? line.Substring(0, comment) : line).Trim();
            if (command.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + command);
            // A missing word (IndexOutOfRangeException), a bad number, or an unknown name or
            // command is reported, and the script goes on with the next line. Any other exception
            // ends Run.
            try
            {
                // A null separator array splits on any whitespace, and empty entries are dropped.
                // Since the command is not empty, words[0] always exists.
                Execute(command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Input script: cannot read '" + command + "': " + e.Message);
            }
        }
    }

    private static void Execute(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Engine.RunFor(Number(words[1]));
                break;
            case "down":
                Player(words[1]).SetButton(words[2], true);
                break;
            case "up":
                Player(words[1]).SetButton(words[2], false);
                break;
            case "tap":
                // Pressed for one frame and released in the next, so that actions taken on release
                // happen too.
                Player(words[1]).SetButton(words[2], true);
                Engine.RunFrame();
                Player(words[1]).SetButton(words[2], false);
                Engine.RunFrame();
                break;
            case "axis":
                Player(words[1]).SetAxis(words[2], Number(words[3]));
                break;
            case "key":
                // Any word but "down" releases the key. The name must be a KeyCode name, such as
                // "Space", or Enum.Parse throws an ArgumentException.
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]), words[2] == "down");
                break;
            case "input":
                Input.SetInput(words[1], Number(words[2]));
                break;
            case "mouse":
                // Screen position, x then y; z is always 0.
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                break;
            case "steam":
                Steam(words);
                break;
            case "discord":
                if (words[1] != "join")
                {
                    throw new ArgumentException("discord takes: join SECRET");
                }
                DiscordRpc.Join(words[2]);
                break;
            case "show":
                Show();
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static void Steam(string[] words)
    {
        switch (words[1])
        {
            case "overlay":
                // 1 opens the overlay and 0 closes it. A value over 255 throws an
                // OverflowException, which is not among the exceptions Run reports.
                SteamHost.Raise(new GameOverlayActivated_t { m_bActive = byte.Parse(words[2]) });
                break;
            case "invite":
                // Both ids are given as decimal numbers.
                SteamHost.Raise(new GameLobbyJoinRequested_t { m_steamIDFriend = new CSteamID(ulong.Parse(words[2])), m_steamIDLobby = new CSteamID(ulong.Parse(words[3])) });
                break;
            case "join":
                SteamHost.Raise(new GameRichPresenceJoinRequested_t { m_steamIDFriend = new CSteamID(ulong.Parse(words[2])), m_rgchConnect = words[3] });
                break;
            default:
                throw new ArgumentException("steam takes: overlay 1|0, invite FRIEND LOBBY, join FRIEND CONNECT");
        }
    }

    /// <summary>
    /// Prints the screen: the text of every active Text and TextMeshProUGUI, and, in place of the
    /// picture and sound that are not made, each wizard, spell and crystal as it would be seen and
    /// what plays.
    /// </summary>
    public static void Show()
    {
        Console.WriteLine("--- screen ---");
        foreach (Wizard wizard in UnityEngine.Object.FindObjectsOfType<Wizard>())
        {
            Vector3 at = wizard.transform.position;
            // Health is the bar's fill as a whole percent: 0.456 prints 46%. Position is x and z
            // only, the ground plane.
            var healthBar = (Image)wizard.Get("healthBar");
            // Spaces are taken out of spell names so each name is one word in the list. An empty
            // slot prints "-", and only the first AbilitySlotCount slots are listed.
            Console.WriteLine("Wizard " + wizard.WizardName + " (player " + wizard.PlayerNumber + ") at " + Tenths(at.x) + ", " + Tenths(at.z)
                + " facing " + Mathf.RoundToInt(wizard.transform.eulerAngles.y)
                + (wizard.Dead ? ", dead" : ", health " + Mathf.RoundToInt(healthBar.fillAmount * 100) + "%") + (wizard.CanFly ? ", flying" : "") + ", dust " + wizard.Dust
                + ", hat " + wizard.currentHat + ", beard " + wizard.currentBeard + ", robe " + wizard.currentRobe
                + ", spells " + string.Join(" ", wizard.activeAbilities.Take(wizard.AbilitySlotCount).Select(a => a != null ? a.Item.ItemName.Replace(" ", "") : "-"))
                + ", deck " + wizard.Deck.Count);
        }
        foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType<Enemy>())
        {
            Vector3 at = enemy.transform.position;
            Console.WriteLine("Enemy " + enemy.name + " at " + Tenths(at.x) + ", " + Tenths(at.z)
                + (enemy.Dead ? ", dead" : ", health " + enemy.Health));
        }
        foreach (AbilityResult result in UnityEngine.Object.FindObjectsOfType<AbilityResult>())
        {
            Vector3 at = result.transform.position;
            // Spells also print their height, since they can be off the ground.
            Console.WriteLine("Spell " + result.name + " at " + Tenths(at.x) + ", " + Tenths(at.y) + ", " + Tenths(at.z)
                + (result is Shield shield ? ", health " + shield.health : result is ShieldObject barrier ? ", health " + barrier.Health : ""));
        }
        ZapSafeZone[] zones = UnityEngine.Object.FindObjectsOfType<ZapSafeZone>();
        if (zones.Length > 0)
        {
            // Every zone is counted, but only damaged ones are named, for example "Safe zones: 3,
            // Zone2 health 40".
            Console.WriteLine("Safe zones: " + zones.Length + string.Concat(zones.Where(z => z.currentHealth < z.startHealth)
                .Select(z => ", " + z.name + " health " + z.currentHealth.ToString("0", CultureInfo.InvariantCulture))));
        }
        foreach (ShopUser user in UnityEngine.Object.FindObjectsOfType<ShopUser>())
        {
            Card card = user.selectedCard;
            Console.WriteLine(user.name + ": marker on " + (card != null && card.Item != null ? card.Item.ItemName + " (cost " + card.Item.Cost + ")" : "nothing")
                + ", cursor " + user.Get("selectX") + "," + user.Get("selectY") + (user.IsReady ? ", ready" : ""));
        }
        foreach (CrystalHelper crystal in UnityEngine.Object.FindObjectsOfType<CrystalHelper>())
        {
            Console.WriteLine(crystal.name + ": " + crystal.State);
        }
        Console.WriteLine("Sound volume: " + Tenths(AudioListener.volume) + (AudioListener.pause ? ", paused" : ""));
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null))
        {
            Console.WriteLine("Sound: " + source.name + " plays " + source.clip.name);
        }
        // Disabled texts and empty texts are left out.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
        {
            Console.WriteLine(text.name + ": " + text.text);
        }
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
        {
            Console.WriteLine(text.name + ": " + text.text);
        }
        foreach (Toggle toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
        {
            Console.WriteLine(toggle.name + " toggle: " + (toggle.isOn ? "on" : "off"));
        }
        foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
        {
            Console.WriteLine(slider.name + " slider: " + Tenths(slider.value));
        }
        Console.WriteLine("--------------");
    }

    private static Rewired.Player Player(string id)
    {
        // An id that is not a whole number throws a FormatException, which Run reports.
        return Rewired.ReInput.players.GetPlayer(int.Parse(id)) ?? throw new ArgumentException("no Rewired player " + id);
    }

    // A number as show prints it, to a tenth.
    private static string Tenths(float value)
    {
        // For example, 12.345 prints "12.3", always with a point whatever the culture.
        return value.ToString("0.0", CultureInfo.InvariantCulture);
    }

    private static float Number(string text)
    {
        // The invariant culture makes "0.5" read the same on every machine.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
