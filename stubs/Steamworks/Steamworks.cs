// Stand-in for Steamworks.NET: a Steam client that is running with one user. Its session tickets
// are made from the user's id and the ticket's number; the callbacks registered with
// Callback<T>.Create are delivered when the host raises that Steam event.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    // Not Steamworks.NET's: the host's handle on the stand-in client.
    public static class SteamHost
    {
        public static string PersonaName = "Player";
        public static ulong SteamId = 76561197960265729;

        internal static readonly Dictionary<Type, List<Delegate>> Callbacks = new Dictionary<Type, List<Delegate>>();

        public static void Raise<T>(T param) where T : struct
        {
            if (Callbacks.TryGetValue(typeof(T), out List<Delegate> registered))
            {
                foreach (Callback<T>.DispatchDelegate func in registered.ToArray())
                {
                    func(param);
                }
            }
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public struct HAuthTicket
    {
        public uint m_HAuthTicket;

        public HAuthTicket(uint value)
        {
            m_HAuthTicket = value;
        }
    }

    public static class SteamUser
    {
        private static uint lastTicket;

        public static CSteamID GetSteamID()
        {
            return new CSteamID(SteamHost.SteamId);
        }

        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            var ticket = new HAuthTicket(++lastTicket);
            // The ticket is the Steam id's 8 bytes then the handle's 4, in the machine's byte
            // order and cut to cbMaxTicket.
            byte[] bytes = new byte[12];
            BitConverter.GetBytes(SteamHost.SteamId).CopyTo(bytes, 0);
            BitConverter.GetBytes(ticket.m_HAuthTicket).CopyTo(bytes, 8);
            pcbTicket = (uint)Math.Min(bytes.Length, cbMaxTicket);
            Array.Copy(bytes, pTicket, pcbTicket);
            return ticket;
        }

        /// <summary>
        /// Does nothing, where Steam cancels the ticket.
        /// </summary>
        public static void CancelAuthTicket(HAuthTicket hAuthTicket)
        {
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return SteamHost.PersonaName;
        }
    }

    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            if (!SteamHost.Callbacks.ContainsKey(typeof(T)))
            {
                SteamHost.Callbacks[typeof(T)] = new List<Delegate>();
            }
            SteamHost.Callbacks[typeof(T)].Add(func);
            // The returned object cannot unregister the handler, as Steamworks.NET's can; clearing
            // SteamHost.Callbacks, as Engine.Reset does, drops it.
            return new Callback<T>();
        }
    }

    // Answers a Steam API call once it is Set; nothing here sets one.
    public sealed class CallResult<T> where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            // func is dropped, so it is never called.
            return new CallResult<T>();
        }
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public struct NumberOfCurrentPlayers_t
    {
        public byte m_bSuccess;
        public int m_cPlayers;
    }

    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
        public CSteamID m_steamIDFriend;
    }

    public struct GameRichPresenceJoinRequested_t
    {
        public CSteamID m_steamIDFriend;
        public string m_rgchConnect;
    }

    public struct LobbyCreated_t
    {
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
    }
}
