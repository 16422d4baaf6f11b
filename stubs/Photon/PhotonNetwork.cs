// Stand-in for PUN classic's PhotonNetwork: one client in this process, with no server behind it.
// Connecting, joining or creating a room answer at once with the usual callbacks; this client is
// the master client; RPCs run the [PunRPC] methods on this client for All, AllBuffered and
// MasterClient, and reach nobody for Others. offlineMode behaves as PUN's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Stands in for PUN's static network class within one process: offline, online and current-room
/// flags stand for the connection state, and each RPC is found by reflection among the view's
/// [PunRPC] methods and invoked in place.
/// </summary>
public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;

    private static bool offline;
    private static bool online;
    private static Room currentRoom;
    private static int lastViewId;
    private static readonly List<GameObject> instantiated = new List<GameObject>();

    public static readonly PhotonPlayer player = new PhotonPlayer();

    public static AuthenticationValues AuthValues { get; set; }

    internal static void Reset()
    {
        offline = online = false;
        currentRoom = null;
        lastViewId = 0;
        instantiated.Clear();
        player.ID = -1;
        AuthValues = null;
    }

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline)
            {
                return;
            }
            if (value && online)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            offline = value;
            currentRoom = null;
            player.ID = value ? 1 : -1;
            Callback(value ? "OnConnectedToMaster" : "OnDisconnectedFromPhoton");
        }
    }

    public static bool connected
    {
        get { return offline || online; }
    }

    public static bool connectedAndReady
    {
        get { return connected; }
    }

    public static bool inRoom
    {
        get { return currentRoom != null; }
    }

    public static bool isMasterClient
    {
        get { return offline || inRoom; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return inRoom ? new[] { player } : new PhotonPlayer[0]; }
    }

    /// <summary>
    /// gameVersion is ignored here, whereas PUN uses it to keep clients of different game versions
    /// apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline)
        {
            Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
            offline = false;
        }
        online = true;
        player.ID = 1;
        Console.WriteLine("Photon: connected" + (AuthValues == null ? "" : ", authenticated by " + AuthValues.AuthType + " with " + AuthValues.AuthGetParameters));
        Callback("OnConnectedToPhoton");
        Callback("OnConnectedToMaster");
        return true;
    }

    // No other client has opened a room, so online a random join finds none and a named room does
    // not exist; offline, both make the offline room.
    public static bool JoinRandomRoom()
    {
        if (offline)
        {
            EnterRoom("offline room", false);
            return true;
        }
        if (!CanJoin("JoinRandomRoom"))
        {
            return false;
        }
        Callback("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (offline)
        {
            EnterRoom(roomName, false);
            return true;
        }
        if (!CanJoin("JoinRoom"))
        {
            return false;
        }
        Callback("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)32758, "Game does not exist" } });
        return true;
    }

    public static bool CreateRoom(string roomName)
    {
        if (!offline && !CanJoin("CreateRoom"))
        {
            return false;
        }
        EnterRoom(roomName ?? Guid.NewGuid().ToString(), true);
        return true;
    }

    private static bool CanJoin(string operation)
    {
        if (online && !inRoom)
        {
            return true;
        }
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnConnectedToMaster.");
        return false;
    }

    private static void EnterRoom(string roomName, bool created)
    {
        currentRoom = new Room(roomName);
        if (created)
        {
            Callback("OnCreatedRoom");
        }
        Callback("OnJoinedRoom");
    }

    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + (connected ? "ConnectedToMaster" : "Disconnected"));
            return false;
        }
        LeaveCurrentRoom();
        return true;
    }

    // Leaving a room online destroys what this client instantiated in it, as PUN does; the
    // offline room keeps it.
    private static void LeaveCurrentRoom()
    {
        currentRoom = null;
        if (online)
        {
            foreach (GameObject go in instantiated)
            {
                UnityEngine.Object.Destroy(go);
            }
        }
        instantiated.Clear();
        Callback("OnLeftRoom");
    }

    public static void Disconnect()
    {
        if (offline)
        {
            offlineMode = false;
            return;
        }
        if (!online)
        {
            return;
        }
        if (currentRoom != null)
        {
            LeaveCurrentRoom();
        }
        online = false;
        player.ID = -1;
        Callback("OnDisconnectedFromPhoton");
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + (connected ? "ConnectedToMaster" : "PeerCreated"));
            return null;
        }
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork error: Could not Instantiate the prefab [" + prefabName + "]. Please verify you have this gameobject in a Resources folder.");
            return null;
        }
        // As PUN does: the prefab's views get their ids while it is copied, so that they have them in Awake.
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        foreach (PhotonView view in views)
        {
            view.viewID = player.ID * MAX_VIEW_IDS + ++lastViewId;
            view.ownerId = player.ID;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView view in views)
        {
            view.viewID = 0;
            view.ownerId = 0;
        }
        instantiated.Add(go);
        return go;
    }

    /// <summary>
    /// Unlike PUN, which removes a networked object for every client and refuses one that this
    /// client neither owns nor controls as master client, this only destroys it locally, with no
    /// ownership check.
    /// </summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        UnityEngine.Object.Destroy(targetGo);
    }

    // Calls a callback on every script that has it, as PUN's SendMonoMessage does.
    private static void Callback(string name, params object[] args)
    {
        Engine.Broadcast(name, args);
    }

    internal static void Rpc(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (!connected)
        {
            Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
            return;
        }
        if (currentRoom == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
        {
            return;
        }
        // AllBuffered runs just as All does here; PUN also keeps a buffered RPC on the server so
        // that players who join later receive it.
        parameters = parameters ?? new object[0];
        var info = new PhotonMessageInfo(player, view);
        int receivers = 0;
        foreach (UnityEngine.MonoBehaviour script in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo method in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), false))
                {
                    continue;
                }
                object[] args = Arguments(method.GetParameters(), parameters, info);
                if (args == null)
                {
                    continue;
                }
                receivers++;
                object result;
                try
                {
                    result = method.Invoke(script, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                if (result is System.Collections.IEnumerator routine)
                {
                    script.StartCoroutine(routine);
                }
            }
        }
        if (receivers == 0)
        {
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + parameters.Length + " argument(s): " + string.Join(",", parameters.Select(p => p?.GetType().Name ?? "null")));
        }
    }

    // The arguments for a method that takes exactly the ones sent, or those and a trailing
    // PhotonMessageInfo; null where the method does not fit.
    private static object[] Arguments(ParameterInfo[] wanted, object[] sent, PhotonMessageInfo info)
    {
        bool withInfo = wanted.Length == sent.Length + 1 && wanted[wanted.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (wanted.Length != sent.Length && !withInfo)
        {
            return null;
        }
        for (int i = 0; i < sent.Length; i++)
        {
            Type t = wanted[i].ParameterType;
            if (sent[i] == null ? t.IsValueType : !t.IsInstanceOfType(sent[i]))
            {
                return null;
            }
        }
        return withInfo ? sent.Concat(new object[] { info }).ToArray() : sent;
    }
}
