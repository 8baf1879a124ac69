// Stand-in for the Facebook service's data: the
// in-memory graph that the Facebook.Unity stand-in (FB.cs) answers from. The example or a test fills
// it, in code or from a JSON file (Load), and reads what the game sent (Sent, Queries). Host.Reset
// empties it. JSON file shape (every key optional):
//   { "appId": "1234", "acceptsLogin": true, "tokenHeld": false,
//     "user": { "id": "10", "first_name": "Ana", "name": "Ana Ruiz", "picture": "file:///..", "score": 120 },
//     "friends": [ { "id": "11", "name": "Bo Li", "score": 80 } ],
//     "invitable_friends": [ { "id": "20", "name": "Cy Moss" } ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public class FacebookUser
    {
        public string Id, Name, FirstName, Picture;
        public long? Score;

        public FacebookUser(string id, string name, string firstName = null, string picture = null, long? score = null)
        {
            Id = id;
            Name = name;
            FirstName = firstName ?? (name ?? "").Split(' ')[0];
            Picture = picture;
            Score = score;
        }
    }

    // What the game sent: Kind is AppRequest, FeedShare or AppInvite.
    public class SentRequest
    {
        public string Kind, Data;
        public List<string> To = new List<string>();
    }

    public static class FacebookGraph
    {
        // The account that may log in (null: none), the player's friends who play the game (their
        // scores make app/scores) and the friends who may be invited.
        public static FacebookUser User;
        public static readonly List<FacebookUser> Friends = new List<FacebookUser>();
        public static readonly List<FacebookUser> InvitableFriends = new List<FacebookUser>();
        public static string AppId = "1234567890";
        // Whether the player accepts the login dialog, and whether the device still holds a token
        // from an earlier login (then FB.IsLoggedIn is true once FB.Init ran, without any dialog).
        public static bool AcceptsLogin = true;
        public static bool TokenHeld;
        public static readonly List<SentRequest> Sent = new List<SentRequest>();
        // Every FB.API path asked, with its method: "GET me/friends".
        public static readonly List<string> Queries = new List<string>();
        static string defaultPicture;

        static FacebookGraph()
        {
            Host.Resetting += Clear;
        }

        public static void Clear()
        {
            User = null;
            Friends.Clear();
            InvitableFriends.Clear();
            AppId = "1234567890";
            AcceptsLogin = true;
            TokenHeld = false;
            Sent.Clear();
            Queries.Clear();
        }

        // A picture that downloads: a 1x1 PNG written once into the temporary folder.
        public static string DefaultPicture
        {
            get
            {
                if (defaultPicture == null)
                {
                    string path = Path.Combine(Path.GetTempPath(), "facebook-standin-picture.png");
                    File.WriteAllBytes(path, Convert.FromBase64String(
                        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
                    defaultPicture = new Uri(path).AbsoluteUri;
                }
                return defaultPicture;
            }
            set { defaultPicture = value; }
        }

        public static void Load(string jsonPath)
        {
            LoadJson(File.ReadAllText(jsonPath));
        }

        public static void LoadJson(string json)
        {
            JsonElement root = JsonDocument.Parse(json).RootElement;
            AppId = Text(root, "appId") ?? AppId;
            AcceptsLogin = Flag(root, "acceptsLogin") ?? AcceptsLogin;
            TokenHeld = Flag(root, "tokenHeld") ?? TokenHeld;
            if (root.TryGetProperty("user", out JsonElement user))
            {
                User = ReadUser(user);
            }
            ReadUsers(root, "friends", Friends);
            ReadUsers(root, "invitable_friends", InvitableFriends);
        }

        static void ReadUsers(JsonElement root, string key, List<FacebookUser> list)
        {
            if (root.TryGetProperty(key, out JsonElement array))
            {
                foreach (JsonElement e in array.EnumerateArray())
                {
                    list.Add(ReadUser(e));
                }
            }
        }

        static FacebookUser ReadUser(JsonElement e)
        {
            long? score = e.TryGetProperty("score", out JsonElement s) && s.ValueKind == JsonValueKind.Number ? s.GetInt64() : (long?)null;
            return new FacebookUser(Text(e, "id"), Text(e, "name"), Text(e, "first_name"), Text(e, "picture"), score);
        }

        static string Text(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement v) && v.ValueKind != JsonValueKind.Null ? v.ToString() : null;
        }

        static bool? Flag(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement v) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) ? v.GetBoolean() : (bool?)null;
        }

        internal static FacebookUser Find(string id)
        {
            if (User != null && User.Id == id)
            {
                return User;
            }
            return Friends.Find(u => u.Id == id) ?? InvitableFriends.Find(u => u.Id == id);
        }

        static Dictionary<string, object> Picture(FacebookUser u)
        {
            return new Dictionary<string, object>
            {
                { "data", new Dictionary<string, object> { { "url", u.Picture ?? DefaultPicture }, { "is_silhouette", false } } }
            };
        }

        static Dictionary<string, object> Brief(FacebookUser u)
        {
            return new Dictionary<string, object> { { "id", u.Id }, { "name", u.Name } };
        }

        static Dictionary<string, object> Score(FacebookUser u)
        {
            return new Dictionary<string, object>
            {
                { "score", u.Score ?? 0 },
                { "user", Brief(u) },
                { "application", new Dictionary<string, object> { { "id", AppId }, { "name", "Runner" } } }
            };
        }

        static Dictionary<string, object> Data(IEnumerable<object> items)
        {
            return new Dictionary<string, object> { { "data", new List<object>(items) } };
        }

        // Answers a graph path ("me?fields=first_name", "me/friends", "app/scores", "ID/picture", ...)
        // with the result dictionary, or gives the error text.
        internal static Dictionary<string, object> Answer(string path, HttpMethod method, out string error)
        {
            error = null;
            Queries.Add(method + " " + path);
            string[] parts = (path ?? "").Split('?');
            var query = new Dictionary<string, string>();
            if (parts.Length > 1)
            {
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] kv = pair.Split('=');
                    query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
                }
            }
            string[] route = parts[0].Trim('/').Split('/');
            string edge = route.Length > 1 ? route[1] : "";
            bool loggedIn = FB.IsLoggedIn;
            FacebookUser me = loggedIn ? User : null;
            FacebookUser node = route[0] == "me" ? me : Find(route[0]);
            // The picture edge is answered as JSON data holding the url, even before the login
            // check; the Graph API answers this edge with a redirect to the image unless
            // redirect=false is asked.
            if (route.Length == 2 && edge == "picture" && node != null)
            {
                return Picture(node);
            }
            if (!loggedIn)
            {
                error = "An active access token must be used to query information about the current user.";
                return null;
            }
            var players = new List<FacebookUser> { User };
            players.AddRange(Friends);
            if (route.Length == 2 && route[0] == "app" && edge == "scores" && method == HttpMethod.GET)
            {
                players.RemoveAll(u => u.Score == null);
                players.Sort((a, b) => b.Score.Value.CompareTo(a.Score.Value));
                return Data(players.ConvertAll(u => (object)Score(u)));
            }
            if (node == null || route.Length > 2)
            {
                error = "Unsupported get request: " + path;
                return null;
            }
            if (route.Length == 1 && method == HttpMethod.GET)
            {
                string fields = query.TryGetValue("fields", out string f) ? f : "id,name";
                var result = new Dictionary<string, object> { { "id", node.Id } };
                foreach (string field in fields.Split(','))
                {
                    // Unknown field names are skipped and anything after '.', '{' or '(' is
                    // dropped, whereas the Graph API answers a field that does not exist with an
                    // error.
                    string name = field.Split('.', '{', '(')[0].Trim();
                    if (name == "name")
                    {
                        result["name"] = node.Name;
                    }
                    else if (name == "first_name")
                    {
                        result["first_name"] = node.FirstName;
                    }
                    else if (name == "picture")
                    {
                        result["picture"] = Picture(node);
                    }
                }
                return result;
            }
            if (edge == "friends" && method == HttpMethod.GET)
            {
                var result = Data(node == me ? Friends.ConvertAll(u => (object)Brief(u)) : new List<object>());
                result["summary"] = new Dictionary<string, object> { { "total_count", node == me ? Friends.Count : 0 } };
                return result;
            }
            if (edge == "invitable_friends" && method == HttpMethod.GET && node == me)
            {
                int limit = query.TryGetValue("limit", out string l) && int.TryParse(l, out int n) ? n : int.MaxValue;
                // The list is cut at limit but no paging object is added; the Graph API splits
                // long lists into pages and gives cursors for the next one.
                var list = InvitableFriends.GetRange(0, Math.Min(limit, InvitableFriends.Count));
                return Data(list.ConvertAll(u =>
                {
                    var d = Brief(u);
                    d["picture"] = Picture(u);
                    return (object)d;
                }));
            }
            if (edge == "scores" && method == HttpMethod.GET)
            {
                return Data(node.Score == null ? new List<object>() : new List<object> { Score(node) });
            }
            error = "Unsupported " + method + " request: " + path;
            return null;
        }
    }
}
