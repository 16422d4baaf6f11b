using UnityEngine;

/// <summary>
/// This class serves to connect the players assigned rewired ID with their assigned player number and their local number.
/// This is important because 1-4 is the range that players can play. But if there is only one player in the match they need to
/// of course be in spot 1 so we must differenciate between player number which is what we use for networking and local number which
/// disregards networking and only considers the players on this client's machine.
/// </summary>
public class RewiredPlayerConnecter
{
    /// <summary>
    /// -1 marks a number not yet assigned; the constructor sets all three.
    /// </summary>
    public int RewiredID = -1;
    public int PlayerNumber = -1;
    public int LocalNumber = -1;

    /// <summary>
    /// playerNumber is used for networking, localNumber only counts players on this machine.
    /// </summary>
    public RewiredPlayerConnecter(int rewiredID, int playerNumber, int localNumber)
    {
        RewiredID = rewiredID;
        PlayerNumber = playerNumber;
        LocalNumber = localNumber;
    }
}
