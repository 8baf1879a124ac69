using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZenvoFen;

public class UIPopups : MonoBehaviour {

	private string androidGameId = "<ANDROID_GAME_ID>";
	private string iosGameId = "<IOS_GAME_ID>";
	public string zoneId = "rewardedVideo";

	public bool isMoving = false;
	private bool wasPaused = false;
	private Vector2 savedVelocity;
	private float savedAngularVelocity;
	private float gravityScale;

	public bool animate = false;
	public int animationState = 0;

	public AudioClip popupSound;
	private bool enableTestMode = false;

	private string connectionProblemsString = string.Empty;
	private int numberOfLevels = 3;
	private bool fbMatch = false;
	private string fbOtherId = string.Empty;
	private string fbOtherName = string.Empty;
	private List<object> usersList = new List<object>();

	public GameObject storedCheckpointPopup;
	private GameObject pausePopup;
	private GameObject checkpointPopup;
	private GameObject noLifesPopup;
	private GameObject victoryPopup;
	private GameObject waitingPopup;
	private GameObject disconnectPopup;
	private GameObject lostPopup;
	private GameObject facebookPopup;
	private GameObject facebookDisconnectPopup;
	private GameObject multiplayerPopup;
	private GameObject friendsPopup;
	private GameObject achievementPopup;
	private GameObject japanPopup;
	private GameObject englandPopup;
	private GameObject lastPopup;
	private GameObject tutorialPopup;
	private GameObject trophyPopup;
	private GameObject overlayBackground;
	private GameObject player;
	private GameObject coinsText;
	private GameObject randomButton;
	private GameObject loading;
	private GameObject loadingFB;
	private GameObject usersScrollList;
	private GameObject friendsCell;
	private GameObject selectedPopup;

	private void translatePopups() {
		Translation.Translator translator = TranslationEngine.Instance.Trans;
		if(pausePopup != null) {
			if(pausePopup.transform.Find("Text") != null && pausePopup.transform.Find("Text").GetComponent<UnityEngine.UI.Text>() != null) {
				pausePopup.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = translator["pause-text"];
			}
			GameObject pauseText = pausePopup.transform.Find("Text (1)").gameObject;
			if(pauseText != null) {
				if(pauseText.GetComponent<RectTransform>().sizeDelta.y == 100) {
					pauseText.GetComponent<RectTransform>().sizeDelta = new Vector2(pauseText.GetComponent<RectTransform>().sizeDelta.x, 101);
				}
			}
		}

		if(checkpointPopup != null) {
			GameObject checkpointPopupText = checkpointPopup.transform.Find("Text (1)").gameObject;
			if(checkpointPopupText != null) {
				if(checkpointPopupText.GetComponent<RectTransform>().sizeDelta.y == 100) {
					checkpointPopupText.GetComponent<RectTransform>().sizeDelta = new Vector2(checkpointPopupText.GetComponent<RectTransform>().sizeDelta.x, 101);
				}
			}
		}

		if(noLifesPopup != null) {
			GameObject noLifesPopupText = noLifesPopup.transform.Find("Text (1)").gameObject;
			if(noLifesPopupText != null) {
				if(noLifesPopupText.GetComponent<RectTransform>().sizeDelta.y == 100) {
					noLifesPopupText.GetComponent<RectTransform>().sizeDelta = new Vector2(noLifesPopupText.GetComponent<RectTransform>().sizeDelta.x, 101);
				}
			}

			GameObject watchVideoButton = noLifesPopup.transform.Find("WatchVideo (1)").gameObject;
			if(watchVideoButton != null) {
				watchVideoButton.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().resizeTextForBestFit = true;
				watchVideoButton.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().resizeTextMinSize = 45;
				watchVideoButton.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().resizeTextMaxSize = 60;
			}
		}

		if(storedCheckpointPopup != null) {
			GameObject storedCheckpointPopupText = storedCheckpointPopup.transform.Find("Text (1)").gameObject;
			if(storedCheckpointPopupText != null) {
				if(storedCheckpointPopupText.GetComponent<RectTransform>().sizeDelta.y == 100) {
					storedCheckpointPopupText.GetComponent<RectTransform>().sizeDelta = new Vector2(storedCheckpointPopupText.GetComponent<RectTransform>().sizeDelta.x, 101);
				}
			}
		}

		if(victoryPopup != null) {
			GameObject victoryPopupText = victoryPopup.transform.Find("Text (1)").gameObject;
			if(victoryPopupText != null) {
				if(victoryPopupText.GetComponent<RectTransform>().sizeDelta.y == 100) {
					victoryPopupText.GetComponent<RectTransform>().sizeDelta = new Vector2(victoryPopupText.GetComponent<RectTransform>().sizeDelta.x, 101);
				}
			}

			GameObject victoryPopupText2 = victoryPopup.transform.Find("Text (2)").gameObject;
			if(victoryPopupText2 != null) {
				if(victoryPopupText2.GetComponent<RectTransform>().sizeDelta.y == 100) {
					victoryPopupText2.GetComponent<RectTransform>().sizeDelta = new Vector2(victoryPopupText2.GetComponent<RectTransform>().sizeDelta.x, 101);
				}
			}
		}
	}

	private void Start() {
		if(SceneManager.GetActiveScene().name.Contains("Level")) {
			translatePopups();
		}
		Translation.Translator translator = TranslationEngine.Instance.Trans;
		connectionProblemsString = translator["checkpoint-stored-error"];

		if(pausePopup != null) {
			GameObject button = pausePopup.transform.Find("ToMap (1)").gameObject;
			if(button != null) {
				button.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().resizeTextForBestFit = true;
				button.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().resizeTextMinSize = 90;
				button.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().resizeTextMaxSize = 118;
				button.transform.GetChild(0).gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(20, 19);
				button.transform.GetChild(0).gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(-20, 19);
			}
		}

		if(GetComponent<EasyFBMaster>() == null) {
			gameObject.AddComponent<EasyFBMaster>();
		}

		string appId = null;
#if UNITY_EDITOR
		appId = androidGameId;
#elif UNITY_IOS
		appId = iosGameId;
#elif UNITY_ANDROID
			appId = androidGameId;
#endif

		if (string.IsNullOrEmpty(appId)) {
			Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
		} else if (!Advertisement.isSupported) {
			Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
		} else if (!Advertisement.isInitialized) {
			Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", appId, enableTestMode ? "enabled" : "disabled"));
			Advertisement.Initialize(appId, enableTestMode);
		} else {
			Debug.Log("Unity Ads is already initialized.");
		}
	}

	void Update() {

	}

	private void animatePopup(GameObject popup) {
		overlayBackground.SetActive(true);
		if(!animate) {
			if(victoryPopup != null && popup.name == victoryPopup.name) {
				LeanTween.move(popup.GetComponent<RectTransform>(), new Vector2(0, 0), 0.4f).setDelay(0.2f).setEaseInOutBack().setOnComplete(animateVictoryCoins);
			}
			if(pausePopup != null && popup.name == pausePopup.name) {
				LeanTween.move(popup.GetComponent<RectTransform>(), new Vector2(0, 0), 0.4f).setDelay(0.2f).setEaseInOutBack().setUseEstimatedTime(true);
			} else {
				LeanTween.move(popup.GetComponent<RectTransform>(), new Vector2(0, 0), 0.4f).setDelay(0.2f).setEaseInOutBack();
			}
		} else {
			selectedPopup = popup;
			animationState = 0;
			Invoke("animateWithoutUpdate", 0.2f);
		}
	}

	private void animateVictoryCoins() {
		if(GameObject.Find("NetworkManager") != null) {
			return;
		}

		int totalCoins = PlayerPrefs.GetInt("rewardedCoins");
		if(coinsText != null)
			LeanTween.value(coinsText, float.Parse(coinsText.GetComponent<Text>().text), totalCoins * 1f, 2.5f).setOnUpdate((float val) => {
			coinsText.GetComponent<Text>().text = string.Empty + (int)val;
		});

		if(PlayerPrefs.GetInt("tempCoin0", 0) == 1) {
			GameObject goldenBall0 = GameObject.Find("VictoryGoldenBall0");
			if(goldenBall0 != null) {
				int originalIndex = goldenBall0.transform.GetSiblingIndex();
				goldenBall0.transform.SetAsLastSibling();
				goldenBall0.transform.localScale = new Vector2(2, 2);
				LeanTween.alpha(goldenBall0.GetComponent<RectTransform>(), 1, 0.4f);
				LeanTween.scale(goldenBall0, new Vector3(0.98f, 0.98f, 0.98f), 0.4f).setOnComplete(() => {
					goldenBall0.transform.SetSiblingIndex(originalIndex);
				}).setEaseInOutBack();
			}
		} else if(PlayerPrefs.GetInt("tempCoin0", 0) == 2) {
			GameObject goldenBall0 = GameObject.Find("VictoryGoldenBall0");
			if(goldenBall0 != null) {
				LeanTween.alpha(goldenBall0.GetComponent<RectTransform>(), 1, 0.4f);
			}
		} else {
			GameObject goldenBall0 = GameObject.Find("VictoryGoldenBall0");
			if(goldenBall0 != null) {
				LeanTween.alpha(goldenBall0.GetComponent<RectTransform>(), 0.3529412f, 0.4f);
			}
		}

		if(PlayerPrefs.GetInt("tempCoin1", 0) == 1) {
			GameObject goldenBall1 = GameObject.Find("VictoryGoldenBall1");
			if(goldenBall1 != null) {
				int originalIndex = goldenBall1.transform.GetSiblingIndex();
				goldenBall1.transform.SetAsLastSibling();
				goldenBall1.transform.localScale = new Vector2(2, 2);
				LeanTween.alpha(goldenBall1.GetComponent<RectTransform>(), 1, 0.4f).setDelay(0.4f);
				LeanTween.scale(goldenBall1, new Vector3(1.1f, 1.1f, 1.1f), 0.4f).setOnComplete(() => {
					goldenBall1.transform.SetSiblingIndex(originalIndex);
				}).setDelay(0.4f).setEaseInOutBack();
			}
		} else if(PlayerPrefs.GetInt("tempCoin1", 0) == 2) {
			GameObject goldenBall1 = GameObject.Find("VictoryGoldenBall1");
			if(goldenBall1 != null) {
				LeanTween.alpha(goldenBall1.GetComponent<RectTransform>(), 1, 0.4f).setDelay(0.4f);
			}
		} else {
			GameObject goldenBall1 = GameObject.Find("VictoryGoldenBall1");
			if(goldenBall1 != null) {
				LeanTween.alpha(goldenBall1.GetComponent<RectTransform>(), 0.3529412f, 0.3f).setDelay(0.4f);
			}
		}

		if(PlayerPrefs.GetInt("tempCoin2", 0) == 1) {
			GameObject goldenBall2 = GameObject.Find("VictoryGoldenBall2");
			if(goldenBall2 != null) {
				int originalIndex = goldenBall2.transform.GetSiblingIndex();
				goldenBall2.transform.SetAsLastSibling();
				goldenBall2.transform.localScale = new Vector2(2, 2);
				LeanTween.alpha(goldenBall2.GetComponent<RectTransform>(), 1, 0.4f).setDelay(0.8f);
				LeanTween.scale(goldenBall2, new Vector3(0.98f, 0.98f, 0.98f), 0.4f).setOnComplete(() => {
					goldenBall2.transform.SetSiblingIndex(originalIndex);
				}).setEaseInBounce().setDelay(0.8f).setEaseInOutBack();
			}
		} else if(PlayerPrefs.GetInt("tempCoin2", 0) == 2) {
			GameObject goldenBall2 = GameObject.Find("VictoryGoldenBall2");
			if(goldenBall2 != null) {
				LeanTween.alpha(goldenBall2.GetComponent<RectTransform>(), 1, 0.4f).setDelay(0.8f);
			}
		} else {
			GameObject goldenBall2 = GameObject.Find("VictoryGoldenBall2");
			if(goldenBall2 != null) {
				LeanTween.alpha(goldenBall2.GetComponent<RectTransform>(), 0.3529412f, 0.4f).setDelay(0.8f);
			}
		}
	}

	public void animateDisconnectPopup() {
		animatePopup(disconnectPopup);
	}

	public void animateLostPopup() {
		animatePopup(lostPopup);
	}

	public void animateWaitingPopup() {
		animatePopup(waitingPopup);

	}

	public void animateVictoryPopup() {
		animatePopup(victoryPopup);
	}

	public void animateFacebookPopup() {
		animatePopup(facebookPopup);
	}

	public void animateFacebookDisconnectPopup() {
		animatePopup(facebookDisconnectPopup);
	}

	public void animateMultiplayerPopup() {
		if(randomButton != null) {
			randomButton.GetComponent<Button>().interactable = true;
		}
		animatePopup(multiplayerPopup);
	}

	public void animateFriendsPopup() {
		loadingFB.GetComponent<Text>().text = TranslationEngine.Instance.Trans["shop-loading"];
		loadingFB.SetActive(true);

		animatePopup(friendsPopup);
	}

	public void CancelMultiplayerPopup() {
		player.GetComponent<SpriteRenderer>().sortingOrder = 0;
		hidePopup(multiplayerPopup);

		Invoke("showPlayerAndClouds", 0.25f);

		LeanTween.move(multiplayerPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0.5f);
	}

	public void CancelFriendsPopup() {
		player.GetComponent<SpriteRenderer>().sortingOrder = 0;
		hidePopup(friendsPopup);

		Invoke("showPlayerAndClouds", 0.25f);

		LeanTween.move(friendsPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0.5f);
	}

	public void CancelDisconnectPopup() {
		hidePopup(disconnectPopup);

		LeanTween.move(disconnectPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0.5f);
	}

	public void CancelLostPopup() {
		hidePopup(lostPopup);

		LeanTween.move(lostPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0.5f);
	}

	public void CancelWaitingPopup() {
		hidePopup(waitingPopup);

		LeanTween.move(waitingPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0.5f);
	}

	public void showPlayerAndClouds() {
		if(GameObject.Find("Canvas").GetComponent<Map>() != null) {
			GameObject.Find("Canvas").GetComponent<Map>().player.GetComponent<SpriteRenderer>().sortingOrder = 1;
			LeanTween.alpha(GameObject.Find("Canvas").GetComponent<Map>().clouds1, 1, 0.01f);
			LeanTween.alpha(GameObject.Find("Canvas").GetComponent<Map>().clouds2, 1, 0.01f);
			LeanTween.alpha(GameObject.Find("Canvas").GetComponent<Map>().clouds3, 1, 0.01f);
			GameObject.Find("Canvas").GetComponent<Map>().clouds1.GetComponent<SpriteRenderer>().sortingOrder = 2;
			GameObject.Find("Canvas").GetComponent<Map>().clouds2.GetComponent<SpriteRenderer>().sortingOrder = 2;
			GameObject.Find("Canvas").GetComponent<Map>().clouds3.GetComponent<SpriteRenderer>().sortingOrder = 2;
		}
	}

	public void CancelFacebookPopup() {
		player.GetComponent<SpriteRenderer>().sortingOrder = 0;
		hidePopup(facebookPopup);

		Invoke("showPlayerAndClouds", 0.25f);

		LeanTween.move(facebookPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0.5f);
	}

	public void CancelFacebookDisconnectPopup() {
		player.GetComponent<SpriteRenderer>().sortingOrder = 0;
		hidePopup(facebookDisconnectPopup);

		Invoke("showPlayerAndClouds", 0.25f);

		LeanTween.move(facebookDisconnectPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0.5f);
	}

	public void animateAchievementPopup() {
		animatePopup(achievementPopup);
	}

	public void CancelAchievement() {
		player.GetComponent<SpriteRenderer>().sortingOrder = 0;
		hidePopup(achievementPopup);

		Invoke("showPlayerAndClouds", 0.25f);
		Invoke("checkSubmission", 0.3f);
	}

	public void checkSubmission() {
		GetComponent<Map>().checkSubmission();
	}

	public void CancelCheckpointPopup() {
		string eventName = "CancelCheckpointPopupLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level + "Checkpoint" + PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "selectedCheckpoint", 1);
		Analytics.CustomEvent(eventName, new Dictionary<string, object> {
			{
				"user",
				SystemInfo.deviceUniqueIdentifier
			}
		});
		hidePopup(checkpointPopup);
	}

	public void CancelJapanPopup() {
		hidePopup(japanPopup);
	}

	public void CancelEnglandPopup() {
		hidePopup(englandPopup);
	}

	public void showLastPopup() {
		animatePopup(lastPopup);
	}

	public void CancelLastPopup() {
		hidePopup(lastPopup);
	}

	public void CancelTrophyPopup() {
		hidePopup(trophyPopup);
		Invoke("ShowTrophyPopups", 0.25f);
	}

	public void ShowTrophyPopups() {
		GetComponent<TrophyRoom>().ShowPopups();
	}

	public void animateJapanClouds() {
		GetComponent<Map>().animateJapan();
	}

	public void CancelStoredCheckpointPopup() {
		if(PlayerPrefs.GetInt("lifes") == 0) {
			goToMap();
		} else {
			hidePopup(storedCheckpointPopup);
		}
	}

	public void animateStoredCheckpointPopup() {
		LeanTween.move(checkpointPopup.GetComponent<RectTransform>(), new Vector2(0, -1610), 0.4f).setDelay(0f).setEaseInOutBack();
		LeanTween.move(storedCheckpointPopup.GetComponent<RectTransform>(), new Vector2(0, 0), 0.4f).setDelay(0.6f).setEaseInOutBack();
	}

	public void FakeCheckpointTutorial() {
		GameObject.Find("Checkpoint1").GetComponent<Checkpoints>().HandleShowResult(ShowResult.Finished);
	}

	public void animateNoLifesPopup() {
		if(player != null) {
			player.SetActive(false);
			if(GameObject.Find("Canvas").GetComponent<Map>() != null) {
				GameObject.Find("Canvas").GetComponent<Map>().player.SetActive(false);
				GameObject.Find("Canvas").GetComponent<Map>().clouds1.SetActive(false);
				GameObject.Find("Canvas").GetComponent<Map>().clouds2.SetActive(false);
				GameObject.Find("Canvas").GetComponent<Map>().clouds3.SetActive(false);

				showPlayerAndClouds();
			}
		}

		if(GameObject.Find("Canvas").GetComponent<Map>() == null) {
			long oldTicks = (DateTime.Now.AddHours(2).AddMinutes(2)).Ticks;
			try {
				oldTicks = System.Convert.ToInt64(PlayerPrefs.GetString("no_lives_time"));
			} catch(System.Exception e) {
				oldTicks = (DateTime.Now.AddHours(2).AddMinutes(2)).Ticks;
			}

			// Hours since the last video (the fallback, ahead of now, stands for never watched).
			if((new TimeSpan(Math.Abs(oldTicks - DateTime.Now.Ticks)).TotalHours) >= 2) {
				if(noLifesPopup.transform.Find("WatchVideo") != null) {
					noLifesPopup.transform.Find("WatchVideo").GetComponent<RectTransform>().anchoredPosition = new Vector2(-382, noLifesPopup.transform.Find("WatchVideo").GetComponent<RectTransform>().anchoredPosition.y);
					noLifesPopup.transform.GetChild(noLifesPopup.transform.childCount - 1).GetComponent<RectTransform>().anchoredPosition = new Vector2(240, noLifesPopup.transform.GetChild(noLifesPopup.transform.childCount - 1).GetComponent<RectTransform>().anchoredPosition.y);
					noLifesPopup.transform.GetChild(noLifesPopup.transform.childCount - 1).gameObject.SetActive(true);
				}
			} else {
				noLifesPopup.transform.Find("WatchVideo").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, noLifesPopup.transform.Find("WatchVideo").GetComponent<RectTransform>().anchoredPosition.y);
				noLifesPopup.transform.GetChild(noLifesPopup.transform.childCount - 1).gameObject.SetActive(false);
			}
		}

		animatePopup(noLifesPopup);
	}

	public void CancelNoLifesPopup() {
		hidePopup(noLifesPopup);
	}

	public void hidePopup(GameObject popup) {
		if(!animate) {
			LeanTween.move(popup.GetComponent<RectTransform>(), new Vector2(0, -1610), 0.2f).setDelay(0).setEaseInOutBack().setOnComplete(hideOverlay);
		} else {
			selectedPopup = popup;
			animationState = 1;
			animateWithoutUpdate();
		}
	}

	public void hideOverlay() {
		overlayBackground.SetActive(false);
		if(victoryPopup != null) {
			LeanTween.move(victoryPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(pausePopup != null) {
			LeanTween.move(pausePopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(checkpointPopup != null) {
			LeanTween.move(checkpointPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(storedCheckpointPopup != null) {
			LeanTween.move(storedCheckpointPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(japanPopup != null) {
			LeanTween.move(japanPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(englandPopup != null) {
			LeanTween.move(englandPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(lastPopup != null) {
			LeanTween.move(lastPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(facebookPopup != null) {
			LeanTween.move(facebookPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(multiplayerPopup != null) {
			LeanTween.move(multiplayerPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(facebookDisconnectPopup != null) {
			LeanTween.move(facebookDisconnectPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(achievementPopup != null) {
			LeanTween.move(achievementPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}

		if(noLifesPopup != null) {
			LeanTween.move(noLifesPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(tutorialPopup != null) {
			LeanTween.move(tutorialPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(trophyPopup != null) {
			LeanTween.move(trophyPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(waitingPopup != null) {
			LeanTween.move(waitingPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(disconnectPopup != null) {
			LeanTween.move(disconnectPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(lostPopup != null) {
			LeanTween.move(lostPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}
		if(friendsPopup != null) {
			LeanTween.move(friendsPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0);
		}

		if(player != null) {
			player.SetActive(true);
			if(GameObject.Find("Canvas").GetComponent<Map>() != null) {
				GameObject.Find("Canvas").GetComponent<Map>().player.SetActive(true);
				GameObject.Find("Canvas").GetComponent<Map>().clouds1.SetActive(true);
				GameObject.Find("Canvas").GetComponent<Map>().clouds2.SetActive(true);
				GameObject.Find("Canvas").GetComponent<Map>().clouds3.SetActive(true);

				showPlayerAndClouds();
			}
		}
	}

	public void nextStage() {
		Time.timeScale = 1;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void goToMap() {
		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0) {
			GetComponent<AudioSource>().Play();
		}
		Time.timeScale = 1;
		GameObject networkManager = GameObject.Find("NetworkManager");
		if(networkManager == null) {
			if(!SceneManager.GetActiveScene().name.ToLower().Contains("tutorial")) {
				PlayerPrefs.SetInt("currentLevel", PlayerPrefs.GetInt("currentLevel") > 15 ?
					PlayerPrefs.GetInt("currentLevel") > 30 ?
						GameObject.Find("Canvas").GetComponent<UIControls>().level + 2 :
						GameObject.Find("Canvas").GetComponent<UIControls>().level + 1
					: GameObject.Find("Canvas").GetComponent<UIControls>().level);
				SafePlayerPrefs.Save();
			}
		}
		SceneManager.LoadScene("Menu");
	}

	public void stageWon() {
		Time.timeScale = 1;
		if(!SceneManager.GetActiveScene().name.ToLower().Contains("tutorial")) {
			PlayerPrefs.SetInt("currentLevel", PlayerPrefs.GetInt("currentLevel") > 15 ?
					PlayerPrefs.GetInt("currentLevel") > 30 ?
						GameObject.Find("Canvas").GetComponent<UIControls>().level + 2 :
						GameObject.Find("Canvas").GetComponent<UIControls>().level + 1
					: GameObject.Find("Canvas").GetComponent<UIControls>().level);
		}
		PlayerPrefs.SetInt("celebrate", 1);
		PlayerPrefs.SetInt("afterTutorial", 1);
		SafePlayerPrefs.Save();
		SceneManager.LoadScene("Menu");
	}

	public void lookForMatch() {
		loading.SetActive(true);
		if(randomButton != null) {
			randomButton.GetComponent<Button>().interactable = false;
		}
		fbMatch = false;
		fbOtherId = string.Empty;

		GameData.MultiPlayerRoom = "SLF";
		GameData.MultiPlayerPass = "<MATCH_PASSWORD>";
		GameData.MultiPlayerRivalName = string.Empty;
		GameData.MultiPlayerName = string.Empty;

		NetworkManager.singleton.SetMatchHost("eu1-mm.unet.unity3d.com", NetworkManager.singleton.matchPort, true);
		FindInternetMatch("SLF");
	}

	public void FindInternetMatch(string matchName) {
		NetworkManager.singleton.StopMatchMaker();
		NetworkManager.singleton.StartMatchMaker();

		NetworkManager.singleton.matchMaker.ListMatches(0, 10, matchName, false, 0, 0, OnInternetMatchList);
	}

	private void OnInternetMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches) {
		if(success) {
			if(matches.Count != 0) {
				print("THERE IS A MATCH");
				goToLevelMultiplayer(matches[matches.Count - 1].averageEloScore);
			} else {
				chooseRandomMultiplayerLevel();
			}
		} else {
			chooseRandomMultiplayerLevel();
		}
	}

	public void chooseRandomMultiplayerLevel() {
		int randomLevel = UnityEngine.Random.Range(1, numberOfLevels + 1);
		print("THERE IS NO MATCH " + randomLevel);
		if(fbMatch) {
			GameData.MultiPlayerRoom = PlayerPrefs.GetString("fb_id");
			GameData.MultiPlayerPass = fbOtherId;
			GameData.MultiPlayerRivalName = fbOtherName;
			GameData.MultiPlayerName = PlayerPrefs.GetString("fb_name");

			sendFacebookNotification();
			goToLevelMultiplayer(randomLevel);
		} else {
			goToLevelMultiplayer(randomLevel);
		}
	}

	public void sendFacebookNotification() {
		string notificationMessage = GameData.MultiPlayerName + " is challenging you to play on 1 vs 1 level in Street League";
		List<string> receivers = new List<string>();
		receivers.Add(fbOtherId);

		FB.AppRequest(notificationMessage, receivers, null, null, null, "", "Challenge your friend", delegate (IAppRequestResult result) {
			Debug.Log(result.RawResult);
		});
	}

	public void goToLevelMultiplayer(int level) {
		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0) {
			GetComponent<AudioSource>().Play();
		}
		GameObject backgroundMusicObject = GameObject.Find("CoverBackgroundMusic");
		if(backgroundMusicObject != null) {
			Destroy(backgroundMusicObject);
		}
		GameObject backgroundMusicObject2 = GameObject.Find("MapBackgroundMusic");
		if(backgroundMusicObject2 != null) {
			Destroy(backgroundMusicObject2);
		}

		if(level == 0) {
			level = 1;
		} else if(level > numberOfLevels) {
			level = UnityEngine.Random.Range(1, numberOfLevels + 1);
		}
		SceneManager.LoadScene("LevelMultiplayer" + level);
	}

	public void unpause() {
		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0) {
			GetComponent<AudioSource>().Play();
		}
		unpauseDelay();
		hidePopup(pausePopup);
	}

	public void unpauseDelay() {
		Time.timeScale = 1;
		if(GameObject.Find("ManholeCover") != null) {
			GameObject.Find("ManholeCover").GetComponent<Platform>().pause = false;
		}
		if(GameObject.Find("ManholeCover (2)") != null) {
			GameObject.Find("ManholeCover (2)").GetComponent<Platform>().pause = false;
		}
		if(GameObject.Find("ManholeCover (3)") != null) {
			GameObject.Find("ManholeCover (3)").GetComponent<Platform>().pause = false;
		}
		if(GameObject.Find("ManholeCover (4)") != null) {
			GameObject.Find("ManholeCover (4)").GetComponent<Platform>().pause = false;
		}
		if(GameObject.Find("ManholeCover (1)") != null) {
			GameObject.Find("ManholeCover (1)").GetComponent<Platform>().pause = false;
		}
	}

	public void pause() {
		pauseElements();
		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0) {
			GetComponent<AudioSource>().Play();
		}
		animatePopup(pausePopup);
	}

	public void pauseElements() {
		if(GameObject.Find("ManholeCover") != null) {
			GameObject.Find("ManholeCover").GetComponent<Platform>().pause = true;
		}
		if(GameObject.Find("ManholeCover (2)") != null) {
			GameObject.Find("ManholeCover (2)").GetComponent<Platform>().pause = true;
		}
		if(GameObject.Find("ManholeCover (3)") != null) {
			GameObject.Find("ManholeCover (3)").GetComponent<Platform>().pause = true;
		}
		if(GameObject.Find("ManholeCover (4)") != null) {
			GameObject.Find("ManholeCover (4)").GetComponent<Platform>().pause = true;
		}
		if(GameObject.Find("ManholeCover (1)") != null) {
			GameObject.Find("ManholeCover (1)").GetComponent<Platform>().pause = true;
		}

		Time.timeScale = 0;
	}

	public void resetMap() {
		string eventName = "ResetLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
		Analytics.CustomEvent(eventName, new Dictionary<string, object> {
			{
				"user",
				SystemInfo.deviceUniqueIdentifier
			}
		});

		for(int i = 0;i < 5;i++) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "checkpoint_" + System.Convert.ToString(i), 0);
		}

		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "selectedCheckpoint", -1);
		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0) {
			GetComponent<AudioSource>().Play();
		}

		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_" + 0, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_" + 0, 0);

		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_" + 1, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_" + 1, 0);

		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_" + 2, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_" + 2, 0);

		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + 0, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + 1, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + 2, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + 3, 0);

		SafePlayerPrefs.Save();
		LeanTween.cancelAll();
		Time.timeScale = 1;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void animateCheckpointPopup() {
		animatePopup(checkpointPopup);
	}

	public void animateTutorialPopup() {
		animatePopup(tutorialPopup);
	}

	public void animateJapanPopup() {
		animatePopup(japanPopup);
	}

	public void animateEnglandPopup() {
		animatePopup(englandPopup);
	}

	public void animateLastPopup() {
		animatePopup(lastPopup);
	}

	public void animateTrophyPopup() {
		animatePopup(trophyPopup);
	}

	public void animateWithoutUpdate() {
		getNewPosition();
		if(animate) {
			Invoke("animateWithoutUpdate", 0.0166666666666667f);
		}
	}

	public void getNewPosition() {
		switch(animationState) {
			case 0:
				selectedPopup.GetComponent<RectTransform>().position = new Vector3(0, selectedPopup.GetComponent<RectTransform>().position.y - 80.5f, selectedPopup.GetComponent<RectTransform>().position.z);
				if(selectedPopup.GetComponent<RectTransform>().position.y <= 0) {
					animate = false;
					selectedPopup.GetComponent<RectTransform>().position = new Vector3(0, 0, selectedPopup.GetComponent<RectTransform>().position.z);
				}
				break;
			case 1:
				selectedPopup.GetComponent<RectTransform>().localPosition = new Vector3(0, selectedPopup.GetComponent<RectTransform>().localPosition.y - 80.5f, selectedPopup.GetComponent<RectTransform>().localPosition.z);
				if(selectedPopup.GetComponent<RectTransform>().localPosition.y <= -1610) {
					animate = false;
					selectedPopup.GetComponent<RectTransform>().localPosition = new Vector3(0, -1610, selectedPopup.GetComponent<RectTransform>().localPosition.z);
					hideOverlay();
				}
				break;
		}
	}

	public void toggleInvincible() {
		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0) {
			GetComponent<AudioSource>().Play();
		}
		GameObject.Find("Player").GetComponent<NewPlayer>().toggleInvincible();
	}

	public void toggleTime() {
		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0) {
			GetComponent<AudioSource>().Play();
		}
		GameObject.Find("Player").GetComponent<NewPlayer>().toggleTime();
	}

	public string ScreenshotName = "screenshot.png";

	public void ShareScreenshotWithText(string text) {
		string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
		if(File.Exists(screenShotPath)) {
			File.Delete(screenShotPath);
		}

		ScreenCapture.CaptureScreenshot(ScreenshotName);

		StartCoroutine(delayedShare(screenShotPath, text));
	}

	private IEnumerator delayedShare(string screenShotPath, string text) {
		while(!File.Exists(screenShotPath)) {
			yield return new WaitForSeconds(0.05f);
		}

		NativeShare.Share(text, screenShotPath, "", "", "image/png", true, "");

		string eventName = "Share" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
		Analytics.CustomEvent(eventName, new Dictionary<string, object> {
			{
				"user",
				SystemInfo.deviceUniqueIdentifier
			}
		});
	}

	public void ShareLink() {
		string eventName = "PreFacebookShare" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
		Analytics.CustomEvent(eventName, new Dictionary<string, object> {
			{
				"user",
				SystemInfo.deviceUniqueIdentifier
			}
		});
		if(FB.IsLoggedIn) {
			string eventName2 = "FacebookShare" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
			Analytics.CustomEvent(eventName2, new Dictionary<string, object> {
				{
					"user",
					SystemInfo.deviceUniqueIdentifier
				}
			});
			string imagePath = "zt5iKvrBlY";
			switch(GetComponent<UIControls>().level) {
				case 2:
					imagePath = "oSX0iFxxfp";
					break;
				case 3:
					imagePath = "Nqyh7IuPAI";
					break;
				case 4:
					imagePath = "6vIqeVPK2p";
					break;
				case 5:
					imagePath = "SsjHUCjiZL";
					break;
				case 6:
					imagePath = "9AdYB0hQTB";
					break;
				case 7:
					imagePath = "pOcJKmOltI";
					break;
				case 8:
					imagePath = "TvEgRIga6L";
					break;
				case 9:
					imagePath = "exD0Z1LwJP";
					break;
				case 10:
					imagePath = "00YyNmeIem";
					break;
				case 11:
					imagePath = "Aqig1QYa4M";
					break;
				case 12:
					imagePath = "SvEyGsmlU9";
					break;
				case 13:
					imagePath = "6DdJFYNVGh";
					break;
				case 14:
					imagePath = "AnZctzNlEt";
					break;
				case 15:
					imagePath = "3Nc942uPal";
					break;
				case 16:
					imagePath = "TOlFEVwe0o";
					break;
				case 17:
					imagePath = "BwfzjQXQRS";
					break;
				case 18:
					imagePath = "ukVOFjntiC";
					break;
				case 19:
					imagePath = "MgNUqri4Nu";
					break;
				case 20:
					imagePath = "ylzNF65yKl";
					break;
				case 21:
					imagePath = "xOLBblf8Fd";
					break;
				case 22:
					imagePath = "S9oKLWzF7t";
					break;
				case 23:
					imagePath = "r5E7UJF5VP";
					break;
				case 24:
					imagePath = "Mo1jBgxf5W";
					break;
				case 25:
					imagePath = "1agzCS3ZSh";
					break;
				case 26:
					imagePath = "Ca0T5phrMr";
					break;
				case 27:
					imagePath = "FRQOk7WWsY";
					break;
				case 28:
					imagePath = "Ovua0gn9eL";
					break;
				case 29:
					imagePath = "fbYD0UyFF9";
					break;
				case 30:
					imagePath = "yZivJT9xfD";
					break;
			}
			FB.FeedShare(string.Empty, new System.Uri("http://www.game-site.example/?level=" + imagePath),
				"Street League " + GetComponent<UIControls>().level, "I have just completed " + GetComponent<UIControls>().level,
				"I'm playing Street League and I have just completed " + GetComponent<UIControls>().level + ". Can you beat me?",
				new System.Uri("http://www.game-site.example/facebook/" + imagePath + ".png"),
				string.Empty, (IShareResult result) => {
					if(string.IsNullOrEmpty(result.Error) && !result.Cancelled) {
						Debug.Log("Story Posted Successfully!");
					} else {
						Debug.Log("Error Occured!");
					}
				});
		} else {
			GetComponent<EasyFBMaster>().isShare = true;
			GetComponent<EasyFBMaster>().LoginFB(true);
		}
	}

	private void SetPicture(Texture2D tex, UnityEngine.UI.Image image) {
		image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	private IEnumerator GetProfilePicRoutine(string url, UnityEngine.UI.Image image) {
		WWW www = new WWW(url);
		yield return www;
		SetPicture(www.texture, image);
		www.Dispose();
	}

	public void getFBFriendsList() {
		string eventName = "FacebookMultiplayer";
		Analytics.CustomEvent(eventName, new Dictionary<string, object> {
			{
				"user",
				SystemInfo.deviceUniqueIdentifier
			}
		});
		if(FB.IsLoggedIn) {
			LeanTween.move(multiplayerPopup.GetComponent<RectTransform>(), new Vector2(0, 1610), 0.01f).setDelay(0.5f);

			animateFriendsPopup();
			FB.API("me/friends", HttpMethod.GET, delegate (IGraphResult result) {
				Debug.Log("FRIENDS RESULT");
				try {
					Debug.Log("RESULT: " + result.Error);
					Debug.Log("RESULT2: " + result.ResultDictionary["data"].ToString());
					if(string.IsNullOrEmpty(result.Error) && !result.Cancelled) {
						Debug.Log("FRIENDS RESULT OK");
						string imageUrl = string.Empty;
						List<object> friendList = result.ResultDictionary["data"] as List<object>;
						usersList.Clear();
						List<GameObject> children = new List<GameObject>();
						foreach(Transform child in usersScrollList.transform) children.Add(child.gameObject);
						children.ForEach(child => Destroy(child));

						for(int i = 0;i < friendList.Count;i++) {
							List<string> friendKeys = new List<string>(((Dictionary<string, object>)friendList[i]).Keys);
							foreach(string friendKey in friendKeys) {
								Debug.Log(friendKey);
							}

							usersList.Add(friendList[i]);

							GameObject cuteCell = GameObject.Instantiate(friendsCell, usersScrollList.transform);
							cuteCell.transform.Find("FCName").GetComponent<Text>().text = System.Convert.ToString(((Dictionary<string, object>)friendList[i])["name"]);

							StartCoroutine(GetProfilePicRoutine("http://graph.facebook.com/" + System.Convert.ToString(((Dictionary<string, object>)friendList[i])["id"]) + "/picture?type=square&width=300&height=300",
								cuteCell.transform.Find("FCAvatar").transform.GetChild(0).GetComponent<UnityEngine.UI.Image>()));

							int index = i;
							cuteCell.transform.Find("FCPlayButton").GetComponent<Button>().onClick.AddListener(() => {
								ConnectToFriend(index);
							});
							cuteCell.transform.Find("FCPlayButton").transform.GetChild(0).GetComponent<Text>().text = TranslationEngine.Instance.Trans["play"];
						}

						if(friendList.Count == 0) {
							loadingFB.GetComponent<Text>().text = TranslationEngine.Instance.Trans["no-friends"];
						} else {
							loadingFB.SetActive(false);
						}
					}
				} catch(Exception ex) {
					Debug.Log("FACEBOOK error: " + ex.Message);
				}
			});
		} else {
			GetComponent<EasyFBMaster>().isMulti = true;
			GetComponent<EasyFBMaster>().LoginFB(true);
		}

	}

	public void ConnectToFriend(int index) {
		loading.SetActive(true);
		NetworkManager.singleton.SetMatchHost("eu1-mm.unet.unity3d.com", NetworkManager.singleton.matchPort, true);
		fbMatch = true;
		fbOtherId = System.Convert.ToString(((Dictionary<string, object>)usersList[index])["id"]);
		fbOtherName = System.Convert.ToString(((Dictionary<string, object>)usersList[index])["name"]).Split(' ')[0];

		GameData.MultiPlayerRoom = System.Convert.ToString(((Dictionary<string, object>)usersList[index])["id"]);
		GameData.MultiPlayerPass = PlayerPrefs.GetString("fb_id");
		GameData.MultiPlayerRivalName = fbOtherName;
		GameData.MultiPlayerName = PlayerPrefs.GetString("fb_name");

		FindInternetMatch(GameData.MultiPlayerRoom);
	}

	// Implement a function for showing a rewarded video ad:
	public void WatchVideoToGetLives() {
		if(string.IsNullOrEmpty(zoneId)) {
			zoneId = null;
		}

		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		string eventName = "ShowNoLifesAdLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
		Analytics.CustomEvent(eventName, new Dictionary<string, object> {
			{
				"user",
				SystemInfo.deviceUniqueIdentifier
			}
		});
		Advertisement.Show(zoneId, options);
	}

	public void HandleShowResult(ShowResult result) {
		switch(result) {
			case ShowResult.Finished:
				Debug.Log("Video completed.");
				string eventName = "CompletedCheckpointAdLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
				Analytics.CustomEvent(eventName, new Dictionary<string, object> {
					{
						"user",
						SystemInfo.deviceUniqueIdentifier
					}
				});
				PlayerPrefs.SetInt("lifes", PlayerPrefs.GetInt("lifes") + 3);
				PlayerPrefs.SetString("no_lives_time", DateTime.Now.Ticks.ToString());
				SafePlayerPrefs.Save();

				if(GameObject.Find("Player") != null && GameObject.Find("Player").GetComponent<NewPlayer>() != null) {
					GameObject.Find("Player").GetComponent<NewPlayer>().setLifes();
				}
				hidePopup(noLifesPopup);
				break;
			case ShowResult.Skipped:
				Debug.LogWarning("Video was skipped.");
				string eventName2 = "SkippedNoLifesAdLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
				Analytics.CustomEvent(eventName2, new Dictionary<string, object> {
					{
						"user",
						SystemInfo.deviceUniqueIdentifier
					}
				});
				storedCheckpointPopup.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = connectionProblemsString;
				LeanTween.move(noLifesPopup.GetComponent<RectTransform>(), new Vector2(0, -1610), 0.4f).setDelay(0f).setEaseInOutBack();
				LeanTween.move(storedCheckpointPopup.GetComponent<RectTransform>(), new Vector2(0, 0), 0.4f).setDelay(0.6f).setEaseInOutBack();
				break;
			case ShowResult.Failed:
				Debug.LogError("Video failed to show.");
				string eventName3 = "FailedNoLifesAdLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
				Analytics.CustomEvent(eventName3, new Dictionary<string, object> {
					{
						"user",
						SystemInfo.deviceUniqueIdentifier
					}
				});
				storedCheckpointPopup.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = connectionProblemsString;
				LeanTween.move(noLifesPopup.GetComponent<RectTransform>(), new Vector2(0, -1610), 0.4f).setDelay(0f).setEaseInOutBack();
				LeanTween.move(storedCheckpointPopup.GetComponent<RectTransform>(), new Vector2(0, 0), 0.4f).setDelay(0.6f).setEaseInOutBack();
				break;
		}
	}
}
