namespace ZenvoFen
{
    using UnityEngine;
    using Facebook.Unity;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Facebook sign-in on the Canvas, and the game's score server. After a login it stores the
    /// player's fb_id and fb_name and carries on with what was waiting for it: a share (isShare),
    /// the friends list for a match (isMulti), and on the map the friends' bubbles.
    /// </summary>
    public class EasyFBMaster : MonoBehaviour
    {
        public static EasyFBMaster Instance;

        /// <summary>
        /// Base url of the score server (GET score?facebook_id=&amp;score=&amp;level= and
        /// friends?ids=A,B): the value set here, else the environment variable SCORE_SERVER_URL.
        /// Empty means no server, and its calls answer an empty result.
        /// </summary>
        public static string ScoreServerUrl
        {
            get { return scoreServerUrl ?? Environment.GetEnvironmentVariable("SCORE_SERVER_URL"); }
            set { scoreServerUrl = value; }
        }

        private static string scoreServerUrl;

        public bool isShare;
        public bool isMulti;

        private readonly List<string> readPermissions = new List<string>() { "public_profile", "user_friends" };

        void Awake()
        {
            Instance = this;
        }

        public void PrintLog(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// interactive false only picks up a login the device still holds; true asks the player.
        /// </summary>
        public void LoginFB(bool interactive)
        {
            if (!FB.IsInitialized)
            {
                FB.Init(() =>
                {
                    if (FB.IsInitialized)
                    {
                        LoginFB(interactive);
                    }
                    else
                    {
                        PrintLog("Facebook could not be initialised");
                        ClearPending();
                    }
                });
                return;
            }
            if (FB.IsLoggedIn)
            {
                OnLoggedIn();
            }
            else if (interactive)
            {
                FB.LogInWithReadPermissions(readPermissions, OnLoginResult);
            }
            else
            {
                PrintLog("No Facebook login saved on this device");
            }
        }

        public void LogoutFB()
        {
            if (FB.IsInitialized)
            {
                FB.LogOut();
            }
            ClearPending();
            PlayerPrefs.SetString("fb_id", string.Empty);
            PlayerPrefs.SetString("fb_name", string.Empty);
            SafePlayerPrefs.Save();
            PrintLog("Logged out of Facebook");
        }

        private void OnLoginResult(ILoginResult result)
        {
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && FB.IsLoggedIn)
            {
                OnLoggedIn();
            }
            else
            {
                PrintLog(result.Cancelled ? "Facebook login cancelled" : "Facebook login failed: " + result.Error);
                ClearPending();
            }
        }

        private void ClearPending()
        {
            isShare = false;
            isMulti = false;
        }

        /// <summary>
        /// Stores who logged in, then runs what was waiting for the login.
        /// </summary>
        private void OnLoggedIn()
        {
            FB.API("me?fields=first_name", HttpMethod.GET, delegate(IGraphResult result)
            {
                bool firstLogin = PlayerPrefs.GetString("fb_id", string.Empty) == string.Empty;
                if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                {
                    object id, firstName;
                    result.ResultDictionary.TryGetValue("id", out id);
                    result.ResultDictionary.TryGetValue("first_name", out firstName);
                    PlayerPrefs.SetString("fb_id", Convert.ToString(id));
                    PlayerPrefs.SetString("fb_name", Convert.ToString(firstName));
                }
                else
                {
                    PrintLog("Could not read the Facebook profile: " + result.Error);
                    if (AccessToken.CurrentAccessToken != null)
                    {
                        PlayerPrefs.SetString("fb_id", AccessToken.CurrentAccessToken.UserId);
                    }
                }
                SafePlayerPrefs.Save();

                if (isShare)
                {
                    isShare = false;
                    if (GetComponent<UIPopups>() != null)
                    {
                        GetComponent<UIPopups>().ShareLink();
                    }
                }
                if (isMulti)
                {
                    isMulti = false;
                    if (GetComponent<UIPopups>() != null)
                    {
                        GetComponent<UIPopups>().getFBFriendsList();
                    }
                }
                if (GetComponent<Map>() != null)
                {
                    // Map.Start posts the level of a player it already knows; a first login
                    // posts it here so friends see this player too.
                    if (firstLogin)
                    {
                        PostUserScore(0, PlayerPrefs.GetInt("unlockedLevel"), (s) => PrintLog("POST USER SCORE: " + s));
                    }
                    GetComponent<Map>().GetFriendsScore();
                }
            });
        }

        /// <summary>
        /// Answers the score server's JSON for the player's Facebook friends:
        /// {"data":{"users":[{"facebook_id":..,"unlocked_level":..}]}}; empty on any failure.
        /// </summary>
        public void GetFriendsScore(Action<string> callback)
        {
            if (string.IsNullOrEmpty(ScoreServerUrl))
            {
                PrintLog("No score server set (SCORE_SERVER_URL)");
                callback(string.Empty);
                return;
            }
            if (!FB.IsLoggedIn)
            {
                PrintLog("Friends' scores need a Facebook login");
                callback(string.Empty);
                return;
            }
            FB.API("me/friends", HttpMethod.GET, delegate(IGraphResult result)
            {
                List<string> ids = new List<string>();
                List<object> friends = null;
                if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && result.ResultDictionary.ContainsKey("data"))
                {
                    friends = result.ResultDictionary["data"] as List<object>;
                }
                if (friends == null)
                {
                    PrintLog("Could not read the Facebook friends: " + result.Error);
                    callback(string.Empty);
                    return;
                }
                foreach (object friend in friends)
                {
                    IDictionary<string, object> f = friend as IDictionary<string, object>;
                    if (f != null && f.ContainsKey("id"))
                    {
                        ids.Add(Uri.EscapeDataString(Convert.ToString(f["id"])));
                    }
                }
                StartCoroutine(GetFromServer("friends?ids=" + string.Join(",", ids.ToArray()), callback));
            });
        }

        /// <summary>
        /// Records the player's score and unlocked level on the score server; answers the server's
        /// JSON, or empty on any failure.
        /// </summary>
        public void PostUserScore(int score, int level, Action<string> callback)
        {
            string fbId = PlayerPrefs.GetString("fb_id", string.Empty);
            if (string.IsNullOrEmpty(ScoreServerUrl) || fbId == string.Empty)
            {
                PrintLog(fbId == string.Empty ? "No Facebook id to post a score for" : "No score server set (SCORE_SERVER_URL)");
                callback(string.Empty);
                return;
            }
            StartCoroutine(GetFromServer("score?facebook_id=" + Uri.EscapeDataString(fbId) + "&score=" + score + "&level=" + level, callback));
        }

        private IEnumerator GetFromServer(string pathAndQuery, Action<string> callback)
        {
            WWW www = new WWW(ScoreServerUrl.TrimEnd('/') + "/" + pathAndQuery);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                PrintLog("Score server error: " + www.error);
                callback(string.Empty);
            }
            else
            {
                callback(www.text);
            }
        }
    }
}
