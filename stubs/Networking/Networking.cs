// Stand-in for Unity's networking (UNET, UnityEngine.Networking): a plain replacement written from the
// calls in src/, not the library. One process plays the local player: [Command] and [ClientRpc]
// methods simply run in place, StartHost/StartClient spawn the manager's player prefab as the local
// player, NetworkServer.Spawn leaves the object in the scene and NetworkServer.Destroy destroys it.
// Joining a match (StartClient with its MatchInfo) spawns, a second later, the rival's player (the
// match's host) and then ours.
// Host side: NetworkManager.AddRemotePlayer() spawns the rival's player (not local) in our match;
// NetworkManager.RivalLeaves() destroys it and raises the Disconnect handler the scripts registered
// (the server's when this side hosts, the client's otherwise); NetworkManager.RivalCommand(name,
// args) runs a [Command] the rival's device sends, on the rival's player. The matchmaker is in Match.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public class MsgType
    {
        public const short Disconnect = 1;
        public const short Error = 2;
    }

    public class NetworkMessage
    {
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual void PreStartClient()
        {
        }
    }

    public class NetworkAnimator : NetworkBehaviour
    {
        public void SetParameterAutoSend(int index, bool value)
        {
        }
    }

    public class NetworkClient
    {
        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        internal static void Raise(Dictionary<short, NetworkMessageDelegate> handlers, short msgType)
        {
            if (handlers.TryGetValue(msgType, out NetworkMessageDelegate handler))
            {
                handler(new NetworkMessage());
            }
        }
    }

    public static class NetworkServer
    {
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        static NetworkServer()
        {
            Host.Resetting += () =>
            {
                handlers.Clear();
            };
        }

        public static bool Listen(MatchInfo matchInfo, int listenPort)
        {
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public static void Spawn(GameObject obj)
        {
        }

        public static void Destroy(GameObject obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public GameObject playerPrefab;
        public NetworkMatch matchMaker;
        public string matchName = "default";
        public int matchPort = 443;
        internal NetworkClient client;
        internal MatchInfo match;
        internal bool hosting;
        internal readonly List<GameObject> remotePlayers = new List<GameObject>();

        static NetworkManager()
        {
            Host.Resetting += () => singleton = null;
        }

        void Awake()
        {
            singleton = this;
        }

        public NetworkClient StartHost()
        {
            return StartHost(null);
        }

        public NetworkClient StartHost(MatchInfo info)
        {
            hosting = true;
            Connect(info, "host");
            SpawnPlayer(true);
            return client;
        }

        public NetworkClient StartClient()
        {
            return StartClient(null);
        }

        public NetworkClient StartClient(MatchInfo info)
        {
            hosting = false;
            Connect(info, "client");
            if (info != null)
            {
                StartCoroutine(ReachHost());
            }
            else
            {
                SpawnPlayer(true);
            }
            return client;
        }

        void Connect(MatchInfo info, string role)
        {
            match = info;
            client = new NetworkClient();
            Debug.Log("NetworkManager: started as " + role + (info != null ? " of " + info : ""));
        }

        // A match joined through the matchmaker is the rival's: a moment later (the network) the
        // client reaches its host, and the host's player, already in the match, comes with ours.
        IEnumerator ReachHost()
        {
            yield return new WaitForSeconds(1f);
            Debug.Log("NetworkManager: connected to the rival's match");
            remotePlayers.Add(SpawnPlayer(false));
            SpawnPlayer(true);
        }

        GameObject SpawnPlayer(bool local)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("NetworkManager: no player prefab");
                return null;
            }
            GameObject player = Instantiate(playerPrefab);
            NetworkBehaviour[] behaviours = player.transform.GetComponents<NetworkBehaviour>();
            foreach (NetworkBehaviour b in behaviours)
            {
                b.isLocalPlayer = local;
            }
            foreach (NetworkBehaviour b in behaviours)
            {
                b.PreStartClient();
            }
            if (local)
            {
                foreach (NetworkBehaviour b in behaviours)
                {
                    b.OnStartLocalPlayer();
                }
            }
            return player;
        }

        public void StartMatchMaker()
        {
            matchMaker = new NetworkMatch();
        }

        public void StopMatchMaker()
        {
            matchMaker = null;
        }

        public void SetMatchHost(string newHost, int port, bool https)
        {
            matchPort = port;
        }

        public void StopHost()
        {
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            hosting = false;
        }

        public void StopClient()
        {
            client = null;
        }

        // Host side: the rival's player joins the running scene (not the local player). When this
        // side hosts a match, the rival takes its second place.
        public static GameObject AddRemotePlayer()
        {
            NetworkManager m = singleton;
            if (m == null)
            {
                Debug.LogError("NetworkManager: no manager in the scene");
                return null;
            }
            if (m.hosting && m.match != null)
            {
                Matchmaker.Join(m.match.networkId);
            }
            GameObject player = m.SpawnPlayer(false);
            if (player != null)
            {
                m.remotePlayers.Add(player);
                Debug.Log("NetworkManager: the rival joined");
            }
            return player;
        }

        // Host side: the rival's device sends one of its player's [Command]s (the rival's player
        // here runs it in place, with its [ClientRpc]s); text arguments take the parameters' types.
        public static void RivalCommand(string method, params string[] args)
        {
            NetworkManager m = singleton;
            GameObject player = m == null ? null : m.remotePlayers.Find(p => p != null);
            MethodInfo command = null;
            NetworkBehaviour target = null;
            foreach (NetworkBehaviour b in player != null ? player.GetComponents<NetworkBehaviour>() : new NetworkBehaviour[0])
            {
                MethodInfo mi = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (mi != null && mi.GetCustomAttribute<CommandAttribute>() != null && mi.GetParameters().Length == args.Length)
                {
                    command = mi;
                    target = b;
                }
            }
            if (command == null)
            {
                Debug.LogError(player == null ? "NetworkManager: no rival in the match" : "NetworkManager: the rival's player has no command " + method + " taking " + args.Length);
                return;
            }
            ParameterInfo[] ps = command.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = Convert.ChangeType(args[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
            }
            Debug.Log("NetworkManager: the rival sent " + method);
            Engine.HostCall(() =>
            {
                try
                {
                    command.Invoke(target, values);
                }
                catch (TargetInvocationException e)
                {
                    Engine.Report(e.InnerException);
                }
            });
        }

        // Host side: the rival leaves: its player goes and the registered Disconnect handler runs.
        public static void RivalLeaves()
        {
            NetworkManager m = singleton;
            if (m == null)
            {
                return;
            }
            foreach (GameObject player in m.remotePlayers)
            {
                if (player != null)
                {
                    Destroy(player);
                }
            }
            m.remotePlayers.Clear();
            Debug.Log("NetworkManager: the rival left");
            if (m.match != null)
            {
                if (m.hosting)
                {
                    Matchmaker.Leave(m.match.networkId);
                }
                else
                {
                    Matchmaker.Close(m.match.networkId);
                }
            }
            if (m.hosting)
            {
                NetworkClient.Raise(NetworkServer.handlers, MsgType.Disconnect);
            }
            else if (m.client != null)
            {
                NetworkClient.Raise(m.client.handlers, MsgType.Disconnect);
            }
        }
    }
}
