/*
 * Runs a checkpoint that the player buys by watching a rewarded Unity Ads video. Entering its
 * trigger shows a floating bubble button on the Canvas after 0.75 s, and clicking it opens the
 * checkpoint popup through UIPopups. WatchVideo plays the ad with HandleShowResult as its
 * callback. A finished video saves the checkpoint in PlayerPrefs, locks in collected items, sets
 * the player's initialPosition and initialDirection, and bumps achievement counters. Instances
 * share state through scene-prefixed PlayerPrefs keys and the Canvas child named CheckpointBubble.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Translation;

public class Checkpoints : MonoBehaviour
{
	public int checkpointId;
	public bool activated = false;
	/// <summary>
	/// Set while the player stands in the trigger; showBubble checks it, so leaving during the 0.75
	/// s delay cancels the bubble.
	/// </summary>
	bool playerIsOnCheckpoint = false;

	bool enableTestMode = false;
	string androidGameId = "YOUR_ANDROID_GAME_ID";
	string iosGameId = "YOUR_IOS_GAME_ID";
	public string zoneId = "rewardedVideo";

	public int direction = 1;
	string checkpointStoredString = string.Empty;
	string checkpointProblemsString = string.Empty;
	GameObject popupButton;
	GameObject instantiatedPopupButton;

	void Start(){
		var trans = TranslationEngine.Instance.Trans;
		checkpointStoredString = trans["checkpoint-stored"];
		checkpointProblemsString = trans["checkpoint-stored-error"];
		string gameId = androidGameId;

		// Ads setup stops early on an empty id or an unsupported platform. Initialize is called
		// only if the shared Advertisement state is not yet initialized, so many checkpoints in
		// one scene do not initialize it again.
		if (string.IsNullOrEmpty (gameId)) {
			Debug.LogError ("Failed to initialize Unity Ads. Game ID is null or empty.");
			return;
		}

		if (!Advertisement.isSupported) {
			Debug.LogWarning ("Unable to initialize Unity Ads. Platform not supported.");
			return;
		}

		if (!Advertisement.isInitialized) {
			Debug.Log (string.Format ("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, (this.enableTestMode ? "enabled" : "disabled")));		
			Advertisement.Initialize (gameId, enableTestMode);
		} else {
			Debug.Log("Unity Ads is already initialized.");
		}
	}

	void Update() {
	}

	public void WatchVideo () {
		// An empty zone id is turned into null before it reaches Advertisement.Show.
		if (string.IsNullOrEmpty (zoneId))
			zoneId = null;

		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResult;
		// Event names join the Canvas level with this checkpoint's id; for example, level 3 and
		// checkpoint 2 give ShowCheckpointAdLevel3Checkpoint2.
		var eventName = "ShowCheckpointAdLevel" + GameObject.Find("Canvas").GetComponent<UIControls> ().level + "Checkpoint" + checkpointId;
		Dictionary<string, object> eventValues = new Dictionary<string, object>();
		eventValues.Add("user", SystemInfo.deviceUniqueIdentifier);
		Analytics.CustomEvent(eventName, eventValues);

		Advertisement.Show (zoneId, options);
	}

	public void HandleShowResult (ShowResult result) {
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("Video completed.");
			var eventName = "CompletedCheckpointAdLevel" + GameObject.Find("Canvas").GetComponent<UIControls> ().level + "Checkpoint" + checkpointId;
			Dictionary<string, object> eventValues = new Dictionary<string, object>();
			eventValues.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(eventName, eventValues);

			// The checkpoint stored is the one whose bubble last wrote the aux key, falling back
			// to this instance's id if the key is missing. It becomes selectedCheckpoint, and
			// setting its checkpoint_ flag to 1 stops OnTriggerEnter2D from offering it again.
			int auxInt = PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "auxselectedCheckpoint", checkpointId);
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "selectedCheckpoint", auxInt);
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "checkpoint_" + PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "selectedCheckpoint"), 1);

			storeProgress ();

			// Each finished video bumps three counters. An achievement and its show flag are set
			// only when a counter equals its threshold exactly, so on the 10th, 20th and 60th
			// completion and not after.
			PlayerPrefs.SetInt ("achievement_10_checkpoints_value", PlayerPrefs.GetInt ("achievement_10_checkpoints_value") + 1);
			if (PlayerPrefs.GetInt ("achievement_10_checkpoints_value") == 10) {
				PlayerPrefs.SetInt ("achievement_10_checkpoints", 1);
				PlayerPrefs.SetInt ("achievement_10_checkpoints_show", 1);
			}

			PlayerPrefs.SetInt ("achievement_20_checkpoints_value", PlayerPrefs.GetInt ("achievement_20_checkpoints_value") + 1);
			if (PlayerPrefs.GetInt ("achievement_20_checkpoints_value") == 20) {
				PlayerPrefs.SetInt ("achievement_20_checkpoints", 1);
				PlayerPrefs.SetInt ("achievement_20_checkpoints_show", 1);
			}

			PlayerPrefs.SetInt ("achievement_60_checkpoints_value", PlayerPrefs.GetInt ("achievement_60_checkpoints_value") + 1);
			if (PlayerPrefs.GetInt ("achievement_60_checkpoints_value") == 60) {
				PlayerPrefs.SetInt ("achievement_60_checkpoints", 1);
				PlayerPrefs.SetInt ("achievement_60_checkpoints_show", 1);
			}

			SafePlayerPrefs.Save ();
			// Checkpoint objects are named one above the stored id, so selectedCheckpoint 0 finds
			// Checkpoint1, which is marked activated and plays its child's checkpoint_activated
			// animation.
			GameObject.Find ("Checkpoint" + (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "selectedCheckpoint") + 1)).GetComponent<Checkpoints> ().activated = true;
			GameObject.Find ("Checkpoint" + (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "selectedCheckpoint") + 1)).transform.GetChild(0).GetComponent<Animator> ().Play ("checkpoint_activated");

			// The popup text comes from the translation strings loaded in Start.
			GameObject.Find("Canvas").GetComponent<UIPopups>().storedCheckpointPopup.transform.Find ("Text").GetComponent<Text> ().text = checkpointStoredString;
			GameObject.Find("Canvas").GetComponent<UIPopups>().animateStoredCheckpointPopup();
				 
			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped.");
			var eventNameSkipped = "SkippedCheckpointAdLevel" + GameObject.Find("Canvas").GetComponent<UIControls> ().level + "Checkpoint" + checkpointId;
			Dictionary<string, object> eventValuesSkipped = new Dictionary<string, object>();
			eventValuesSkipped.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(eventNameSkipped, eventValuesSkipped);
			break;
		// A failed video is reported and shows the error text in the same popup used for success.
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			var eventNameFailed = "FailedCheckpointAdLevel" + GameObject.Find("Canvas").GetComponent<UIControls> ().level + "Checkpoint" + checkpointId;
			Dictionary<string, object> eventValuesFailed = new Dictionary<string, object>();
			eventValuesFailed.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(eventNameFailed, eventValuesFailed);

			GameObject.Find("Canvas").GetComponent<UIPopups>().storedCheckpointPopup.transform.Find ("Text").GetComponent<Text> ().text = checkpointProblemsString;
			GameObject.Find("Canvas").GetComponent<UIPopups>().animateStoredCheckpointPopup();
			break;
		}

		// Whatever the result, any open bubble is removed.
		if (GameObject.Find ("CheckpointBubble") != null) {
			Destroy (GameObject.Find ("CheckpointBubble"));
		}
	}

	void ResetToCheckpoint () {
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "Player") {
			// The bubble is offered only if this checkpoint is not yet stored for the scene and no
			// bubble is already open.
			if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "checkpoint_" + checkpointId) == 0 && GameObject.Find("CheckpointBubble") == null){
				playerIsOnCheckpoint = true;
				Invoke ("showBubble", 0.75f);
			}
		}
	}

	void showBubble () {
		// Nothing is shown if the player left the trigger or is dead when the delay ends.
		if (playerIsOnCheckpoint && !GameObject.Find ("Player").GetComponent<NewPlayer>().dead) {
			var eventName = "ShowCheckpointBubbleLevel" + GameObject.Find("Canvas").GetComponent<UIControls> ().level + "Checkpoint" + checkpointId;
			Dictionary<string, object> eventValues = new Dictionary<string, object>();
			eventValues.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(eventName, eventValues);

			// Records which checkpoint offered the bubble, so HandleShowResult can store it after
			// the ad.
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "auxselectedCheckpoint", checkpointId);
			SafePlayerPrefs.Save ();

			RectTransform canvasRect = GameObject.Find ("Canvas").GetComponent<RectTransform> ();
			Vector3 worldPosition = gameObject.transform.position;
			Vector2 viewPortPosition = Camera.main.WorldToViewportPoint (worldPosition);
			// Turns the viewport point into canvas coordinates centred on the canvas middle; with
			// a 1920-wide canvas, viewport x 0.75 gives 0.75 × 1920 − 960 = 480.
			Vector2 objectPos = new Vector2 (viewPortPosition.x * canvasRect.sizeDelta.x - (0.5f * canvasRect.sizeDelta.x), viewPortPosition.y * canvasRect.sizeDelta.y - (0.5f * canvasRect.sizeDelta.y));
			instantiatedPopupButton = Instantiate (popupButton, new Vector3(0, 0, 0), Quaternion.identity);
			// Clicks open the checkpoint popup and send a ClickCheckpointBubble analytics event.
			instantiatedPopupButton.GetComponent<Button> ().onClick.AddListener(() => {GameObject.Find("Canvas").GetComponent<UIPopups>().animateCheckpointPopup(); 
				var eventNameClick = "ClickCheckpointBubbleLevel" + GameObject.Find("Canvas").GetComponent<UIControls> ().level + "Checkpoint" + checkpointId;
				Dictionary<string, object> eventValuesClick = new Dictionary<string, object>();
				eventValuesClick.Add("user", SystemInfo.deviceUniqueIdentifier);
				Analytics.CustomEvent(eventNameClick, eventValuesClick);
			});
			// The 0.6 factors match the 0.6 scale applied below, so the offsets use the bubble's
			// shown size. posY sits 1% of the canvas height above the y the bubble is placed at.
			instantiatedPopupButton.GetComponent<FloatingBubble> ().posY = objectPos.y + instantiatedPopupButton.GetComponent<RectTransform> ().sizeDelta.y * 0.6f + canvasRect.sizeDelta.y * 0.01f;
			instantiatedPopupButton.GetComponent<FloatingBubble> ().cancelAnimation ();
			instantiatedPopupButton.transform.SetParent (GameObject.Find ("Canvas").transform);
			// After SetParent the bubble is the last child, so index childCount − 7 leaves six
			// siblings after it, and those are drawn over it.
			instantiatedPopupButton.transform.SetSiblingIndex (GameObject.Find ("Canvas").transform.childCount - 7);
			// Places the bubble over the checkpoint, shifted right by 0.35 of its shown width.
			instantiatedPopupButton.GetComponent<RectTransform> ().localPosition = new Vector3 (objectPos.x + instantiatedPopupButton.GetComponent<RectTransform> ().sizeDelta.x * 0.6f * 0.35f, objectPos.y + instantiatedPopupButton.GetComponent<RectTransform> ().sizeDelta.y * 0.6f, 0);	
			instantiatedPopupButton.GetComponent<FloatingBubble> ().resetAnimation ();
			instantiatedPopupButton.GetComponent<RectTransform> ().localScale = new Vector3 (0.6f, 0.6f, 0.6f);
			// This name is how every other check in this class finds the bubble.
			instantiatedPopupButton.name = "CheckpointBubble";
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		// The flag clears when any collider leaves, but the bubble is destroyed only when the
		// Player leaves.
		playerIsOnCheckpoint = false;
		if (other.gameObject.tag == "Player") {
			if (GameObject.Find("CheckpointBubble") != null) {
				playerIsOnCheckpoint = false;
				Destroy (GameObject.Find ("CheckpointBubble"));
			}
		}
	}

	void storeProgress () {
		// Scene-prefixed item flags at 1 are raised to 2 for birds 0–2, vuvuzela 0–2 and
		// goldenball 0–3; other values are left alone.
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "birds_" + 0) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "birds_" + 0, 2);
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "birds_" + 1) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "birds_" + 1, 2);
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "birds_" + 2) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "birds_" + 2, 2);

		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "vuvuzela_" + 0) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "vuvuzela_" + 0, 2);
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "vuvuzela_" + 1) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "vuvuzela_" + 1, 2);
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "vuvuzela_" + 2) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "vuvuzela_" + 2, 2);

		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "goldenball_" + 0) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "goldenball_" + 0, 2);
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "goldenball_" + 1) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "goldenball_" + 1, 2);
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "goldenball_" + 2) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "goldenball_" + 2, 2);
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "goldenball_" + 3) == 1)
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "goldenball_" + 3, 2);

		// The respawn point is the stored checkpoint's position lowered by 0.235 on y, keeping the
		// player's z, and this instance's direction becomes the respawn facing.
		GameObject checkpoint = GameObject.Find ("Checkpoint" + (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "selectedCheckpoint") + 1));
		GameObject.Find ("Player").GetComponent<NewPlayer>().initialPosition = new Vector3(checkpoint.transform.position.x, checkpoint.transform.position.y - 0.235f, GameObject.Find ("Player").transform.position.z);
		GameObject.Find ("Player").GetComponent<NewPlayer>().initialDirection = direction;

		SafePlayerPrefs.Save ();
	}
}
