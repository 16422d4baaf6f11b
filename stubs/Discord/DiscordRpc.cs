// Stand-in for the Discord RPC wrapper's DiscordRpc: it keeps the presence it is given and prints
// it, and hands a join request that the host raises to the join handler it was initialized with.
using System;

public static class DiscordRpc
{
    private static EventHandlers current;

    public static RichPresence Presence { get; private set; }

    public delegate void JoinCallback(string secret);

    public struct EventHandlers
    {
        public JoinCallback joinCallback;
    }

    public static void Initialize(string applicationId, ref EventHandlers handlers, bool autoRegister, string optionalSteamId)
    {
        current = handlers;
    }

    public static void Shutdown()
    {
        current = new EventHandlers();
    }

    // Not the wrapper's: the host raises a join request from a Discord friend.
    public static void Join(string secret)
    {
        current.joinCallback?.Invoke(secret);
    }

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
