using UnityEngine;

/// <summary>
/// Keeps this player's Discord presence, and hands a Discord join request to the SteamScript,
/// which joins that room.
/// </summary>
public class DiscordController : MonoBehaviour
{
    public DiscordRpc.RichPresence presence = new DiscordRpc.RichPresence();

    [SerializeField]
    private string applicationId;
    [SerializeField]
    private SteamScript steamScript;

    private DiscordRpc.EventHandlers handlers;

    void OnEnable()
    {
        handlers = new DiscordRpc.EventHandlers();
        handlers.joinCallback += steamScript.DiscordJoinRequest;
        DiscordRpc.Initialize(applicationId, ref handlers, true, null);
    }

    void OnDisable()
    {
        DiscordRpc.Shutdown();
    }
}
