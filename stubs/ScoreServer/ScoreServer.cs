// Stand-in for the game's score server: a small HTTP server on
// 127.0.0.1 that keeps, in memory, each player's best posted score and highest unlocked level.
// Start() picks a free port and returns the base URL ("http://127.0.0.1:PORT/"); Stop() ends it.
// Endpoints (parameters in the query string):
//   GET /score?facebook_id=ID&score=N&level=L  -> {"data":{"facebook_id":"ID","score":N,"unlocked_level":L}}
//   GET /friends?ids=A,B,C                             -> {"data":{"users":[{"facebook_id":"A","unlocked_level":N},..]}}
//       (players the server knows, in the order asked; unknown ids are left out)
// A missing facebook_id, or an unknown path, answers 400 or 404 with {"error":"..."}.
// Host side: Set(id, level, score) seeds a player; Level(id) reads one (null when unknown).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class ScoreServer
{
    readonly Dictionary<string, (long score, int level)> players = new Dictionary<string, (long, int)>();
    HttpListener listener;

    public string Url { get; private set; }

    public string Start()
    {
        for (int attempt = 0; ; attempt++)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            try
            {
                listener.Start();
                break;
            }
            catch (HttpListenerException) when (attempt < 5)
            {
                listener.Close();
            }
        }
        HttpListener running = listener;
        Task.Run(() => Serve(running));
        return Url;
    }

    public void Stop()
    {
        listener?.Close();
        listener = null;
    }

    public void Set(string facebookId, int unlockedLevel, long score = 0)
    {
        lock (players)
        {
            players[facebookId] = (score, unlockedLevel);
        }
    }

    public int? Level(string facebookId)
    {
        lock (players)
        {
            return players.TryGetValue(facebookId, out var p) ? p.level : (int?)null;
        }
    }

    async Task Serve(HttpListener running)
    {
        while (running.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await running.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            int status = 200;
            object answer;
            try
            {
                answer = Handle(context.Request, ref status);
            }
            catch (Exception e)
            {
                status = 400;
                answer = new { error = e.Message };
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    object Handle(HttpListenerRequest request, ref int status)
    {
        var args = new Dictionary<string, string>();
        foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
        {
            args[key] = request.QueryString[key];
        }
        string path = request.Url.AbsolutePath.TrimEnd('/');
        lock (players)
        {
            if (path == "/score")
            {
                if (!args.TryGetValue("facebook_id", out string id) || id == "")
                {
                    status = 400;
                    return new { error = "facebook_id is missing" };
                }
                players.TryGetValue(id, out var old);
                long score = Math.Max(old.score, args.TryGetValue("score", out string s) && long.TryParse(s, out long sv) ? sv : 0);
                int level = Math.Max(old.level, args.TryGetValue("level", out string l) && int.TryParse(l, out int lv) ? lv : 0);
                players[id] = (score, level);
                return new { data = new { facebook_id = id, score, unlocked_level = level } };
            }
            if (path == "/friends" && request.HttpMethod == "GET")
            {
                string[] ids = (args.TryGetValue("ids", out string list) ? list : "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                var users = ids.Select(i => i.Trim()).Where(players.ContainsKey)
                    .Select(i => new { facebook_id = i, unlocked_level = players[i].level }).ToList();
                return new { data = new { users } };
            }
        }
        status = 404;
        return new { error = "unknown path " + path };
    }
}
