// Engine stand-in: the legacy networking API (Network, NetworkView, RPCs, BitStream) over TCP on this
// machine. A server listens on its port on 127.0.0.1 and clients connect; RPCs go by view id and method
// name (a client's Others/All go through the server); views observing a component are written on the
// server and read on the clients. Messages carry the sender's level and wait until the receiver has it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has the buffered modes OthersBuffered and AllBuffered, which this enum lacks, so
    /// nothing is kept for peers that join later.
    /// </summary>
    public enum RPCMode { Server, Others, All }
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    public enum NetworkConnectionError { NoError, ConnectionFailed, CreateSocketOrThreadFailure, InvalidPassword, TooManyConnectedPlayers }

    public struct NetworkPlayer
    {
        internal int id;
        internal int portNumber;
        public string ipAddress => "127.0.0.1";
        public int port => portNumber;
        public string externalIP => "127.0.0.1";
        public int externalPort => portNumber;
        /// <summary>
        /// Only this peer's own guid is known here; for any other player this gives an empty
        /// string, unlike Unity, which reports that player's guid.
        /// </summary>
        public string guid => id == Network.player.id ? Network.guid : "";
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
        /// <summary>
        /// Only int and float can be serialized in this stub, unlike Unity's BitStream, which also
        /// has overloads for types such as bool, Vector3, Quaternion and NetworkViewID.
        /// </summary>
        public void Serialize(ref int v) { if (isWriting) values.Add(v); else v = Convert.ToInt32(values[read++]); }
        public void Serialize(ref float v) { if (isWriting) values.Add(v); else v = Convert.ToSingle(values[read++]); }
    }

    public class NetworkView : Behaviour
    {
        public Component observed;
        public NetworkViewID viewID;

        // Views are numbered in creation order from 0 at each level load, so peers that build the
        // same scene agree.
        internal override void EngineAwake() => viewID = new NetworkViewID { id = Network.nextViewId++ };

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode == RPCMode.All || mode == RPCMode.Server && Network.isServer) Network.Deliver(this, name, args);
            Network.Send(this, name, mode, -1, args);
        }
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target == Network.player) Network.Deliver(this, name, args);
            else Network.Send(this, name, RPCMode.Others, target.id, args);
        }
    }

    public static class Network
    {
        class Peer
        {
            public TcpClient tcp;
            public NetworkPlayer player;
            public bool closing;
            public void Write(byte[] message)
            {
                try
                {
                    NetworkStream s = tcp.GetStream();
                    s.Write(BitConverter.GetBytes(message.Length));
                    s.Write(message);
                }
                catch (Exception) { }
            }
        }

        class Held { public DateTime time; public string level; public Action deliver; }

        const byte Welcome = 1, Rpc = 2, Sync = 3;
        static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
        static readonly List<Peer> peers = new List<Peer>();
        static readonly List<Held> held = new List<Held>();
        static TcpListener listener;
        static int nextPlayerId;
        internal static int nextViewId;
        internal static readonly string guid = Guid.NewGuid().ToString("N");
        static string GuidFile(string g) => Path.Combine(Path.GetTempPath(), "unity-standin-servers", g);

        public static NetworkPeerType peerType { get; private set; } = NetworkPeerType.Disconnected;
        public static bool isServer => peerType == NetworkPeerType.Server;
        public static bool isClient => peerType == NetworkPeerType.Client;
        public static NetworkPlayer player { get; private set; }
        public static NetworkPlayer[] connections => peers.Select(p => p.player).ToArray();

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            try
            {
                // The connections limit and useNat are ignored. Any number of clients is accepted,
                // so TooManyConnectedPlayers is never returned, unlike Unity, which enforces the
                // limit.
                listener = new TcpListener(IPAddress.Loopback, listenPort);
                listener.Start();
            }
            catch (Exception e)
            {
                listener = null;
                Debug.LogError("Failed to initialize network interface. Is the listen port already in use? (" + e.Message + ")");
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            peerType = NetworkPeerType.Server;
            nextPlayerId = 1;
            player = new NetworkPlayer { id = 0, portNumber = listenPort };
            Directory.CreateDirectory(Path.GetDirectoryName(GuidFile(guid)));
            File.WriteAllText(GuidFile(guid), listenPort.ToString());
            TcpListener current = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient tcp = current.AcceptTcpClient();
                        inbox.Enqueue(() => Accept(tcp));
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            inbox.Enqueue(() => Engine.Broadcast("OnServerInitialized"));
            return NetworkConnectionError.NoError;
        }

        static void Accept(TcpClient tcp)
        {
            if (!isServer) { tcp.Close(); return; }
            var peer = new Peer { tcp = tcp, player = new NetworkPlayer { id = nextPlayerId++, portNumber = ((IPEndPoint)tcp.Client.RemoteEndPoint).Port } };
            peers.Add(peer);
            Listen(peer);
            peer.Write(Pack(w => { w.Write(Welcome); w.Write(peer.player.id); w.Write(player.port); }));
            Engine.Broadcast("OnPlayerConnected", peer.player);
        }

        /// <summary>Connects to a server on this machine; other addresses are not reached.</summary>
        public static NetworkConnectionError Connect(string ip, int port)
        {
            bool local = ip == "localhost" || IPAddress.TryParse(ip, out IPAddress address) && IPAddress.IsLoopback(address);
            if (!local || peerType != NetworkPeerType.Disconnected)
            {
                inbox.Enqueue(() => Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
                return NetworkConnectionError.ConnectionFailed;
            }
            peerType = NetworkPeerType.Connecting;
            new Thread(() =>
            {
                var tcp = new TcpClient();
                try { tcp.Connect(IPAddress.Loopback, port); }
                catch (Exception)
                {
                    inbox.Enqueue(() =>
                    {
                        peerType = NetworkPeerType.Disconnected;
                        Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                    });
                    return;
                }
                inbox.Enqueue(() =>
                {
                    var peer = new Peer { tcp = tcp, player = new NetworkPlayer { id = 0, portNumber = port } };
                    peers.Add(peer);
                    Listen(peer);
                });
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        /// <summary>With no facilitator, a GUID reaches the server on this machine that has it.</summary>
        public static NetworkConnectionError Connect(string serverGuid)
        {
            if (File.Exists(GuidFile(serverGuid)) && int.TryParse(File.ReadAllText(GuidFile(serverGuid)), out int port))
                return Connect("127.0.0.1", port);
            inbox.Enqueue(() => Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
            return NetworkConnectionError.ConnectionFailed;
        }

        public static void Disconnect(int timeout = 200)
        {
            // The timeout is ignored and no disconnection message is sent; other peers learn of it
            // only when their socket closes and Lost runs on their side.
            if (peerType == NetworkPeerType.Disconnected) return;
            Close();
            Engine.Broadcast("OnDisconnectedFromServer");
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            // sendDisconnectionNotification is ignored; the other side only sees its socket close.
            Peer peer = peers.FirstOrDefault(p => p.player == target);
            peer?.tcp.Close();
        }

        // Nothing is buffered and no object is instantiated over the network, so there is nothing to remove.
        public static void RemoveRPCs(NetworkPlayer target) { }
        public static void DestroyPlayerObjects(NetworkPlayer target) { }

        static void Close()
        {
            foreach (Peer p in peers) { p.closing = true; p.tcp.Close(); }
            peers.Clear();
            listener?.Stop();
            listener = null;
            if (isServer) File.Delete(GuidFile(guid));
            peerType = NetworkPeerType.Disconnected;
            player = new NetworkPlayer();
        }

        internal static void Shutdown()
        {
            Close();
            held.Clear();
            while (inbox.TryDequeue(out _)) { }
        }

        internal static void OnLevelLoad() => nextViewId = 0;

        // ---- Messages ----

        static byte[] Pack(Action<BinaryWriter> write)
        {
            var memory = new MemoryStream();
            using (var w = new BinaryWriter(memory)) write(w);
            return memory.ToArray();
        }

        static void Listen(Peer peer)
        {
            new Thread(() =>
            {
                try
                {
                    NetworkStream s = peer.tcp.GetStream();
                    var length = new byte[4];
                    while (true)
                    {
                        s.ReadExactly(length);
                        var message = new byte[BitConverter.ToInt32(length)];
                        s.ReadExactly(message);
                        inbox.Enqueue(() => Receive(peer, message));
                    }
                }
                catch (Exception) { }
                inbox.Enqueue(() => Lost(peer));
            }) { IsBackground = true }.Start();
        }

        static void Lost(Peer peer)
        {
            if (peer.closing || !peers.Remove(peer)) return;
            if (isServer) Engine.Broadcast("OnPlayerDisconnected", peer.player);
            else
            {
                Close();
                Engine.Broadcast("OnDisconnectedFromServer");
            }
        }

        static void Receive(Peer from, byte[] message)
        {
            var r = new BinaryReader(new MemoryStream(message));
            byte kind = r.ReadByte();
            if (kind == Welcome)
            {
                player = new NetworkPlayer { id = r.ReadInt32(), portNumber = ((IPEndPoint)from.tcp.Client.LocalEndPoint).Port };
                from.player.portNumber = r.ReadInt32();
                peerType = NetworkPeerType.Client;
                Engine.Broadcast("OnConnectedToServer");
                return;
            }
            string level = r.ReadString();
            int view = r.ReadInt32();
            if (kind == Sync)
            {
                object[] values = ReadValues(r);
                WhenAt(level, () => Observe(view, values));
                return;
            }
            string method = r.ReadString();
            var mode = (RPCMode)r.ReadByte();
            int target = r.ReadInt32();
            object[] args = ReadValues(r);
            if (isServer)
            {
                if (target > 0) { peers.FirstOrDefault(p => p.player.id == target)?.Write(message); return; }
                if (mode != RPCMode.Server && target < 0)
                    foreach (Peer p in peers.Where(p => p != from)) p.Write(message);
            }
            WhenAt(level, () => DeliverTo(view, method, args));
        }

        // Runs at once when this peer has the sender's level, or later when it loads it.
        static void WhenAt(string level, Action deliver)
        {
            if (level == Engine.loadedLevelName && !Engine.loading) deliver();
            else held.Add(new Held { time = DateTime.UtcNow, level = level, deliver = deliver });
        }

        static NetworkView FindView(int id) =>
            Object.FindObjectsOfType(typeof(NetworkView)).Cast<NetworkView>().FirstOrDefault(v => v.viewID.id == id && v.awakeDone);

        static void DeliverTo(int view, string method, object[] args)
        {
            NetworkView v = FindView(view);
            if (v) Deliver(v, method, args);
            else Debug.LogError("Could not find target object with view ID " + view + " for RPC " + method);
        }

        internal static void Deliver(NetworkView view, string name, object[] args)
        {
            foreach (MonoBehaviour mb in view.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (Engine.FindMethod(mb.GetType(), name) != null) { Engine.Send(mb, name, args); return; }
            Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + view.gameObject.name + "'");
        }

        internal static void Send(NetworkView view, string name, RPCMode mode, int target, object[] args)
        {
            if (peerType != NetworkPeerType.Server && peerType != NetworkPeerType.Client) return;
            if (isServer && mode == RPCMode.Server) return;
            byte[] message = Pack(w =>
            {
                w.Write(Rpc); w.Write(Engine.loadedLevelName); w.Write(view.viewID.id);
                w.Write(name); w.Write((byte)mode); w.Write(target);
                WriteValues(w, args);
            });
            foreach (Peer p in peers)
                if (!isServer || target < 0 || p.player.id == target) p.Write(message);
        }

        static void Observe(int view, object[] values)
        {
            NetworkView v = FindView(view);
            if (!v || !v.observed) return;
            var stream = new BitStream { isWriting = false };
            stream.values.AddRange(values);
            // On a client the info passed here has no sender, unlike Unity, which fills in the
            // sender and a timestamp.
            Engine.Send(v.observed, "OnSerializeNetworkView", new object[] { stream, new NetworkMessageInfo() });
        }

        /// <summary>Called at the start of each frame: takes what arrived and, on a server, writes the observed views.</summary>
        internal static void Poll()
        {
            while (inbox.TryDequeue(out Action action)) action();
            foreach (Held h in held.ToList())
            {
                if (h.level == Engine.loadedLevelName) { held.Remove(h); h.deliver(); }
                else if ((DateTime.UtcNow - h.time).TotalSeconds > 30) held.Remove(h);
            }
            // Observed state goes out every third frame in this stub, instead of at the rate Unity
            // sets with Network.sendRate.
            if (!isServer || peers.Count == 0 || Engine.FrameCount % 3 != 0) return;
            foreach (NetworkView v in Object.FindObjectsOfType(typeof(NetworkView)).Cast<NetworkView>())
            {
                if (!v.observed || !v.awakeDone) continue;
                var stream = new BitStream { isWriting = true };
                Engine.Send(v.observed, "OnSerializeNetworkView", new object[] { stream, new NetworkMessageInfo { sender = player } });
                byte[] message = Pack(w => { w.Write(Sync); w.Write(Engine.loadedLevelName); w.Write(v.viewID.id); WriteValues(w, stream.values.ToArray()); });
                foreach (Peer p in peers) p.Write(message);
            }
        }

        static void WriteValues(BinaryWriter w, object[] values)
        {
            w.Write(values?.Length ?? 0);
            foreach (object v in values ?? new object[0])
                switch (v)
                {
                    case int i: w.Write((byte)0); w.Write(i); break;
                    case float f: w.Write((byte)1); w.Write(f); break;
                    case string s: w.Write((byte)2); w.Write(s); break;
                    case bool b: w.Write((byte)3); w.Write(b); break;
                    case Vector3 p: w.Write((byte)4); w.Write(p.x); w.Write(p.y); w.Write(p.z); break;
                    case Quaternion q: w.Write((byte)5); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
                    case NetworkViewID id: w.Write((byte)6); w.Write(id.id); break;
                    default: throw new ArgumentException("Can't send a " + v?.GetType().Name + " through an RPC");
                }
        }

        static object[] ReadValues(BinaryReader r)
        {
            var values = new object[r.ReadInt32()];
            for (int i = 0; i < values.Length; i++)
                switch (r.ReadByte())
                {
                    case 0: values[i] = r.ReadInt32(); break;
                    case 1: values[i] = r.ReadSingle(); break;
                    case 2: values[i] = r.ReadString(); break;
                    case 3: values[i] = r.ReadBoolean(); break;
                    case 4: values[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
                    case 5: values[i] = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
                    default: values[i] = new NetworkViewID { id = r.ReadInt32() }; break;
                }
            return values;
        }
    }
}
