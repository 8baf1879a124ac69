/*
 * Runs online matchmaking for a two-player level. Start shows a waiting popup and lists matches by
 * the shared room name; it joins the last listed match or, if none exist, creates one and hosts
 * it. Update watches the number of "Player" objects: at two it hides the match UI and arms
 * disconnect checking after a delay, and at one it treats the rival as gone. Cmd_CreateScene
 * instantiates and network-spawns the level's objects according to the digit in the scene name.
 * The leave and disconnect callbacks stop networking and return to the map or show a disconnect
 * popup; hasWon decides whether a drop still counts as a disconnect.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SimpleMatchMaker : MonoBehaviour
{
	/// <summary>
	/// Set by the create or join callback; DisconnectFromNetwork and Update use its networkId to
	/// destroy or leave the match.
	/// </summary>
	MatchInfo hostInfo;

    public bool isHost;
    public bool canCheckDisconnect;
	public bool destroyMatch;
    /// <summary>
    /// Zero means no result yet; only then do disconnects show the disconnect popup.
    /// </summary>
    public int hasWon = 0;
    public GameObject kickerBar;
    public GameObject tapFinger;
    GameObject canvas;
    GameObject matchUI;
    GameObject usersInfo;
    GameObject user1Text;
    GameObject user2Text;
    GameObject user1Image;
    GameObject user2Image;
    GameObject waitingText;
    GameObject[] objectToBeSpawned;

	/// <summary>
	/// Both players share these values, so the name filter in ListMatches finds the rival's room
	/// and JoinMatch sends the same password.
	/// </summary>
	string defaultMatchName = GameData.MultiPlayerRoom;
	string defaultMatchPass = GameData.MultiPlayerPass;
    void Start()
    {
		canvas.GetComponent<UIPopups> ().animateWaitingPopup ();

        PlayOnline();

        Translation.Translator ln = TranslationEngine.Instance.Trans;

		if (GameData.MultiPlayerName != string.Empty) {

			usersInfo.SetActive (true);

			user1Text.GetComponent<Text> ().text = GameData.MultiPlayerName;
			user2Text.GetComponent<Text> ().text = GameData.MultiPlayerRivalName;

			print ("http://graph.facebook.com/" + GameData.MultiPlayerPass + "/picture?type=square&width=300&height=300");
			print ("http://graph.facebook.com/" + GameData.MultiPlayerRoom + "/picture?type=square&width=300&height=300");

			// When the pass value equals the stored fb_id preference, the pass id's picture goes
			// to the first image and the room id's picture to the second; otherwise the two are
			// swapped.
			if (GameData.MultiPlayerPass == PlayerPrefs.GetString ("fb_id", string.Empty)) {
				StartCoroutine (GetProfilePicRoutine ("http://graph.facebook.com/" + GameData.MultiPlayerPass + "/picture?type=square&width=300&height=300", user1Image.GetComponent<Image> ()));
				StartCoroutine (GetProfilePicRoutine ("http://graph.facebook.com/" + GameData.MultiPlayerRoom + "/picture?type=square&width=300&height=300", user2Image.GetComponent<Image> ()));
			} else {
				StartCoroutine (GetProfilePicRoutine ("http://graph.facebook.com/" + GameData.MultiPlayerPass + "/picture?type=square&width=300&height=300", user2Image.GetComponent<Image> ()));
				StartCoroutine (GetProfilePicRoutine ("http://graph.facebook.com/" + GameData.MultiPlayerRoom + "/picture?type=square&width=300&height=300", user1Image.GetComponent<Image> ()));
			}

			waitingText.GetComponent<Text> ().text = ln ["multiplayer-waiting"] + " " + GameData.MultiPlayerRivalName;
		} else {
			usersInfo.SetActive (false);
		}
    }

	private void SetPicture(Texture2D tex, Image image)
	{
		image.sprite = Sprite.Create(tex, new Rect (0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// Waits for the download to finish before it builds a sprite from the texture, then disposes
	/// the request.
	/// </summary>
	IEnumerator GetProfilePicRoutine(string url, Image image){
		WWW www = new WWW(url);
		yield return www;
			SetPicture(www.texture, image);
		www.Dispose();
	}


	void Update()
	{

        // Hiding matchUI makes this branch run only once, when the second player appears.
        if (GameObject.FindGameObjectsWithTag("Player").Length == 2 && matchUI.activeSelf) {
			DisableUI ();
			foreach (GameObject a in GameObject.FindGameObjectsWithTag("Player")) {
				if (a.GetComponent<NetworkNewPlayer> ().isLocalPlayer) {
					a.GetComponent<NetworkNewPlayer> ().animateCamera ();	
				}
			}
			// The delay keeps a player count that briefly reads one from firing the disconnect
			// branch before both players are settled.
			Invoke ("SetCanCheckDisconnect", 2f);
        }
        else if (GameObject.FindGameObjectsWithTag("Player").Length == 1 && canCheckDisconnect) {
            // Cleared at once so the drop is handled a single time.
            canCheckDisconnect = false;
            print("Client disconnected! ");
            if (hasWon == 0) {
                if (isHost)
                {
                    // destroyMatch stays false on this path, so OnMatchDestroy only stops
                    // networking and the disconnect popup stays on screen.
                    NetworkManager.singleton.matchMaker.DestroyMatch(hostInfo.networkId, 0, OnMatchDestroy);
                }

                canvas.GetComponent<UIPopups>().animateDisconnectPopup();
            } else {
                // Once a result exists, a drop is not reported; only the match name is changed.
                NetworkManager.singleton.matchName = "SL_finished";
            }
        }
	}

    public void SetCanCheckDisconnect() {
        canCheckDisconnect = true;
    }

	/// <summary>
	/// The digit checks run in order "1", "2", "3". In "LevelMultiplayer1" a non-AngryKid prefab
	/// fails every digit check and falls to the final else, where it is spawned once at the
	/// prefab's own position.
	/// </summary>
	public void Cmd_CreateScene() {
		foreach (GameObject go in objectToBeSpawned) {
			if ((SceneManager.GetActiveScene().name.Contains("1")) && (go.name.Contains("AngryKid") && !go.name.Contains("Dog"))) {
				for (int i = 0; i < 3; i++) {

					GameObject enemy = GameObject.Instantiate (go);

					// Copy 0 keeps the prefab position; copies 1 and 2 sit on the right and on the
					// mirrored left, and the left one is flipped with a negative x scale.
					if (i == 1) {
						enemy.transform.position = new Vector3(6.2f, 13.5f, -5.5f);
						enemy.GetComponent<AngryKid>().redBallPosition = new Vector3(5.65f, 13.15f, -0.5f);
					} else if (i == 2) {
						enemy.transform.position = new Vector3(-6.2f, 13.5f, -5.5f);
						enemy.transform.localScale = new Vector3(-1, 1, 1);
						enemy.GetComponent<AngryKid>().redBallPosition = new Vector3(-5.65f, 13.15f, -0.5f);
						enemy.GetComponent<AngryKid>().flip = true;
					}

					print ("SPAWNED: " + enemy.name);
					NetworkServer.Spawn (enemy);
				}
			} else if (SceneManager.GetActiveScene().name.Contains("2")) {
				if (go.name.Contains ("AngryKid")) {
					for (int i = 0; i < 2; i++) {

						GameObject enemy = GameObject.Instantiate (go);

						if (i == 0) {
							enemy.transform.position = new Vector3(6.2f, 5.5f, -5.5f);
							enemy.GetComponent<AngryKid>().redBallPosition = new Vector3(5.65f, 5.15f, -0.5f);
						} else if (i == 1) {
							enemy.transform.position = new Vector3(6.2f, 13.5f, -5.5f);
							enemy.GetComponent<AngryKid>().redBallPosition = new Vector3(5.65f, 13.15f, -0.5f);
						}

						print ("SPAWNED: " + enemy.name);
						NetworkServer.Spawn (enemy);
					}
				} else if(!go.name.Contains("Vuvuzela")  && !go.name.Contains("Birds") && !go.name.Contains("Dog")){
					GameObject enemy = GameObject.Instantiate (go);
					
					print ("SPAWNED: " + enemy.name);
					NetworkServer.Spawn (enemy);
				}
			} else if (SceneManager.GetActiveScene().name.Contains("3")) {
				if (go.name.Contains ("AngryKid")) {
					for (int i = 0; i < 1; i++) {

						GameObject enemy = GameObject.Instantiate (go);

						enemy.transform.position = new Vector3(6.2f, 12.5f, -5.5f);
						enemy.GetComponent<AngryKid>().redBallPosition = new Vector3(5.65f, 12.15f, -0.5f);

						print ("SPAWNED: " + enemy.name);
						NetworkServer.Spawn (enemy);
					}
				} else if (go.name.Contains ("Vuvuzela")) {
					GameObject enemy = GameObject.Instantiate (go);

						enemy.transform.position = new Vector3(-5, 9, -5.5f);
					print ("SPAWNED: " + enemy.name);
					NetworkServer.Spawn (enemy);
				}else if (go.name.Contains ("Birds")) {
					GameObject enemy = GameObject.Instantiate (go);

					enemy.transform.position = new Vector3 (-3, 13.8f, -5.5f);
					print ("SPAWNED: " + enemy.name);
					NetworkServer.Spawn (enemy);
				}  else {
					GameObject enemy = GameObject.Instantiate (go);
					print ("SPAWNED: " + enemy.name);
					NetworkServer.Spawn (enemy);
				}
			} else {
				GameObject enemy = GameObject.Instantiate (go);
				print ("SPAWNED: " + enemy.name);
				NetworkServer.Spawn (enemy);
			}
		}
	}
    #region Lan Methods

	public void HostLocalGame()
	{
        // Used for LAN play without matchmaking; isHost decides whether leaving destroys the match
        // or only drops the connection.
        NetworkManager.singleton.StartHost();
		DisableUI ();
		isHost = true;
	}

	public void JoinLocalGame()
	{
        NetworkManager.singleton.StartClient();
        DisableUI();
		isHost = false;
    }

    #endregion

    #region Online Methods

	public void PlayOnline()
    {
        // start the process of finding a match
        NetworkManager.singleton.StopMatchMaker();
        NetworkManager.singleton.StartMatchMaker();
		FindInternetMatch(defaultMatchName);
    }

	private void DisableUI()
    {
		matchUI.SetActive(false);

		canvas.GetComponent<UIPopups> ().CancelWaitingPopup();
    }

    public void CreateInternetMatch(string matchName)
    {

		// The text after "LevelMultiplayer" is the level number: "LevelMultiplayer3" gives "3", so
		// transformElo is 3 and works as the match's Elo value.
		string levelID = SceneManager.GetActiveScene ().name.Substring ("LevelMultiplayer".Length, SceneManager.GetActiveScene ().name.Length - "LevelMultiplayer".Length);

		int transformElo = int.Parse (levelID);

        NetworkManager.singleton.SetMatchHost("eu1-mm.unet.unity3d.com", NetworkManager.singleton.matchPort, true);

		print ("FINAL NAME");
		print (matchName);

		// Arguments in order: name, two players, advertised, password, empty public and private
		// addresses, Elo, domain 0 and the callback.
		NetworkManager.singleton.matchMaker.CreateMatch(
			matchName, 
			2,
			true,
			defaultMatchPass, 
			string.Empty,
			string.Empty, 
			transformElo, 
			0, 
			OnInternetMatchCreate);
    }

    void OnInternetMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            hostInfo = matchInfo;
            // Listens through the relay, and the server handler below reports a client that
            // disconnects.
            NetworkServer.Listen(hostInfo, 9000);

			NetworkServer.RegisterHandler (MsgType.Disconnect, OnDisconnectClient);

            // StartHost returns the host's local client; handlers go on it only when it is not
            // null.
            var client = NetworkManager.singleton.StartHost(hostInfo);

			if (client != null)
			{			
				client.RegisterHandler (MsgType.Disconnect, OnDisconnectClient);			
				client.RegisterHandler (MsgType.Error, OnErrorClient);
			}

			isHost = true;
        }
        else
        {
            Debug.LogError("Create match failed");
        }
    }

    public void FindInternetMatch(string matchName)
    {
        // Asks for the first page of up to 10 matches whose name matches, private ones included.
        NetworkManager.singleton.matchMaker.ListMatches(0, 10, matchName, false, 0, 0, OnInternetMatchList);
    }

	void OnInternetMatchList (bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
	{
		if (success) {
			if (matches.Count != 0) {

				print ("FINAL NAME");
				print (matches [matches.Count-1].name);

				// The last entry in the list is joined, and its averageEloScore is passed on to
				// the join request.
				int lastIndex = matches.Count - 1;

				NetworkManager.singleton.matchMaker.JoinMatch (matches [lastIndex].networkId,
				                                              defaultMatchPass, string.Empty, string.Empty, matches [lastIndex].averageEloScore, 0,
				                                              OnJoinInternetMatch);
			} else {
				// With no match to join, this player creates one and becomes the host.
				Debug.Log ("No matches in requested room! Creating an Internet match");
				CreateInternetMatch (defaultMatchName);
			}
		} else {
			Debug.LogError ("Couldn't connect to match maker");
		}
	}

    void OnJoinInternetMatch(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            hostInfo = matchInfo;

            var client = NetworkManager.singleton.StartClient(hostInfo);

			if (client != null)
			{			
				client.RegisterHandler (MsgType.Disconnect, OnDisconnectClient);			
				client.RegisterHandler (MsgType.Error, OnErrorClient);
			}
			isHost = false;
        }
        else
        {
            Debug.LogError("Join match failed");
        }
    }

    #endregion



    public void DisconnectFromNetwork()
    {
		print ("DISCONNECT");
		print (hostInfo);
		print (NetworkManager.singleton.matchMaker);

		// Without match info or a matchmaker there is nothing to leave, so it goes straight to the
		// map.
		if ((hostInfo == null) || (NetworkManager.singleton.matchMaker == null)) {
			canvas.GetComponent<UIPopups>().goToMap();
		} else {
			if (isHost) {
				// Lets OnMatchDestroy know that this leave was requested and should end on the
				// map.
				destroyMatch = true;
				NetworkManager.singleton.matchMaker.DestroyMatch(hostInfo.networkId, 0, OnMatchDestroy);
			} else {
				// A client only drops its own node; OnMatchDropConnection then stops networking
				// and returns to the map.
				NetworkManager.singleton.matchMaker.DropConnection(hostInfo.networkId, hostInfo.nodeId, 0, OnMatchDropConnection);
			}
		}
    }

    public void OnMatchDropConnection(bool success, string extendedInfo)
    {
		print ("DROP CONN");
		print (success);
		print (extendedInfo);

		NetworkManager.singleton.StopMatchMaker ();
		NetworkManager.singleton.StopHost ();
        NetworkManager.singleton.StopServer();

		canvas.GetComponent<UIPopups> ().goToMap ();
    }

    public void OnMatchDestroy(bool success, string extendedInfo)
    {
		print ("DESTROYS CONN");
		print (success);
		print (extendedInfo);



        // Stops matchmaking, client and server together so no networking state lingers after the
        // match is gone.
        NetworkManager.singleton.StopMatchMaker();
        NetworkManager.singleton.StopClient();
        NetworkManager.singleton.StopServer();
		if (destroyMatch) {
			canvas.GetComponent<UIPopups> ().goToMap ();

		}
    }


	public void OnErrorClient(NetworkMessage netMsg)
	{

		print ("Client connection error! ");

        if (hasWon == 0) {
		canvas.GetComponent<UIPopups> ().animateDisconnectPopup ();
        }
	}

	public void OnDisconnectClient(NetworkMessage netMsg)
	{

		print ("Client disconnected! ");

        if (hasWon == 0) {
		canvas.GetComponent<UIPopups> ().animateDisconnectPopup ();
        }
	}


}
