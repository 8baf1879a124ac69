// Stand-in for UNET's matchmaking service (UnityEngine.Networking.Match; a game server): a plain
// replacement written from the calls in src/. Matches live in memory in the static Matchmaker store,
// shared across scenes and cleared by Host.Reset. ListMatches lists the open matches whose name
// contains the filter, oldest first; JoinMatch checks the password and the free places; callbacks run
// at once. Host side: Matchmaker.OpenRivalMatch(name, password, elo) opens a match as the rival before
// the scene loads; Matchmaker.Matches shows what the store holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking.Match
{
    public enum NetworkID : ulong
    {
        Invalid = ulong.MaxValue
    }

    public enum NodeID : ushort
    {
    }

    public class MatchInfo
    {
        public NetworkID networkId { get; internal set; }
        public NodeID nodeId { get; internal set; }

        public override string ToString()
        {
            return "match " + (ulong)networkId + " node " + (ushort)nodeId;
        }
    }

    public class MatchInfoSnapshot
    {
        public string name { get; internal set; }
        public NetworkID networkId { get; internal set; }
        public int averageEloScore { get; internal set; }
    }

    public static class Matchmaker
    {
        public class Room
        {
            public NetworkID Id;
            public string Name, Password;
            public int Elo, Players;
            public uint Size;
        }

        static readonly List<Room> rooms = new List<Room>();
        static ulong lastId;
        static ushort lastNode;

        static Matchmaker()
        {
            Host.Resetting += () => rooms.Clear();
        }

        public static IReadOnlyList<Room> Matches
        {
            get { return rooms; }
        }

        // Host side: the rival opens a match (one player in it, two places) before the scene loads.
        public static NetworkID OpenRivalMatch(string name, string password, int elo)
        {
            return Create(name, 2, password, elo).Id;
        }

        internal static Room Create(string name, uint size, string password, int elo)
        {
            Room room = new Room { Id = (NetworkID)(++lastId), Name = name, Password = password ?? "", Elo = elo, Size = size, Players = 1 };
            rooms.Add(room);
            return room;
        }

        internal static Room Find(NetworkID id)
        {
            return rooms.FirstOrDefault(r => r.Id == id);
        }

        internal static NodeID Join(NetworkID id)
        {
            Room room = Find(id);
            if (room != null)
            {
                room.Players++;
            }
            return (NodeID)(++lastNode);
        }

        internal static void Leave(NetworkID id)
        {
            Room room = Find(id);
            if (room != null && --room.Players <= 0)
            {
                rooms.Remove(room);
            }
        }

        internal static bool Close(NetworkID id)
        {
            return rooms.RemoveAll(r => r.Id == id) > 0;
        }
    }

    public class NetworkMatch
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            List<MatchInfoSnapshot> list = Matchmaker.Matches
                .Where(r => r.Players < r.Size && r.Name.Contains(matchNameFilter ?? "", StringComparison.Ordinal))
                .Where(r => !filterOutPrivateMatchesFromResults || r.Password == "")
                .Skip(startPageNumber * resultPageSize).Take(resultPageSize)
                .Select(r => new MatchInfoSnapshot { name = r.Name, networkId = r.Id, averageEloScore = r.Elo })
                .ToList();
            Debug.Log("Matchmaker: " + list.Count + " match(es) named like '" + matchNameFilter + "'");
            // The callback runs at once, inside this call, unlike UNET, where ListMatches starts a
            // request to the matchmaking service, returns a Coroutine, and calls back only when
            // the reply comes. CreateMatch, JoinMatch and DestroyMatch below likewise call back
            // before returning.
            callback(true, "", list);
        }

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            Matchmaker.Room room = Matchmaker.Create(matchName, matchSize, matchPassword, eloScoreForMatch);
            Debug.Log("Matchmaker: created match '" + matchName + "'");
            callback(true, "", new MatchInfo { networkId = room.Id, nodeId = Matchmaker.Join(NetworkID.Invalid) });
        }

        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            Matchmaker.Room room = Matchmaker.Find(netId);
            string error = room == null ? "match not found" : room.Password != (matchPassword ?? "") ? "wrong password"
                : room.Players >= room.Size ? "match full" : null;
            Debug.Log("Matchmaker: join " + (error ?? "succeeded"));
            if (error != null)
            {
                callback(false, error, null);
                return;
            }
            callback(true, "", new MatchInfo { networkId = netId, nodeId = Matchmaker.Join(netId) });
        }

        public void DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
        {
            bool found = Matchmaker.Close(netId);
            callback(found, found ? "" : "match not found");
        }

        public void DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
        {
            bool found = Matchmaker.Find(netId) != null;
            Matchmaker.Leave(netId);
            callback(found, found ? "" : "match not found");
        }
    }
}
