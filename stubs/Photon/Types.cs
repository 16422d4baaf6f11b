// Stand-in for PUN classic's small types: PhotonMessageInfo, PhotonStream, PhotonPlayer, Room,
// RoomInfo, PhotonTargets, PunRPC, IPunObservable, AuthenticationValues,
// CustomAuthenticationType, PhotonAnimatorView and GameObjectExtensions.GetActive.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, PhotonView view)
    {
        sender = player;
        photonView = view;
    }
}

// Nothing is observed over the network here: no other client reads a stream.
public class PhotonStream
{
    private readonly bool write;
    private readonly Queue<object> data = new Queue<object>();

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        foreach (object o in incomingData ?? new object[0])
        {
            data.Enqueue(o);
        }
    }

    public bool isWriting
    {
        get { return write; }
    }

    public bool isReading
    {
        get { return !write; }
    }

    public void SendNext(object obj)
    {
        data.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        // Items come back in queued order, even on a writing stream, which PUN refuses with a
        // logged error; an empty queue throws InvalidOperationException.
        return data.Dequeue();
    }
}

public class PhotonPlayer
{
    public int ID = -1;
    public string NickName = "";

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + NickName + "'";
    }
}

public class RoomInfo
{
    protected readonly Hashtable customProperties = new Hashtable();

    public string Name { get; protected set; }

    public Hashtable CustomProperties
    {
        get { return customProperties; }
    }
}

public class Room : RoomInfo
{
    public Room(string roomName)
    {
        Name = roomName;
    }

    public bool IsOpen { get; set; } = true;

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        // expectedValues and webForward are ignored, so there is no check-and-swap on expected
        // values as PUN does with them.
        foreach (KeyValuePair<object, object> pair in propertiesToSet)
        {
            customProperties[pair.Key] = pair.Value;
        }
        Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", new object[] { propertiesToSet });
    }
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    None = byte.MaxValue
}

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType { get; set; } = CustomAuthenticationType.None;

    public string AuthGetParameters { get; set; } = "";

    public void AddAuthParameter(string key, string value)
    {
        string prefix = string.IsNullOrEmpty(AuthGetParameters) ? "" : "&";
        AuthGetParameters = AuthGetParameters + prefix + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
    }
}

public class PhotonAnimatorView : Photon.MonoBehaviour
{
}

public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }
}
