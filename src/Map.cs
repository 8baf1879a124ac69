/*
 * Drives the level-select map scene. On Start it reads saved progress from PlayerPrefs and uses it
 * to place the runner, scroll the map and style each level node as current, collected or locked.
 * It also queues one-time screens: daily rewards, the intro, region unlock popups and
 * achievements. A tap on a node goes through runToLevel, which moves currentLevel one node toward
 * the tap with LeanTween, then enterLevel saves progress and calls runToLevel again until the
 * tapped node is reached. The fields running, levelControl, animateScroll and selectedGameNode
 * carry that walk between the two methods. When a popup opens, the runner and clouds drop to
 * sorting order 0 and the clouds fade out; animateJapan and the intro path raise them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;

public class Map : MonoBehaviour {
	public RectTransform contentPanel;
	public bool active = true;
	/// <summary>
	/// Set while a hop tween is under way so runToLevel does not start a second walk; enterLevel
	/// clears it after each hop.
	/// </summary>
	private bool running = false;
	/// <summary>
	/// Index into levels of the node the runner stands on or is hopping to; during a walk it moves
	/// by one per hop.
	/// </summary>
	private int currentLevel = 0;
	/// <summary>
	/// Records which camera background colour Update last applied (0 or 1), so each colour is set
	/// only once per crossing of the threshold.
	/// </summary>
	private int backgroundPosition = 0;
	private int currentTween = 0;
	private Vector2 prevMousePosition;
	/// <summary>
	/// Direction of the water sway: true moves water1 right toward local x 40, false moves it left
	/// toward -40.
	/// </summary>
	bool w1Dir = true;
	/// <summary>
	/// When false, hops still run but the map no longer scrolls with the runner; a new tap
	/// (runToLevel with control 1) or enterLevel turns it back on.
	/// </summary>
	bool animateScroll = true;
	/// <summary>
	/// True once the runner stands on the tapped node, so enterLevel stops chaining and settles
	/// there.
	/// </summary>
	bool levelControl = false;

	public List<Sprite> comingSoonImages;

	public GameObject player;
	public GameObject clouds1;
	public GameObject clouds2;
	public GameObject clouds3;
	public GameObject loadingPanel;
	public GameObject loadingIdle;
	/// <summary>
	/// Map nodes indexed by level number. The same index is the unlocked_level value in friends'
	/// scores and the base for the golden-ball pref keys, and node 0 is skipped when children 0 and
	/// 1 are toggled.
	/// </summary>
	private GameObject[] levels;
	private GameObject scrollRect;
	private GameObject selectedGameNode;
	private GameObject facebookGlobe;
	private GameObject introPanel;
	private GameObject introBgPanel;
	private GameObject introImagePanel;
	private GameObject skipButton;
	private GameObject introText;
	private GameObject introTextTutorial;
	private GameObject tutorial;
	private GameObject achievementText;
	private GameObject comingSoonLevels;
	private GameObject coinsText;
	private GameObject lifesText;
	private GameObject bigClouds;
	private GameObject water1;

	/// <summary>
	/// Handle of the latest scroll tween, kept so cancelAnimations can stop it by id.
	/// </summary>
	private LTDescr scrollTween;

	private string initialText1 = string.Empty;
	private string initialText2 = string.Empty;
	private string initialText3 = string.Empty;
	private string initialText4 = string.Empty;
	private List<string> introTexts = new List<string>();
	/// <summary>
	/// Index of the intro text on screen; -1 means none yet, so the first IntroManagerNextText call
	/// shows entry 0.
	/// </summary>
	private int currentText = -1;

	/// <summary>
	/// Maps a level index to the slot codes still free for friend bubbles around that node: 0 top,
	/// 1 right, 2 left. A missing key means no bubble has been placed there yet.
	/// </summary>
	public Dictionary<int, List<int>> levelsUsed = new Dictionary<int, List<int>>();
	private bool animatingClouds = false;
	private bool animatingText = false;

	/// <summary>
	/// English defaults that Start overwrites with translations; the array order matches the
	/// achievement codes chosen in checkSubmission, so code 4 shows entry 4.
	/// </summary>
	private string[] titles = new string[] { "BRAZIL WINNER", "JAPAN WINNER", "LONDON WINNER", "BARCELONA WINNER",
											 "Survivor", "Untouchable", "The Pro", "Level Expert",
											 "BZL Collector", "JPN Collector", "LND Collector", "BCN Collector",
											 "Patient", "Persistent", "Never giving up", "Cautious",
											 "Flag Raiser", "Super Flag Raiser", "Powerful", "Power Master" };

	/// <summary>
	/// Coroutine that downloads an image with WWW, waits for the request, puts the texture on the
	/// RawImage of the given object and then disposes the request.
	/// </summary>
	private IEnumerator FacebookImage(string url, GameObject go) {
		WWW www = new WWW(url);
		yield return www;
		go.GetComponent<RawImage>().texture = www.texture;
		www.Dispose();
	}

	/// <summary>
	/// Asks EasyFBMaster for friends' scores and, in the callback, parses data.users, placing one
	/// picture bubble per friend on the node given by unlocked_level. At most three bubbles fit on
	/// a node, in three fixed slots.
	/// </summary>
	public void GetFriendsScore() {
		GetComponent<ZenvoFen.EasyFBMaster>().GetFriendsScore((s) => {
			// The slot map is rebuilt on every callback, so slots are counted only among users in
			// this response.
			levelsUsed = new Dictionary<int, List<int>>();
			Debug.Log("GET FRIENDS SCORE2: " + s);
			JSONNode content = JSON.Parse(s);
			JSONNode data = content["data"]["users"];
			foreach (JSONNode user in data.AsArray) {
				bool generate = true;
				float posX = 0;
				float posY = 188;
				// A level already in the map draws a random slot from its remaining codes. With
				// the list empty, a fourth friend on that level gets no bubble.
				if (levelsUsed.ContainsKey(user["unlocked_level"].AsInt)) {
					if (levelsUsed[user["unlocked_level"].AsInt].Count > 0) {
						int posLevel = UnityEngine.Random.Range(0, levelsUsed[user["unlocked_level"].AsInt].Count);
						if (levelsUsed[user["unlocked_level"].AsInt][posLevel] == 0) {
							posX = 0;
							posY = 188;

							levelsUsed[user["unlocked_level"].AsInt].RemoveAt(posLevel);
						} else if (levelsUsed[user["unlocked_level"].AsInt][posLevel] == 1) {
							posX = 190;
							posY = 95;

							levelsUsed[user["unlocked_level"].AsInt].RemoveAt(posLevel);
						} else {
							posX = -190;
							posY = 95;

							levelsUsed[user["unlocked_level"].AsInt].RemoveAt(posLevel);
						}
					} else {
						generate = false;
					}
				} else {
					// First friend on a level takes a random slot out of three, and the other two
					// codes are stored for later friends; for example a roll of 1 gives the right
					// slot (190, 95) and leaves {0, 2}.
					int posLevel = UnityEngine.Random.Range(0, 3);
					List<int> freeSlots = new List<int>() { 0, 1, 2 };
					if (posLevel < 1) {
						posX = 0;
						posY = 188;

						freeSlots.RemoveAt(0);
					} else if (posLevel < 2) {
						posX = 190;
						posY = 95;

						freeSlots.RemoveAt(1);
					} else {
						posX = -190;
						posY = 95;

						freeSlots.RemoveAt(2);
					}
					levelsUsed[user["unlocked_level"].AsInt] = freeSlots;
				}

				if (generate) {
					// The bubble is parented to the level node, so the slot offsets are local to
					// that node.
					GameObject go = Instantiate(facebookGlobe, new Vector3(0, 0, 0), Quaternion.identity, levels[user["unlocked_level"].AsInt].transform);
					go.GetComponent<RectTransform>().localPosition = new Vector3(posX, posY, 0);
					// The floating animation is given a base 30 units above the slot's y, for
					// example 218 for the top slot.
					go.GetComponent<FloatingBubble>().posY = posY + 30;
					// The friend's profile picture is loaded into the grandchild at child 0 of
					// child 0 of the bubble.
					StartCoroutine(FacebookImage("http://graph.facebook.com/" + user["facebook_id"].Value + "/picture?type=square&width=300&height=300", go.transform.GetChild(0).GetChild(0).gameObject));
				}
			}
		});
	}

	// Use this for initialization
	void Start() {
		// Sends the player to the Cover scene when SafePlayerPrefs.HasBeenEdited reports true.
		if (SafePlayerPrefs.HasBeenEdited()) {
			SceneManager.LoadScene("Cover");
		}

		Translation.Translator translator = TranslationEngine.Instance.Trans;
		titles[0] = translator["trophy-brazil-title"];
		titles[1] = translator["trophy-japan-title"];
		titles[2] = translator["trophy-uk-title"];
		titles[3] = translator["trophy-spain-title"];

		titles[4] = translator["medal-survivor-title"];
		titles[5] = translator["medal-untouchable-title"];
		titles[6] = translator["medal-pro-title"];
		titles[7] = translator["medal-expert-title"];

		titles[8] = translator["medal-bzl-collector-title"];
		titles[9] = translator["medal-japan-collector-title"];
		titles[10] = translator["medal-uk-collector-title"];
		titles[11] = translator["medal-spain-collector-title"];

		titles[12] = translator["medal-patient-title"];
		titles[13] = translator["medal-persistent-title"];
		titles[14] = translator["medal-never-give-up-title"];
		titles[15] = translator["medal-cautious-title"];

		titles[16] = translator["medal-flag-raiser-title"];
		titles[17] = translator["medal-superflag-raiser-title"];
		titles[18] = translator["medal-powerful-title"];
		titles[19] = translator["medal-power-master-title"];

		// Texts 1 to 3 make up the intro sequence; text 4 is kept apart for the tutorial panel
		// that showTutorial fills.
		initialText1 = translator["menu-first-text-1"];
		initialText2 = translator["menu-first-text-2"];
		initialText3 = translator["menu-first-text-3"];
		initialText4 = translator["menu-first-text-4"];
		introTexts.Add(initialText1);
		introTexts.Add(initialText2);
		introTexts.Add(initialText3);

		// Picks the localized coming-soon sprite; zh-CN and any unlisted language use entry 0, and
		// de-DE needs the list to hold at least nine sprites.
		switch (TranslationEngine.Instance.Language) {
			case "es-ES":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[1];
				break;
			case "ca-ES":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[2];
				break;
			case "ja-JP":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[3];
				break;
			case "fr-FR":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[4];
				break;
			case "ru-RU":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[5];
				break;
			case "it-IT":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[6];
				break;
			case "pt-BR":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[7];
				break;
			case "de-DE":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[8];
				break;
			case "zh-CN":
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[0];
				break;
			default:
				comingSoonLevels.GetComponent<Image>().sprite = comingSoonImages[0];
				break;
		}

		// The rewards check runs before IntroManager, so the rewards scene only loads once
		// introManagerShown was already 1 from an earlier visit.
		CheckRewards();
		IntroManager();

		// With a stored fb_id, the unlocked level is posted as the user's score.
		if (PlayerPrefs.GetString("fb_id", string.Empty) != string.Empty) {
			GetComponent<ZenvoFen.EasyFBMaster>().PostUserScore(0, PlayerPrefs.GetInt("unlockedLevel"), (s) => {
				Debug.Log("POST USER SCORE: " + s);
			});
		}

		print("currentLevel: " + PlayerPrefs.GetInt("currentLevel", 0));
		print("unlockedLevel: " + PlayerPrefs.GetInt("unlockedLevel", 0));

		// Clamps the saved level to the last node, e.g. a saved 40 with 36 nodes starts the runner
		// on node 35.
		currentLevel = PlayerPrefs.GetInt("currentLevel", 0) < levels.Length ? PlayerPrefs.GetInt("currentLevel", 0) : levels.Length - 1;

		//Improved Tutorial
		if (PlayerPrefs.GetInt("unlockedLevel", 0) == 0 && PlayerPrefs.GetInt("afterTutorial", 0) == 1) {
			// One-shot: after the tutorial with nothing unlocked, the flag goes from 1 to 2 and
			// the runner starts at node 0.
			PlayerPrefs.SetInt("afterTutorial", 2);
			currentLevel = 0;
		}

		print(Screen.height);
		print(Screen.width);
		print(1 - (Screen.height * 100 / ((Screen.width * 100))));

		// The runner stands 70 local units above its node; runToLevel and teleportToLevel use the
		// same offset.
		player.transform.localPosition = new Vector3(levels[currentLevel].transform.localPosition.x,
													 levels[currentLevel].transform.localPosition.y + 70,
													 player.transform.localPosition.z);


		// Layout is forced first so the world positions read in the next statement reflect the
		// current canvas.
		Canvas.ForceUpdateCanvases();

		// Shifts the scroll content by the scroll-view-space x gap between content and the current
		// node, plus 960, to bring the runner's node into view on entry.
		scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(
			(scrollRect.transform.InverseTransformPoint(scrollRect.transform.GetChild(0).GetComponent<RectTransform>().position)).x -
			(scrollRect.transform.InverseTransformPoint(levels[currentLevel].GetComponent<RectTransform>().position)).x +
			960,
			scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y);

		//Apply UI to levels
		int iter = 0;
		// Node 0 never has children 0 and 1 toggled. The current node shows child 0 and hides
		// child 1, and every other node does the reverse.
		foreach (GameObject level in levels) {
			if (currentLevel == iter) {
				if (iter != 0) {
					if (level.transform.childCount >= 1) {
						level.transform.GetChild(0).gameObject.SetActive(true);
					}
					if (level.transform.childCount >= 2) {
						level.transform.GetChild(1).gameObject.SetActive(false);
					}
				}

			} else {
				if (iter != 0) {
					if (level.transform.childCount >= 1) {
						level.transform.GetChild(0).gameObject.SetActive(false);
					}
					if (level.transform.childCount >= 2) {
						level.transform.GetChild(1).gameObject.SetActive(true);
					}
				}
			}
			// Children 2, 3 and 4 are the three golden-ball markers. One marker is shown per
			// collected ball, whichever balls they are. Only a level with all five children has them.
			if (level.transform.childCount >= 5) {
				// The pref key index skips numbers past 15 and 30: node 20 reads Level19 and node
				// 32 reads Level30, while nodes 15 and 16 both read Level15.
				if (PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_0_aux") == 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_1_aux") == 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_2_aux") == 0) {
					level.transform.GetChild(2).gameObject.SetActive(false);
					level.transform.GetChild(3).gameObject.SetActive(false);
					level.transform.GetChild(4).gameObject.SetActive(false);
				} else if ((PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_0_aux") != 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_1_aux") == 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_2_aux") == 0) ||
					(PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_0_aux") == 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_1_aux") != 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_2_aux") == 0) ||
					(PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_0_aux") == 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_1_aux") == 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_2_aux") != 0)) {
					level.transform.GetChild(2).gameObject.SetActive(true);
					level.transform.GetChild(3).gameObject.SetActive(false);
					level.transform.GetChild(4).gameObject.SetActive(false);
				} else if ((PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_0_aux") != 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_1_aux") != 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_2_aux") == 0) ||
					(PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_0_aux") == 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_1_aux") != 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_2_aux") != 0) ||
					(PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_0_aux") != 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_1_aux") == 0
					&& PlayerPrefs.GetInt("Level" + ((iter > 15) ? ((iter > 30) ? iter - 2 : iter - 1) : iter) + "goldenball_2_aux") != 0)) {
					level.transform.GetChild(2).gameObject.SetActive(true);
					level.transform.GetChild(3).gameObject.SetActive(true);
					level.transform.GetChild(4).gameObject.SetActive(false);
				} else {
					level.transform.GetChild(2).gameObject.SetActive(true);
					level.transform.GetChild(3).gameObject.SetActive(true);
					level.transform.GetChild(4).gameObject.SetActive(true);
				}
			}
			// Nodes above unlockedLevel (default 1) are dimmed to alpha 144/255, lose their label
			// shadows and stop taking clicks. With unlockedLevel 3, nodes 0 to 3 stay active and
			// node 4 onward is locked.
			if (iter > PlayerPrefs.GetInt("unlockedLevel", 1)) {
				Color color = new Color();
				color.r = 1;
				color.g = 1;
				color.b = 1;
				color.a = 144f / 255f;
				level.GetComponent<Image>().color = color;
				// The label at child 1 is restyled only on nodes with at least four children.
				if (level.transform.childCount >= 4) {
					level.transform.GetChild(1).GetComponent<Text>().color = color;

					Shadow[] shadows = level.transform.GetChild(1).GetComponents<Shadow>();
					foreach (Shadow shadow in shadows) {
						shadow.enabled = false;
					}
				}
				level.GetComponent<Button>().interactable = false;
			} else {
				Color color = new Color();
				color.r = 1;
				color.g = 1;
				color.b = 1;
				color.a = 1;
				level.GetComponent<Image>().color = color;
				if (level.transform.childCount >= 4) {
					level.transform.GetChild(1).GetComponent<Text>().color = color;

					Shadow[] shadows = level.transform.GetChild(1).GetComponents<Shadow>();
					foreach (Shadow shadow in shadows) {
						shadow.enabled = true;
					}
				}
				level.GetComponent<Button>().interactable = true;
			}
			iter++;
		}

		int celebrate = PlayerPrefs.GetInt("celebrate");
		// One-shot celebrate flag: it is cleared and saved before the animation plays, so a reload
		// does not play it again.
		if (celebrate == 1) {
			PlayerPrefs.SetInt("celebrate", 0);
			SafePlayerPrefs.Save();

			player.GetComponent<Animator>().Play("celebrate");
		}

		// At 4:3 or narrower, for example 1024x768, the Back, Lifes and Coins widgets have their y
		// offset scaled by 1.33.
		if ((float)Screen.width / (float)Screen.height <= 4f / 3f) {
			GameObject.Find("Back").GetComponent<RectTransform>().anchoredPosition = new Vector3(
				GameObject.Find("Back").GetComponent<RectTransform>().anchoredPosition.x,
				GameObject.Find("Back").GetComponent<RectTransform>().anchoredPosition.y * 1.33f,
				0
			);
			GameObject.Find("Lifes").GetComponent<RectTransform>().anchoredPosition = new Vector3(
				GameObject.Find("Lifes").GetComponent<RectTransform>().anchoredPosition.x,
				GameObject.Find("Lifes").GetComponent<RectTransform>().anchoredPosition.y * 1.33f,
				0
			);
			GameObject.Find("Coins").GetComponent<RectTransform>().anchoredPosition = new Vector3(
				GameObject.Find("Coins").GetComponent<RectTransform>().anchoredPosition.x,
				GameObject.Find("Coins").GetComponent<RectTransform>().anchoredPosition.y * 1.33f,
				0
			);
		}

		setLifes();
		setCoins();

		GetComponent<ZenvoFen.EasyFBMaster>().LoginFB(false);

		bool animating = false;

		// At most one unlock popup opens per Start, checked in order: Japan at exactly 17
		// unlocked, England above 31, the last popup above 34. Each branch first hides the runner
		// and clouds behind the popup.
		if (PlayerPrefs.GetInt("unlockedLevel") == 17 && PlayerPrefs.GetInt("japanUnlocked") == 0) {
			player.GetComponent<SpriteRenderer>().sortingOrder = 0;

			LeanTween.alpha(clouds1, 0f, 0.01f);
			LeanTween.alpha(clouds2, 0f, 0.01f);
			LeanTween.alpha(clouds3, 0f, 0.01f);
			clouds1.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds2.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds3.GetComponent<SpriteRenderer>().sortingOrder = 0;

			// The Japan flag is not set here; animateJapan sets it, so this popup returns on every
			// Start until that runs.
			showJapanPopup();
			animating = true;
		} else if (PlayerPrefs.GetInt("unlockedLevel") > 31 && PlayerPrefs.GetInt("englandUnlocked") == 0) {
			player.GetComponent<SpriteRenderer>().sortingOrder = 0;

			LeanTween.alpha(clouds1, 0f, 0.01f);
			LeanTween.alpha(clouds2, 0f, 0.01f);
			LeanTween.alpha(clouds3, 0f, 0.01f);
			clouds1.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds2.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds3.GetComponent<SpriteRenderer>().sortingOrder = 0;

			showEnglandPopup();
			animating = true;
		} else if (PlayerPrefs.GetInt("unlockedLevel") > 34 && PlayerPrefs.GetInt("lastPopupShown", 0) == 0) {
			player.GetComponent<SpriteRenderer>().sortingOrder = 0;

			LeanTween.alpha(clouds1, 0f, 0.01f);
			LeanTween.alpha(clouds2, 0f, 0.01f);
			LeanTween.alpha(clouds3, 0f, 0.01f);
			clouds1.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds2.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds3.GetComponent<SpriteRenderer>().sortingOrder = 0;

			showLastPopup();
			animating = true;
		}
		// Achievement popups wait until a Start that opens no unlock popup.
		if (!animating) checkSubmission();
	}

	/// <summary>
	/// Shows the daily rewards scene at most once per calendar day, and only after the intro has
	/// been seen.
	/// </summary>
	public void CheckRewards() {
		if (PlayerPrefs.GetInt("introManagerShown") == 1) {
			string lastDateShown = PlayerPrefs.GetString("rewardsLatestDayShown", string.Empty);
			DateTime dateToday = DateTime.Today;

			bool nextDay = false;
			if (lastDateShown == string.Empty) {
				nextDay = true;
			} else {
				DateTime latestDateShown = DateTime.ParseExact(lastDateShown, "yyyy-MM-dd HH:mm:ss",
					System.Globalization.CultureInfo.InvariantCulture);
				// A different day, month or year counts as a new day.
				if (dateToday.Day != latestDateShown.Day || dateToday.Month != latestDateShown.Month || (dateToday.Year != latestDateShown.Year)) {
					// A gap of more than one day resets the streak: last shown two days ago gives
					// Days 2 and a reset, yesterday gives 1 and keeps it. Both values are
					// midnight-based, so Days counts whole days.
					if (dateToday.Subtract(latestDateShown).Days > 1) {
						PlayerPrefs.SetInt("rewardsConsecutiveDays", 0);
						SafePlayerPrefs.Save();
					}
					nextDay = true;
				}
			}

			if (nextDay) {
				PlayerPrefs.SetString("rewardsLatestDayShown", DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss",
					System.Globalization.CultureInfo.InvariantCulture));
				SafePlayerPrefs.Save();

				// Loaded additively so the map scene stays underneath.
				SceneManager.LoadSceneAsync("DailyRewards", LoadSceneMode.Additive);

				// SetMapCanvas runs two seconds later, once the rewards scene has had time to
				// load.
				Invoke("SetMapCanvas", 2);
			}
		}
	}

	// A rewards scene still loading finds the map canvas itself (DailyRewards looks for "Canvas").
	public void SetMapCanvas() {
		// Leaves the field alone when no DailyRewards object exists yet.
		DailyRewards dailyRewards = FindObjectOfType(typeof(DailyRewards)) as DailyRewards;
		if (dailyRewards != null) dailyRewards.mapCanvas = gameObject;
	}

	public void showJapanPopup() {
		GetComponent<UIPopups>().animateJapanPopup();
	}

	public void showEnglandPopup() {
		GetComponent<UIPopups>().animateEnglandPopup();
		PlayerPrefs.SetInt("englandUnlocked", 1);
		SafePlayerPrefs.Save();
	}

	public void showLastPopup() {
		GetComponent<UIPopups>().showLastPopup();
		PlayerPrefs.SetInt("lastPopupShown", 1);
		SafePlayerPrefs.Save();
	}

	/// <summary>
	/// Callback for the Japan popup: restores runner and cloud layering, records the unlock, then
	/// runs the runner from node 15 to node 16 on one tween and settles it into the idle animation.
	/// </summary>
	public void animateJapan() {
		player.GetComponent<SpriteRenderer>().sortingOrder = 1;

		LeanTween.alpha(clouds1, 1f, 0.01f);
		LeanTween.alpha(clouds2, 1f, 0.01f);
		LeanTween.alpha(clouds3, 1f, 0.01f);
		clouds1.GetComponent<SpriteRenderer>().sortingOrder = 2;
		clouds2.GetComponent<SpriteRenderer>().sortingOrder = 2;
		clouds3.GetComponent<SpriteRenderer>().sortingOrder = 2;

		PlayerPrefs.SetInt("japanUnlocked", 1);
		SafePlayerPrefs.Save();

		//Move animation from level 15 (current level) to level 16
		currentLevel = 16;

		levels[15].transform.GetChild(0).gameObject.SetActive(false);
		levels[15].transform.GetChild(1).gameObject.SetActive(true);

		// Duration uses world-space Manhattan distance times 0.35 seconds, as in runToLevel.
		float time = Mathf.Abs(
			Mathf.Abs(levels[currentLevel].transform.position.x - player.transform.position.x) +
			Mathf.Abs(levels[currentLevel].transform.position.y + 0.5f - player.transform.position.y)
		);

		player.GetComponent<Animator>().Play("run");

		LeanTween.value(player, updatePlayerPosition, player.transform.localPosition,
										new Vector3(levels[currentLevel].transform.localPosition.x,
													levels[currentLevel].transform.localPosition.y + 70,
													player.transform.position.z),
										time * 0.35f).setOnComplete(() => {
											player.GetComponent<Animator>().Play("idle_map");
										});
	}

	/// <summary>
	/// Picks the first pending achievement in a fixed order and marks it 2 so it is shown once.
	/// Only one is shown per call, so later pending ones wait for a later call.
	/// </summary>
	public void checkSubmission() {
		int achievement = -1;

		if (PlayerPrefs.GetInt("achievement_brazil_completed_show") == 1) {
			PlayerPrefs.SetInt("achievement_brazil_completed_show", 2);
			achievement = 0;
		} else if (PlayerPrefs.GetInt("achievement_japan_completed_show") == 1) {
			PlayerPrefs.SetInt("achievement_japan_completed_show", 2);
			achievement = 1;
		} else if (PlayerPrefs.GetInt("achievement_london_completed_show") == 1) {
			PlayerPrefs.SetInt("achievement_london_completed_show", 2);
			achievement = 2;
		} else if (PlayerPrefs.GetInt("achievement_barcelona_completed_show") == 1) {
			PlayerPrefs.SetInt("achievement_barcelona_completed_show", 2);
			achievement = 3;
		} else if (PlayerPrefs.GetInt("achievement_3_levels_show") == 1) {
			achievement = 4;
			PlayerPrefs.SetInt("achievement_3_levels_show", 2);
		} else if (PlayerPrefs.GetInt("achievement_5_levels_show") == 1) {
			PlayerPrefs.SetInt("achievement_5_levels_show", 2);
			achievement = 5;
		} else if (PlayerPrefs.GetInt("achievement_10_levels_show") == 1) {
			PlayerPrefs.SetInt("achievement_10_levels_show", 2);
			achievement = 6;
		} else if (PlayerPrefs.GetInt("achievement_complete_level_show") == 1) {
			PlayerPrefs.SetInt("achievement_complete_level_show", 2);
			achievement = 7;
		} else if (PlayerPrefs.GetInt("achievement_brazil_coins_show") == 1) {
			PlayerPrefs.SetInt("achievement_brazil_coins_show", 2);
			achievement = 8;
		} else if (PlayerPrefs.GetInt("achievement_japan_coins_show") == 1) {
			PlayerPrefs.SetInt("achievement_japan_coins_show", 2);
			achievement = 9;
		} else if (PlayerPrefs.GetInt("achievement_london_coins_show") == 1) {
			PlayerPrefs.SetInt("achievement_london_coins_show", 2);
			achievement = 10;
		} else if (PlayerPrefs.GetInt("achievement_barcelona_coins_show") == 1) {
			PlayerPrefs.SetInt("achievement_barcelona_coins_show", 2);
			achievement = 11;
		} else if (PlayerPrefs.GetInt("achievement_die_100_show") == 1) {
			PlayerPrefs.SetInt("achievement_die_100_show", 2);
			achievement = 12;
		} else if (PlayerPrefs.GetInt("achievement_die_200_show") == 1) {
			PlayerPrefs.SetInt("achievement_die_200_show", 2);
			achievement = 13;
		} else if (PlayerPrefs.GetInt("achievement_die_400_show") == 1) {
			PlayerPrefs.SetInt("achievement_die_400_show", 2);
			achievement = 14;
		} else if (PlayerPrefs.GetInt("achievement_10_checkpoints_show") == 1) {
			PlayerPrefs.SetInt("achievement_10_checkpoints_show", 2);
			achievement = 15;
		} else if (PlayerPrefs.GetInt("achievement_20_checkpoints_show") == 1) {
			PlayerPrefs.SetInt("achievement_20_checkpoints_show", 2);
			achievement = 16;
		} else if (PlayerPrefs.GetInt("achievement_60_checkpoints_show") == 1) {
			PlayerPrefs.SetInt("achievement_60_checkpoints_show", 2);
			achievement = 17;
		} else if (PlayerPrefs.GetInt("achievement_1_powerup_show") == 1) {
			PlayerPrefs.SetInt("achievement_1_powerup_show", 2);
			achievement = 18;
		} else if (PlayerPrefs.GetInt("achievement_5_powerups_show") == 1) {
			PlayerPrefs.SetInt("achievement_5_powerups_show", 2);
			achievement = 19;
		}

		// Flags are saved only when one changed.
		if (achievement > -1) {
			SafePlayerPrefs.Save();

			player.GetComponent<SpriteRenderer>().sortingOrder = 0;

			LeanTween.alpha(clouds1, 0f, 0.01f);
			LeanTween.alpha(clouds2, 0f, 0.01f);
			LeanTween.alpha(clouds3, 0f, 0.01f);
			clouds1.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds2.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds3.GetComponent<SpriteRenderer>().sortingOrder = 0;

			// The achievement code indexes the translated titles array.
			achievementText.GetComponent<Text>().text = titles[achievement];
			GetComponent<UIPopups>().animateAchievementPopup();
		}
	}

	/// <summary>
	/// Stops only the scroll tween; the runner's hop tween keeps going.
	/// </summary>
	public void cancelAnimations() {
		if (scrollTween != null) {
			LeanTween.cancel(scrollTween.id);
			// Turns off scrolling for the remaining chained hops until the next tap resets it.
			animateScroll = false;
		}
	}

	private void removeLife() {
		// Clamps at zero, so removing a life at 0 stays at 0 and reopens the no-lifes popup.
		PlayerPrefs.SetInt("lifes", Mathf.Max(0, PlayerPrefs.GetInt("lifes") - 1));
		SafePlayerPrefs.Save();

		if (PlayerPrefs.GetInt("lifes") <= 0) {
			GameObject.Find("Canvas").GetComponent<UIPopups>().animateNoLifesPopup();
		}
	}

	public void setLifes() {
		// Pads to two digits, e.g. 7 lifes shows 07 and 12 shows 12; setCoins formats the same
		// way.
		lifesText.GetComponent<Text>().text = ((PlayerPrefs.GetInt("lifes") < 10) ? "0" : string.Empty) + PlayerPrefs.GetInt("lifes");
	}

	public void setCoins() {
		coinsText.GetComponent<Text>().text = ((PlayerPrefs.GetInt("coins") < 10) ? "0" : string.Empty) + PlayerPrefs.GetInt("coins");
	}

	// Update is called once per frame
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GoToCover();
		}
		// Two camera colours split at world x -42 of the content panel, and backgroundPosition
		// makes each switch happen once per crossing. At exactly -42 neither branch runs.
		if (contentPanel.position.x > -42f && backgroundPosition == 1) {
			Color color = new Color();
			color.r = 79f / 255f;
			color.g = 206f / 255f;
			color.b = 163f / 255f;
			Camera.main.backgroundColor = color;
			backgroundPosition = 0;
		} else if (contentPanel.position.x < -42 && backgroundPosition == 0) {
			Color color = new Color();
			color.r = 47f / 255f;
			color.g = 171f / 255f;
			color.b = 230f / 255f;
			Camera.main.backgroundColor = color;
			backgroundPosition = 1;
		}

		//Water movement
		if (water1.transform.localPosition.x < 40 && w1Dir) {
			water1.transform.position = new Vector3(water1.transform.position.x + getOffset(water1.transform.localPosition.x, 40),
							water1.transform.position.y,
							water1.transform.position.z);
		} else if (water1.transform.localPosition.x > -40 && !w1Dir) {
			water1.transform.position = new Vector3(water1.transform.position.x - getOffset(water1.transform.localPosition.x, 40),
							water1.transform.position.y,
							water1.transform.position.z);
		} else {
			w1Dir = !w1Dir;
		}
	}

	/// <summary>
	/// Returns the fraction of total still left after current, clamped to 0.375..1. With total 100
	/// and current 80 it gives 0.2, raised to 0.375.
	/// </summary>
	public float getColorOffset(float current, float total) {
		return Mathf.Max(0.375f, Mathf.Min(1, Mathf.Abs((Mathf.Abs(total) - Mathf.Abs(current)) / Mathf.Abs(total))));
	}

	public float getOffset(float current, float total) {
		// Step size for the water sway: current 20 of 40 gives 0.5, capped to 0.0025, and current
		// 0.01 gives 0.00025, raised to 0.0005. It slows only very near local x 0.
		return Mathf.Max(0.0005f, Mathf.Min(0.0025f, Mathf.Abs(current / total)));
	}

	/// <summary>
	/// Moves the runner straight to a level without walking: bounce up and fade out, then scroll
	/// the map, place the runner and fade it back in.
	/// </summary>
	public void teleportToLevel(int level) {
		if (GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0)
			GetComponent<AudioSource>().Play();
		// Unlike the other resets, this loop also toggles node 0.
		foreach (GameObject go in levels) {
			if (go.transform.childCount >= 1) {
				go.transform.GetChild(0).gameObject.SetActive(false);
			}
			if (go.transform.childCount >= 2) {
				go.transform.GetChild(1).gameObject.SetActive(true);
			}
		}

		currentLevel = level;
		selectedGameNode = EventSystem.current.currentSelectedGameObject;

		LeanTween.moveLocalY(player, player.transform.localPosition.y + 20, 0.5f).setEaseInBounce();
		LeanTween.alpha(player, 0f, 0.5f).setDelay(0.01f).setOnComplete(() => {
			// The tween is kept in scrollTween so cancelAnimations can stop the scroll.
			scrollTween = LeanTween.value(scrollRect.transform.GetChild(0).GetComponent<RectTransform>().gameObject, updateContentPosition,
																										 scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x,
																		Mathf.Max(-7500, Mathf.Min(new Vector2((scrollRect.transform.InverseTransformPoint(scrollRect.transform.GetChild(0).GetComponent<RectTransform>().position)).x -
																			(scrollRect.transform.InverseTransformPoint(levels[currentLevel].GetComponent<RectTransform>().position)).x +
																			960,
																			scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y).x,
																			0)
																		),
																										 0.2f).setOnComplete(onCompleteUpdateContentPosition);


			// The runner is moved while invisible, between the fade-out and the fade-in delayed by
			// 0.2 seconds.
			player.transform.localPosition = new Vector3(levels[level].transform.localPosition.x,
														 levels[level].transform.localPosition.y + 70,
														 player.transform.localPosition.z);
			LeanTween.alpha(player, 1f, 0.5f).setDelay(0.2f);
		});
	}

	/// <summary>
	/// Control 1 is a tap and records the tapped node; control 0 is the chained call from
	/// enterLevel. Each call moves currentLevel one node toward selectedGameNode. For example, at 3
	/// with node 6 tapped, the runner hops to 4, 5 and 6, and a final call sees the match and
	/// settles.
	/// </summary>
	public void runToLevel(int control = 1) {
		if (control == 1) {
			animateScroll = true;
			selectedGameNode = EventSystem.current.currentSelectedGameObject;
		}
		if (!running) {
			levelControl = false;
			int iter = 0;
			foreach (GameObject level in levels) {
				if (iter != 0) {
					if (level.transform.childCount >= 1) {
						level.transform.GetChild(0).gameObject.SetActive(false);
					}
					if (level.transform.childCount >= 2) {
						level.transform.GetChild(1).gameObject.SetActive(true);
					}
				}
				iter++;
			}
			running = true;
			int iter2 = 0;
			// Finds the tapped node in levels and steps one node toward it. A tapped object that
			// is not in levels changes nothing, so levelControl stays false.
			foreach (GameObject g in levels) {
				if (g == selectedGameNode) {
					if (iter2 < currentLevel) {
						currentLevel--;
					} else if (iter2 > currentLevel) {
						currentLevel++;
					} else {
						levelControl = true;
					}
				}
				iter2++;
			}


			if (control == 1) {
				// If a tap lands on the level the runner already stands on, the button on that
				// node's child 0 is invoked instead of moving, and running is cleared for the next
				// tap.
				if (player.transform.position.x == levels[currentLevel].transform.position.x) {
					if (Mathf.Abs(player.transform.position.y - levels[currentLevel].transform.position.y) < 5.0f) {
						print("NOW2");
						if (EventSystem.current.currentSelectedGameObject != null) {
							EventSystem.current.currentSelectedGameObject.transform.GetChild(0).gameObject.GetComponent<Button>().onClick.Invoke();
						} else {
							print("NOW3");
						}
						running = false;
						return;
					}
				}
			}

			// Reached: enterLevel settles the runner without moving.
			if (levelControl) {
				print("NOW4");
				enterLevel();
			} else {
				print("NOW5");
				// The runner faces left by negating its x scale when the target is to its left.
				if (levels[currentLevel].transform.position.x < player.transform.position.x) {
					player.transform.localScale = new Vector3(-1 * Mathf.Abs(player.transform.localScale.x),
																  player.transform.localScale.y,
																  player.transform.localScale.z);
				} else {
					player.transform.localScale = new Vector3(Mathf.Abs(player.transform.localScale.x),
																  player.transform.localScale.y,
																  player.transform.localScale.z);
				}
				player.GetComponent<Animator>().Play("run");

				// Duration is the world-space Manhattan distance times 0.35 seconds. A level at
				// (4, 1) with the runner at (2, 1.5) gives 2 + 0 = 2, so a 0.7-second hop.
				float time = Mathf.Abs(
					Mathf.Abs(levels[currentLevel].transform.position.x - player.transform.position.x) +
					Mathf.Abs(levels[currentLevel].transform.position.y + 0.5f - player.transform.position.y)
				);
				// When the hop ends, enterLevel saves progress and chains the next step.
				LeanTween.value(player, updatePlayerPosition, player.transform.localPosition,
												new Vector3(levels[currentLevel].transform.localPosition.x,
															levels[currentLevel].transform.localPosition.y + 70,
															player.transform.position.z),
												time * 0.35f).setOnComplete(enterLevel);

				if (animateScroll) {
					// The scroll target is clamped to [-7500, 0], e.g. a computed 200 becomes 0
					// and -8000 becomes -7500, and it runs for the same time as the hop.
					scrollTween = LeanTween.value(scrollRect.transform.GetChild(0).GetComponent<RectTransform>().gameObject, updateContentPosition,
																										 scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x,
																			Mathf.Max(-7500, Mathf.Min(new Vector2((scrollRect.transform.InverseTransformPoint(scrollRect.transform.GetChild(0).GetComponent<RectTransform>().position)).x -
																				(scrollRect.transform.InverseTransformPoint(levels[currentLevel].GetComponent<RectTransform>().position)).x +
																				960,
																			  scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y).x,
																				0)
																			 ),
																										 time * 0.35f).setOnComplete(onCompleteUpdateContentPosition);
				}
			}
		}
	}

	void updatePlayerPosition(Vector3 val) {
		player.transform.localPosition = val;
	}

	/// <summary>
	/// Tween callback that sets only the content x and keeps its y; forcing the canvas update keeps
	/// layout in sync each step.
	/// </summary>
	void updateContentPosition(float val) {
		Canvas.ForceUpdateCanvases();
		scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(val,
														  scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y);
	}

	/// <summary>
	/// Turns horizontal dragging back on once a scroll tween ends.
	/// </summary>
	void onCompleteUpdateContentPosition() {
		scrollRect.GetComponent<ScrollRect>().horizontal = true;
	}

	/// <summary>
	/// End of each hop. It clears running and saves currentLevel, then either chains another
	/// runToLevel(0) or, once arrived, plays idle, shows child 0 on the current node and child 1 on
	/// the others, and makes the runner face right.
	/// </summary>
	void enterLevel() {
		running = false;
		PlayerPrefs.SetInt("currentLevel", currentLevel);

		SafePlayerPrefs.Save();
		if (!levelControl) {
			runToLevel(0);
		} else {
			player.GetComponent<Animator>().Play("idle_map");

			int iter = 0;
			foreach (GameObject level in levels) {
				if (currentLevel == iter) {
					if (iter != 0) {
						if (level.transform.childCount >= 1) {
							level.transform.GetChild(0).gameObject.SetActive(true);
						}
						if (level.transform.childCount >= 2) {
							level.transform.GetChild(1).gameObject.SetActive(false);
						}
					}

				} else {
					if (iter != 0) {
						if (level.transform.childCount >= 1) {
							level.transform.GetChild(0).gameObject.SetActive(false);
						}
						if (level.transform.childCount >= 2) {
							level.transform.GetChild(1).gameObject.SetActive(true);
						}
						player.transform.localScale = new Vector3(Mathf.Abs(player.transform.localScale.x),
															  player.transform.localScale.y,
															  player.transform.localScale.z);
					}
				}
				iter++;
			}

			animateScroll = true;
		}
	}

	public void GoToCover() {
		if (GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0)
			GetComponent<AudioSource>().Play();
		// The music objects are kept alive across the Cover load, while GoToTrophyRoom destroys
		// them before leaving.
		GameObject musicObject = GameObject.Find("CoverBackgroundMusic");
		if (musicObject != null) {
			DontDestroyOnLoad(musicObject);
		}

		GameObject musicObject2 = GameObject.Find("MapBackgroundMusic");
		if (musicObject2 != null) {
			DontDestroyOnLoad(musicObject2);
		}

		SceneManager.LoadScene("Cover");
	}

	public void SkipIntroManager() {
		nextText();
	}

	/// <summary>
	/// On the first visit it marks the intro seen and fades in the intro panel; the image fade's
	/// completion starts the text sequence. On later visits it hides the panel and, when
	/// tutorialShown is 0, raises the runner and clouds; otherwise it opens the tutorial.
	/// </summary>
	public void IntroManager() {
		if (PlayerPrefs.GetInt("introManagerShown") == 0) {
			PlayerPrefs.SetInt("introManagerShown", 1);
			SafePlayerPrefs.Save();

			player.GetComponent<SpriteRenderer>().sortingOrder = 0;

			LeanTween.alpha(clouds1, 0f, 0.01f);
			LeanTween.alpha(clouds2, 0f, 0.01f);
			LeanTween.alpha(clouds3, 0f, 0.01f);
			clouds1.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds2.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds3.GetComponent<SpriteRenderer>().sortingOrder = 0;

			introPanel.SetActive(true);

			LeanTween.alpha(introBgPanel.GetComponent<RectTransform>(), 0.25f, 0.75f).setDelay(0.25f);
			LeanTween.alpha(introImagePanel.GetComponent<RectTransform>(), 1f, 0.75f).setDelay(0.25f).setOnComplete(IntroManagerNextText);
			LeanTween.alpha(skipButton.GetComponent<RectTransform>(), 1f, 0.75f).setDelay(0.25f);
		} else {
			introPanel.SetActive(false);
			if (PlayerPrefs.GetInt("tutorialShown") == 0) {
				player.GetComponent<SpriteRenderer>().sortingOrder = 1;

				LeanTween.alpha(clouds1, 1f, 0.01f);
				LeanTween.alpha(clouds2, 1f, 0.01f);
				LeanTween.alpha(clouds3, 1f, 0.01f);
				clouds1.GetComponent<SpriteRenderer>().sortingOrder = 2;
				clouds2.GetComponent<SpriteRenderer>().sortingOrder = 2;
				clouds3.GetComponent<SpriteRenderer>().sortingOrder = 2;
			} else {
				showTutorial();
			}
		}
	}

	/// <summary>
	/// Each call advances one text: calls one to three show intro texts 0 to 2, and the fourth
	/// hides the panel and opens the tutorial.
	/// </summary>
	public void IntroManagerNextText() {
		currentText++;
		if (currentText < introTexts.Count) {
			// The index is copied so the fade callback shows the text chosen by this call even if
			// currentText moves on before the fade ends.
			int shownText = currentText;
			LeanTween.alphaText(introText.GetComponent<RectTransform>(), 0f, 0.5f).setOnComplete(() => {
				introText.GetComponent<Text>().text = introTexts[shownText];
				LeanTween.alphaText(introText.GetComponent<RectTransform>(), 1f, 0.5f);
			});
		} else {
			introPanel.SetActive(false);
			showTutorial();
		}
	}

	/// <summary>
	/// Appends one character every 0.02 seconds to whatever the text already holds. Clearing
	/// animatingText from outside makes the next step put the whole message in and stop.
	/// </summary>
	IEnumerator TypeText(string message) {
		animatingText = true;
		char[] letters = message.ToCharArray();
		for (int i = 0; i < letters.Length; i++) {
			char letter = letters[i];
			if (animatingText) {
				introText.GetComponent<Text>().text += letter;
				yield return new WaitForSeconds(0.02f);
			} else {
				introText.GetComponent<Text>().text = message;
				break;
			}
		}
		animatingText = false;
	}

	IEnumerator TypeTextTutorial(string message) {
		char[] letters = message.ToCharArray();
		for (int i = 0; i < letters.Length; i++) {
			char letter = letters[i];
			introTextTutorial.GetComponent<Text>().text += letter;
			yield return new WaitForSeconds(0.02f);
		}
	}

	/// <summary>
	/// Also marks the intro as seen, so the tutorial path counts as finishing it. The image, the
	/// fourth text and the skip button fade in, the last two after one second.
	/// </summary>
	public void showTutorial() {
		PlayerPrefs.SetInt("introManagerShown", 1);
		SafePlayerPrefs.Save();

		tutorial.SetActive(true);

		LeanTween.alpha(tutorial.transform.Find("Image").gameObject.GetComponent<RectTransform>(), 1f, 1f).setDelay(0.25f);

		introTextTutorial.GetComponent<Text>().text = initialText4;
		LeanTween.alpha(introTextTutorial.GetComponent<RectTransform>(), 1f, 0.5f).setDelay(1f);
		LeanTween.alpha(tutorial.transform.Find("Skip").gameObject.GetComponent<RectTransform>(), 1f, 0.5f).setDelay(1f);
		LeanTween.alphaText(tutorial.transform.Find("Skip").GetChild(0).gameObject.GetComponent<RectTransform>(), 1f, 0.5f).setDelay(1f);
	}

	/// <summary>
	/// While TypeText runs, a tap finishes the current text; otherwise it advances to the next one.
	/// </summary>
	public void nextText() {
		if (animatingText) {
			animatingText = false;
		} else {
			IntroManagerNextText();
		}
	}

	public void GoToTrophyRoom() {
		if (GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0)
			GetComponent<AudioSource>().Play();
		GameObject musicObject = GameObject.Find("CoverBackgroundMusic");
		if (musicObject != null) {
			Destroy(musicObject);
		}

		GameObject musicObject2 = GameObject.Find("MapBackgroundMusic");
		if (musicObject2 != null) {
			Destroy(musicObject2);
		}

		Analytics.CustomEvent("GoToTrophyRoom", new Dictionary<string, object>
		{
		{ "user", SystemInfo.deviceUniqueIdentifier }
		});
		SceneManager.LoadScene("TrophyRoom");
	}

	/// <summary>
	/// With the intro already seen, resetting tutorialShown to 0 makes IntroManager take the branch
	/// that raises the runner and clouds.
	/// </summary>
	public void ShowTutorial() {
		PlayerPrefs.SetInt("tutorialShown", 0);
		IntroManager();
	}

	/// <summary>
	/// Parallax for the big clouds: x = |content x| - 3600, clamped to [1650, 3380]. Content at
	/// -6000 gives 2400, at -4000 gives 400, raised to 1650, and at -8000 gives 4400, capped to
	/// 3380. It is skipped while animatingClouds is set.
	/// </summary>
	public void onScroll() {
		if (!animatingClouds) {
			float minPosition = 1650f;
			float maxPosition = 3380f;
			float cloudsPos = Mathf.Max(minPosition, Mathf.Min(maxPosition, Mathf.Abs(scrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x) - 3600));
			bigClouds.GetComponent<RectTransform>().anchoredPosition = new Vector2(cloudsPos, bigClouds.GetComponent<RectTransform>().anchoredPosition.y);
		}
	}

	public void LogFacebook() {

		Analytics.CustomEvent("ShowFacebookLoginPopup", new Dictionary<string, object>
		{
		{ "user", SystemInfo.deviceUniqueIdentifier }
		});
		// Opens the login popup when no Facebook session exists and the disconnect popup
		// otherwise; both push the runner and clouds back.
		if (!FB.IsLoggedIn) {
			GetComponent<UIPopups>().animateFacebookPopup();

			player.GetComponent<SpriteRenderer>().sortingOrder = 0;

			LeanTween.alpha(clouds1, 0f, 0.01f);
			LeanTween.alpha(clouds2, 0f, 0.01f);
			LeanTween.alpha(clouds3, 0f, 0.01f);
			clouds1.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds2.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds3.GetComponent<SpriteRenderer>().sortingOrder = 0;
		} else {
			GetComponent<UIPopups>().animateFacebookDisconnectPopup();

			player.GetComponent<SpriteRenderer>().sortingOrder = 0;

			LeanTween.alpha(clouds1, 0f, 0.01f);
			LeanTween.alpha(clouds2, 0f, 0.01f);
			LeanTween.alpha(clouds3, 0f, 0.01f);
			clouds1.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds2.GetComponent<SpriteRenderer>().sortingOrder = 0;
			clouds3.GetComponent<SpriteRenderer>().sortingOrder = 0;
		}
	}

	public void connectFacebook() {

		Analytics.CustomEvent("ConnectToFacebook", new Dictionary<string, object>
		{
		{ "user", SystemInfo.deviceUniqueIdentifier }
		});
		GetComponent<ZenvoFen.EasyFBMaster>().LoginFB(true);
	}

	public void disconnectFacebook() {

		Analytics.CustomEvent("DisconnectFromFacebook", new Dictionary<string, object>
		{
		{ "user", SystemInfo.deviceUniqueIdentifier }
		});
		GetComponent<ZenvoFen.EasyFBMaster>().LogoutFB();
	}

	public void inviteFacebook() {
		// Sends an app invite with no preview image and logs the raw result.
		FB.Mobile.AppInvite(
			new System.Uri("https://www.runnergame.example"),
			null,
			delegate (IAppInviteResult result) {
				Debug.Log(result.RawResult);
			});
	}

	public void Multiplayer() {
		GetComponent<UIPopups>().animateMultiplayerPopup();

		player.GetComponent<SpriteRenderer>().sortingOrder = 0;

		LeanTween.alpha(clouds1, 0f, 0.01f);
		LeanTween.alpha(clouds2, 0f, 0.01f);
		LeanTween.alpha(clouds3, 0f, 0.01f);
		clouds1.GetComponent<SpriteRenderer>().sortingOrder = 0;
		clouds2.GetComponent<SpriteRenderer>().sortingOrder = 0;
		clouds3.GetComponent<SpriteRenderer>().sortingOrder = 0;
	}
}
