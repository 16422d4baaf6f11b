// Stand-in for the SteamManager script that comes with Steamworks.NET: the Steam client here is
// always running and initialized.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return true; }
    }
}
