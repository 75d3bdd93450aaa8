// Engine stand-in: the legacy networking API (Network, NetworkView, RPCs, BitStream).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RPCMode { Server, Others, All }
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    public enum NetworkConnectionError { NoError, ConnectionFailed, CreateSocketOrThreadFailure, InvalidPassword, TooManyConnectedPlayers }

    public struct NetworkPlayer
    {
        internal int id;
        internal string guidText;
        internal int portNumber;
        public string ipAddress => "127.0.0.1";
        public int port => portNumber;
        public string externalIP => "127.0.0.1";
        public int externalPort => portNumber;
        public string guid => guidText ?? "";
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) => a.id == b.id;
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) => a.id != b.id;
        public override bool Equals(object o) => o is NetworkPlayer p && p == this;
        public override int GetHashCode() => id;
        public override string ToString() => id.ToString();
    }

    public struct NetworkViewID
    {
        internal int id;
        public override string ToString() => "ViewID " + id;
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender;
    }

    public class BitStream
    {
        internal readonly List<object> values = new List<object>();
        int read;
        public bool isWriting { get; internal set; }
        public bool isReading => !isWriting;
        public void Serialize(ref int v) { if (isWriting) values.Add(v); else v = Convert.ToInt32(values[read++]); }
        public void Serialize(ref float v) { if (isWriting) values.Add(v); else v = Convert.ToSingle(values[read++]); }
    }

    public class NetworkView : Behaviour
    {
        public Component observed;
        public NetworkViewID viewID;

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode == RPCMode.All) Network.Deliver(this, name, args);
            Network.Send(this, name, mode, null, args);
        }
        public void RPC(string name, NetworkPlayer target, params object[] args) => Network.Send(this, name, RPCMode.Others, target, args);
    }

    public static class Network
    {
        public static NetworkPeerType peerType { get; internal set; } = NetworkPeerType.Disconnected;
        public static bool isServer => peerType == NetworkPeerType.Server;
        public static bool isClient => peerType == NetworkPeerType.Client;
        public static NetworkPlayer player { get; internal set; }
        public static NetworkPlayer[] connections => new NetworkPlayer[0];

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) => NetworkConnectionError.CreateSocketOrThreadFailure;
        public static NetworkConnectionError Connect(string ip, int port) => NetworkConnectionError.ConnectionFailed;
        public static NetworkConnectionError Connect(string guid) => NetworkConnectionError.ConnectionFailed;
        public static void Disconnect(int timeout = 200) { }
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
        public static void RemoveRPCs(NetworkPlayer player) { }
        public static void DestroyPlayerObjects(NetworkPlayer player) { }

        internal static void Shutdown() { }
        internal static void OnLevelLoad() { }
        internal static void Send(NetworkView view, string name, RPCMode mode, NetworkPlayer? target, object[] args) { }
        internal static void Deliver(NetworkView view, string name, object[] args)
        {
            foreach (MonoBehaviour mb in view.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (Engine.FindMethod(mb.GetType(), name) != null) { Engine.Send(mb, name, args); return; }
            Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + view.gameObject.name + "'");
        }
    }
}
