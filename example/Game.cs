// The host's part (what Unity and the device do for the game): sets the data folder, starts the
// score-server stand-in and points the game's setting at it, registers a loader per scene, runs
// frames and turns typed commands into a player's taps, touches and the device's events, then
// reports what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Game
    {
        static ScoreServer scores;
        static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
        static readonly Dictionary<Animator, string> played = new Dictionary<Animator, string>();
        static readonly Dictionary<GameObject, string> placed = new Dictionary<GameObject, string>();
        static string shownScene;
        static string heardMusic;

        public static ScoreServer Scores
        {
            get { return scores; }
        }

        // Data folder from GAME_DATA_DIR (default ./data), the score server on 127.0.0.1, the scenes.
        public static void Boot(string dataDir = null)
        {
            Host.Reset();
            Host.DataPath = dataDir ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "./data";
            if (scores == null)
            {
                scores = new ScoreServer();
                ZenvoFen.EasyFBMaster.ScoreServerUrl = scores.Start();
            }
            FacebookGraph.Clear();
            shown.Clear();
            played.Clear();
            placed.Clear();
            shownScene = null;
            heardMusic = null;
            Scenes.Register();
        }

        // Runs one command line and returns what the player sees after it.
        public static string Run(string line)
        {
            string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#"))
            {
                return string.Empty;
            }
            string arg = a.Length > 1 ? line.Trim().Substring(a[0].Length).Trim() : null;
            switch (a[0])
            {
                case "load":
                    Host.Load(arg);
                    Host.Frame();
                    break;
                case "wait":
                    Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!Host.Click(Find(arg)))
                    {
                        return "cannot click " + arg + "\n";
                    }
                    Host.Frame();
                    break;
                case "tap":
                    Host.Touch(arg == "ui");
                    Host.Frame();
                    break;
                case "key":
                    Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    Host.Frame();
                    break;
                case "collide":
                case "uncollide":
                case "trigger":
                case "untrigger":
                    Contact(a[0], Find(a[1]), Find(a[2]));
                    Host.Frame();
                    break;
                case "sprite":
                    Host.SetSprite(Find(a[1]), a[2]);
                    Host.Frame();
                    break;
                case "move":
                    // move OBJECT X Y: the host's physics puts the object there (a fall, a climb).
                    Transform moved = Find(a[1]).transform;
                    moved.position = new Vector3(float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture), moved.position.z);
                    Host.Frame();
                    break;
                case "type":
                    Find(a[1]).GetComponent<InputField>().text = a.Length > 2 ? string.Join(" ", a.Skip(2)) : string.Empty;
                    break;
                case "prefs":
                    return Prefs(a);
                case "ad":
                    Advertisement.NextResult = (ShowResult)Enum.Parse(typeof(ShowResult), arg, true);
                    break;
                case "store":
                    StoreStandIn.Unreachable = arg == "offline";
                    break;
                case "rival":
                    Rival(a);
                    break;
                case "facebook":
                    FacebookGraph.Load(arg);
                    break;
                case "scores":
                    scores.Set(a[1], int.Parse(a[2]));
                    break;
                case "drag":
                    if (!Drag(Find(a[1]), float.Parse(a[2], CultureInfo.InvariantCulture)))
                    {
                        return "cannot drag " + a[1] + "\n";
                    }
                    Host.Frame();
                    break;
                case "show":
                    shown.Clear();
                    played.Clear();
                    placed.Clear();
                    heardMusic = null;
                    break;
                default:
                    return "unknown command: " + a[0] + "\n";
            }
            return Report();
        }

        static GameObject Find(string name)
        {
            GameObject go = Host.FindAny(name);
            if (go == null)
            {
                throw new ArgumentException("no object named " + name);
            }
            return go;
        }

        static void Contact(string kind, GameObject x, GameObject y)
        {
            switch (kind)
            {
                case "collide": Host.Collide(x, y); break;
                case "uncollide": Host.Uncollide(x, y); break;
                case "trigger": Host.Trigger(x, y); break;
                default: Host.Untrigger(x, y); break;
            }
        }

        // drag VIEW DX: a finger drags a scroll view: its content (first child) moves by DX and the
        // view's drag listeners run (a button on the view stands for its drag events).
        static bool Drag(GameObject view, float dx)
        {
            RectTransform content = view.transform.childCount > 0 ? view.transform.GetChild(0) as RectTransform : null;
            if (content == null || !view.activeInHierarchy)
            {
                return false;
            }
            content.anchoredPosition = new Vector2(content.anchoredPosition.x + dx, content.anchoredPosition.y);
            return Host.Click(view);
        }

        // prefs: the saved values of the game; prefs KEY: one (or that it is not set); prefs KEY
        // VALUE: edits the saved file as someone outside the game would.
        static string Prefs(string[] a)
        {
            if (a.Length >= 3)
            {
                if (a.Length == 3 && int.TryParse(a[2], out int n))
                {
                    PlayerPrefs.SetInt(a[1], n);
                }
                else
                {
                    PlayerPrefs.SetString(a[1], string.Join(" ", a.Skip(2)));
                }
                PlayerPrefs.Save();
            }
            if (a.Length >= 2)
            {
                return a[1] + (PlayerPrefs.HasKey(a[1]) ? " = " + PlayerPrefs.GetString(a[1], PlayerPrefs.GetInt(a[1]).ToString()) : " is not set") + "\n";
            }
            string path = Path.Combine(Application.persistentDataPath, "prefs.txt");
            return File.Exists(path) ? File.ReadAllText(path) : "(no saved values)\n";
        }

        // rival open NAME PASSWORD LEVEL: the rival's device opens a match; rival: it joins this
        // match; rival send COMMAND [ARGS]: its player sends a command; rival leave: it goes.
        static void Rival(string[] a)
        {
            if (a.Length > 1 && a[1] == "open")
            {
                Matchmaker.OpenRivalMatch(a[2], a[3], int.Parse(a[4]));
            }
            else if (a.Length > 2 && a[1] == "send")
            {
                NetworkManager.RivalCommand(a[2], a.Skip(3).ToArray());
                Host.Frame();
            }
            else if (a.Length > 1 && a[1] == "leave")
            {
                NetworkManager.RivalLeaves();
                Host.Frame();
            }
            else
            {
                NetworkManager.AddRemotePlayer();
                Host.Frame();
            }
        }

        // The active scene, the popups on screen, the texts, animations and players' places that
        // changed, the music and the errors.
        public static string Report()
        {
            StringBuilder s = new StringBuilder();
            string scene = SceneManager.GetActiveScene().name;
            if (scene != shownScene)
            {
                shown.Clear();
                played.Clear();
                placed.Clear();
                shownScene = scene;
            }
            s.Append("scene: ").Append(scene).Append('\n');
            List<string> popups = Host.SceneObjects().Where(OnScreen).Select(g => g.name).ToList();
            if (popups.Count > 0)
            {
                s.Append("popups: ").Append(string.Join(", ", popups)).Append('\n');
            }
            foreach (Text t in Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Text>()))
            {
                if (t.color.a <= 0f)
                {
                    // A text faded out is not seen; it is told again when it shows.
                    shown.Remove(t);
                    continue;
                }
                if (t.enabled && !string.IsNullOrEmpty(t.text) && (!shown.TryGetValue(t, out string old) || old != t.text))
                {
                    s.Append("  ").Append(Named(t.gameObject)).Append(": ").Append(t.text.Replace("\n", " ")).Append('\n');
                }
                shown[t] = t.text;
            }
            // The animations that changed (the runner running, jumping, the goal opening...).
            List<string> moves = new List<string>();
            foreach (Animator an in Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animator>()))
            {
                if (an.CurrentState != null && (!played.TryGetValue(an, out string was) || was != an.CurrentState))
                {
                    moves.Add(Named(an.gameObject) + " " + an.CurrentState);
                }
                played[an] = an.CurrentState;
            }
            if (moves.Count > 0)
            {
                s.Append("animations: ").Append(string.Join(", ", moves)).Append('\n');
            }
            // Where the players are, when they moved.
            foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player"))
            {
                string at = p.transform.position.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + p.transform.position.y.ToString("0.##", CultureInfo.InvariantCulture);
                if (!placed.TryGetValue(p, out string was) || was != at)
                {
                    s.Append(p.name).Append(" at ").Append(at).Append('\n');
                }
                placed[p] = at;
            }
            // The music objects playing and their volumes, when they change.
            string music = string.Join(", ", GameObject.FindGameObjectsWithTag("Music").Select(g => g.GetComponent<AudioSource>())
                .Where(a => a != null && a.isPlaying).Select(a => a.name + " (volume " + a.volume.ToString(CultureInfo.InvariantCulture) + ")"));
            if (music != heardMusic)
            {
                s.Append("music: ").Append(music == string.Empty ? "none" : music).Append('\n');
                heardMusic = music;
            }
            foreach (string e in Host.Errors)
            {
                s.Append("ERROR ").Append(e).Append('\n');
            }
            Host.Errors.Clear();
            return s.ToString();
        }

        static bool OnScreen(GameObject g)
        {
            RectTransform r = g.GetComponent<RectTransform>();
            return g.activeInHierarchy && r != null && g.name.IndexOf("popup", StringComparison.OrdinalIgnoreCase) >= 0
                && Mathf.Abs(r.anchoredPosition.y) < 540 && Mathf.Abs(r.anchoredPosition.x) < 960;
        }

        static string Named(GameObject g)
        {
            Transform p = g.transform.parent;
            return p == null ? g.name : p.name + "/" + g.name;
        }
    }
}
