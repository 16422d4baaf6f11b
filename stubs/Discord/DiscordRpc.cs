// Stand-in for the Discord RPC wrapper's DiscordRpc: it keeps the presence it is given and prints it.
using System;

public static class DiscordRpc
{
    public static RichPresence Presence { get; private set; }

    [Serializable]
    public class RichPresence
    {
        public string state;
        public string details;
        public string partyId;
        public string joinSecret;
        public bool instance;
    }

    public static void UpdatePresence(ref RichPresence presence)
    {
        Presence = presence;
        Console.WriteLine("Discord presence: " + presence.state + " | " + presence.details + " | party " + presence.partyId + " | join " + presence.joinSecret);
    }
}
