/*
 * Drives the end-of-level goal shot: StartKick resets the ball and tweens it toward the goal,
 * LeanTween calls ScoreGoal on every update of that tween, and it calls Bounce when the tween
 * ends. ScoreGoal works in two stages as the ball's x passes two thresholds around the goal. The
 * first stage can play the goal animation. The second stage ducks the music, plays the ball's
 * sound, schedules fireworks and the victory popup, and shakes the goal. The popup step turns
 * golden balls and level completion into coins stored in PlayerPrefs. How big each effect is
 * depends on the current kick count.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class BallGoal : MonoBehaviour {

	public int direction = 1;
	/// <summary>
	/// Stage counter for ScoreGoal: 0 before the first threshold, 1 after it, 2 after the second.
	/// It only moves forward, so each stage runs at most once per component.
	/// </summary>
	private int firstTime = 0;
	/// <summary>
	/// Set once the goal sound starts, so that Update only restores the music volume after that
	/// sound has played.
	/// </summary>
	private bool startedPlaying = false;

	public float newX = 3.75f;
	public Vector3 initialPosition;
	/// <summary>
	/// Stays null in single-player; every kick lookup then reads the object named "Player" instead.
	/// </summary>
	private GameObject multiplayerPlayer;
	private GameObject fireworks;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// After the goal sound finishes, this raises the music back from the 0.01 that ScoreGoal
		// ducked it to, and it does so again every frame.
		if (PlayerPrefs.GetInt ("musicOff", 0) == 0) {
			if (startedPlaying) {
				if (!GetComponent<AudioSource> ().isPlaying) {
					GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioSource> ().volume = 0.09f;
				}
			}
		}
	}

	public void StartKick () {
		gameObject.transform.position = initialPosition;
		if (GameObject.Find ("NetworkManager") != null) {
			bool searchedOtherPlayer = false;
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("Player")) {
				// The tween targets a player with hasWon == 1, or any player that comes after one
				// with hasWon == -1 in the tag search order. For example, with [A: -1, B: 0], A
				// sets the flag and B is chosen.
				if (g.GetComponent<NetworkNewPlayer> ().hasWon == 1 || searchedOtherPlayer) {
					multiplayerPlayer = g;

					// With kicks < 5 the target is (newX+0.5, y-0.1) over 0.6 s; otherwise it is
					// (newX, y+0.2) over 0.15 s. z is fixed at -9.58.
					LeanTween.move (gameObject, new Vector3 (newX + ((g.GetComponent<NetworkNewPlayer> ().kicks < 5) ? 0.5f : 0), initialPosition.y + 0.2f - ((g.GetComponent<NetworkNewPlayer> ().kicks < 5) ? 0.3f : 0), -9.58f), 0.15f + ((g.GetComponent<NetworkNewPlayer> ().kicks < 5) ? 0.45f : 0)).setOnComplete (Bounce).setOnUpdate (ScoreGoal);
				} else if (g.GetComponent<NetworkNewPlayer> ().hasWon == -1) {
					searchedOtherPlayer = true;
				}
			}
		} else {
			LeanTween.move (gameObject, new Vector3 (newX + ((GameObject.Find ("Player").GetComponent<NewPlayer> ().kicks < 5) ? 0.5f : 0), initialPosition.y + 0.2f - ((GameObject.Find ("Player").GetComponent<NewPlayer> ().kicks < 5) ? 0.3f : 0), -9.58f), 0.15f + ((GameObject.Find ("Player").GetComponent<NewPlayer> ().kicks < 5) ? 0.45f : 0)).setOnComplete (Bounce).setOnUpdate (ScoreGoal);
		}
	}

	public void ScoreGoal (float value) {
		// Stage 1 needs the ball within 1.935 of the goal's x on the side set by direction. The
		// goal animation then plays only above 1 kick in multiplayer or above 10 kicks in
		// single-player.
		if ((gameObject.transform.position.x < (GameObject.FindGameObjectWithTag ("Goal").transform.position.x + 1.935f) && direction == 1) || (gameObject.transform.position.x > (GameObject.FindGameObjectWithTag ("Goal").transform.position.x - 1.935f) && direction == -1)) {
			if (firstTime == 0) {
				firstTime = 1;
				if (multiplayerPlayer != null) {
					if (multiplayerPlayer.GetComponent<NetworkNewPlayer> ().kicks > 1) {
						GameObject.FindGameObjectWithTag ("Goal").transform.GetChild (0).GetComponent<Animator> ().Play ("goal_score");
					}
				} else {
					if (GameObject.Find ("Player").GetComponent<NewPlayer> ().kicks > 10) {
						GameObject.FindGameObjectWithTag ("Goal").transform.GetChild (0).GetComponent<Animator> ().Play ("goal_score");
					}
				}
				// Returning here means stage 2 cannot fire on the same tween update as stage 1.
				return;
			}
		}

		// Stage 2 uses the tighter 1.735 threshold, so it fires on a later tween update than stage
		// 1.
		if ((gameObject.transform.position.x < (GameObject.FindGameObjectWithTag ("Goal").transform.position.x + 1.735f) && direction == 1) || (gameObject.transform.position.x > (GameObject.FindGameObjectWithTag ("Goal").transform.position.x - 1.735f) && direction == -1)) {
			if (firstTime == 1) {
				firstTime = 2;

				if (PlayerPrefs.GetInt ("musicOff", 0) == 0) {
					GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioSource> ().volume = 0.01f;
					GetComponent<AudioSource> ().Play ();
					startedPlaying = true;
				}
				int kicks = (multiplayerPlayer != null) ? multiplayerPlayer.GetComponent<NetworkNewPlayer> ().kicks : GameObject.Find ("Player").GetComponent<NewPlayer> ().kicks;
				// With kicks = 4 the loop runs while i < 8, giving 8 fireworks at 0.25 + i*0.121
				// s, the last at about 1.10 s. The popup follows at 3.25 s.
				for (int i = 0; i < (2 + kicks * 1.5f); i++) {
					float delay = 0.25f + i * (0.125f - (kicks * 0.001f));
					Invoke ("createFireworks", delay);
				}
				Invoke ("showVictoryPopup", 3.25f);

				// The bounds are strict, so 5, 10, 15 and anything below 6 kicks get no tint or
				// shake.
				if (kicks > 5 && kicks < 10) {
					print ("1st");
					LeanTween.color (GameObject.Find ("Goal").transform.GetChild (0).gameObject, new Color (1, 0.8f, 0.8f), 0.25f).setDelay (0.25f)
							.setOnComplete (() => LeanTween.color (GameObject.Find ("Goal").transform.GetChild (0).gameObject, new Color (1, 1, 1), 0.25f));
					// The offset's sign follows the goal's flipped x scale. The completion tween
					// moves the goal back by the same amount.
					LeanTween.moveX (GameObject.Find ("Goal"), GameObject.Find ("Goal").transform.position.x + ((GameObject.Find ("Goal").transform.localScale.x > 0) ? 0.2f : -0.2f), 0.25f).setDelay (0.25f)
							.setOnComplete (() => LeanTween.moveX (GameObject.Find ("Goal"), GameObject.Find ("Goal").transform.position.x + ((GameObject.Find ("Goal").transform.localScale.x > 0) ? -0.2f : 0.2f), 0.25f));
				} else if (kicks > 10 && kicks < 15) {
					print ("2nd");
					LeanTween.color (GameObject.Find ("Goal").transform.GetChild (0).gameObject, new Color (0.9f, 0.5f, 0.5f), 0.25f).setDelay (0.25f)
							.setOnComplete (() => LeanTween.color (GameObject.Find ("Goal").transform.GetChild (0).gameObject, new Color (1, 1, 1), 0.25f));
					LeanTween.moveX (GameObject.Find ("Goal"), GameObject.Find ("Goal").transform.position.x + ((GameObject.Find ("Goal").transform.localScale.x > 0) ? 0.5f : -0.5f), 0.25f).setDelay (0.3f)
							.setOnComplete (() => LeanTween.moveX (GameObject.Find ("Goal"), GameObject.Find ("Goal").transform.position.x + ((GameObject.Find ("Goal").transform.localScale.x > 0) ? -0.5f : 0.5f), 0.45f));
				} else if (kicks > 15) {
					print ("3rd");
					LeanTween.color (GameObject.Find ("Goal").transform.GetChild (0).gameObject, new Color (0.7f, 0, 0), 0.25f).setDelay (0.25f)
							.setOnComplete (() => LeanTween.color (GameObject.Find ("Goal").transform.GetChild (0).gameObject, new Color (1, 1, 1), 0.25f).setDelay (0.25f));
					LeanTween.moveX (GameObject.Find ("Goal"), GameObject.Find ("Goal").transform.position.x + ((GameObject.Find ("Goal").transform.localScale.x > 0) ? 1.75f : -1.75f), 0.25f).setDelay (0.35f)
							.setOnComplete (() => LeanTween.moveX (GameObject.Find ("Goal"), GameObject.Find ("Goal").transform.position.x + ((GameObject.Find ("Goal").transform.localScale.x > 0) ? -1.75f : 1.75f), 0.55f));
				}
			}
		}
	}


	public void Bounce () {
		int kicks = (multiplayerPlayer != null) ? multiplayerPlayer.GetComponent<NetworkNewPlayer> ().kicks : GameObject.Find ("Player").GetComponent<NewPlayer> ().kicks;
		// At more than 10 kicks the ball is hidden instead of bouncing. Otherwise the goal goes
		// back to idle and the ball drops to 0.1 below its start with a bounce ease.
		if (kicks > 10) {
			GetComponent<SpriteRenderer> ().enabled = false;
		} else {
			GameObject.FindGameObjectWithTag ("Goal").transform.GetChild (0).GetComponent<Animator> ().Play ("goal_idle");
			gameObject.GetComponent<Animator> ().Play ("ball_end");
			LeanTween.move (gameObject, new Vector3 (gameObject.transform.position.x, initialPosition.y - 0.1f, -9.58f), 0.15f).setEase (LeanTweenType.easeInOutBounce);
		}
	}

	public void createFireworks () {
		// Fireworks land at a random x from 2.5 left to 1 right of the goal, and 0.25 above it.
		float randomX = Random.Range (GameObject.FindGameObjectWithTag ("Goal").transform.position.x - 2.5f, GameObject.FindGameObjectWithTag ("Goal").transform.position.x + 1);
		Instantiate (fireworks, new Vector3 (randomX, GameObject.FindGameObjectWithTag ("Goal").transform.position.y + 0.25f, GameObject.FindGameObjectWithTag ("Goal").transform.position.z), Quaternion.identity);
	}

	public void showVictoryPopup () {
		// Multiplayer earns no coins but adds one life. Single-player coins come from
		// getRewardCoins, and the amount is saved both as the last reward and added to the total.
		int rewardedCoins = (multiplayerPlayer == null) ? getRewardCoins() : 0;
		if (multiplayerPlayer != null) {
			PlayerPrefs.SetInt ("lifes", PlayerPrefs.GetInt ("lifes") + 1);
		}
		PlayerPrefs.SetInt ("rewardedCoins", rewardedCoins);
		PlayerPrefs.SetInt ("coins", PlayerPrefs.GetInt ("coins") + rewardedCoins);

		SafePlayerPrefs.Save ();

		GameObject.FindGameObjectWithTag ("Canvas").GetComponent<UIPopups> ().animateVictoryPopup ();
	}

	public int getRewardCoins () {
		int numberOfCoins = 0;
		int numberOfNewCoins = 0;


		PlayerPrefs.SetInt ("tempCoin0", 0);
		PlayerPrefs.SetInt ("tempCoin1", 0);
		PlayerPrefs.SetInt ("tempCoin2", 0);
		print ("GOLDEN STEP 1");

		// Each golden ball has a per-scene state key. If a picked ball's key is 1, it becomes 2
		// and counts as new. If an unpicked ball's key is already 2, it is recorded as earlier.
		// Each recorded ball takes the next tempCoin slot, with value 1 for new and 2 for earlier.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("GoldenBall")) {
			if (go.GetComponent<GoldenBall> ().picked) {
				if (PlayerPrefs.GetInt (SceneManager.GetActiveScene().name + "goldenball_" + go.GetComponent<GoldenBall>().ballId + "_aux") == 1) {
					print("STEP 1");
					PlayerPrefs.SetInt("tempCoin"+numberOfCoins, 1);
					PlayerPrefs.SetInt (SceneManager.GetActiveScene().name + "goldenball_" + go.GetComponent<GoldenBall> ().ballId + "_aux", 2);
					numberOfCoins++; numberOfNewCoins++;
				} else if (PlayerPrefs.GetInt (SceneManager.GetActiveScene().name + "goldenball_" + go.GetComponent<GoldenBall>().ballId + "_aux") == 2) {
					print("STEP 2");
				}
			} else {
				if (PlayerPrefs.GetInt (SceneManager.GetActiveScene().name + "goldenball_" + go.GetComponent<GoldenBall>().ballId + "_aux") == 2) {
					print("STEP 3");
					PlayerPrefs.SetInt("tempCoin"+numberOfCoins, 2);
					numberOfCoins++;
				}
			}
		}

		print ("tempCoin0 | 1: " + PlayerPrefs.GetInt ("tempCoin0", 0));
		print ("tempCoin1 | 1: " + PlayerPrefs.GetInt ("tempCoin1", 0));

		// These three compare-and-swap steps sort slots 0 to 2 in descending order. For example,
		// [0,1,2] becomes [1,0,2], then [2,0,1], then [2,1,0].
		if (PlayerPrefs.GetInt("tempCoin0", 0) < PlayerPrefs.GetInt("tempCoin1", 0)) {
			int tempCoinNum = PlayerPrefs.GetInt("tempCoin0", 0);
			PlayerPrefs.SetInt("tempCoin0", PlayerPrefs.GetInt("tempCoin1", 0));
			PlayerPrefs.SetInt("tempCoin1", tempCoinNum);
		}

		print ("tempCoin0 | 2: " + PlayerPrefs.GetInt ("tempCoin0", 0));
		print ("tempCoin1 | 2: " + PlayerPrefs.GetInt ("tempCoin1", 0));

		if (PlayerPrefs.GetInt("tempCoin0", 0) < PlayerPrefs.GetInt("tempCoin2", 0)) {
			int tempCoinNum = PlayerPrefs.GetInt("tempCoin0", 0);
			PlayerPrefs.SetInt("tempCoin0", PlayerPrefs.GetInt("tempCoin2", 0));
			PlayerPrefs.SetInt("tempCoin2", tempCoinNum);
		}

		print ("tempCoin0 | 3: " + PlayerPrefs.GetInt ("tempCoin0", 0));
		print ("tempCoin1 | 3: " + PlayerPrefs.GetInt ("tempCoin1", 0));
		print ("tempCoin2 | 3: " + PlayerPrefs.GetInt ("tempCoin2", 0));

		if (PlayerPrefs.GetInt("tempCoin1", 0) < PlayerPrefs.GetInt("tempCoin2", 0)) {
			int tempCoinNum = PlayerPrefs.GetInt("tempCoin1", 0);
			PlayerPrefs.SetInt("tempCoin1", PlayerPrefs.GetInt("tempCoin2", 0));
			PlayerPrefs.SetInt("tempCoin2", tempCoinNum);
		}

		print ("tempCoin0 | 4: " + PlayerPrefs.GetInt ("tempCoin0", 0));
		print ("tempCoin1 | 4: " + PlayerPrefs.GetInt ("tempCoin1", 0));
		print ("tempCoin2 | 4: " + PlayerPrefs.GetInt ("tempCoin2", 0));


		// A stored value of 0 means a first clear: 10 coins per level plus 10, 25 or 50 by kick
		// tier. Replays get 0.
		int coinsGained = PlayerPrefs.GetInt (SceneManager.GetActiveScene().name + "coins", 0);
		if (coinsGained == 0) {
			coinsGained = GameObject.Find ("Canvas").GetComponent<UIControls> ().level * 10;
			if (GameObject.Find("Player").GetComponent<NewPlayer>().kicks > 5 && GameObject.Find("Player").GetComponent<NewPlayer>().kicks < 10) { 
				coinsGained += 10;
			} else if (GameObject.Find("Player").GetComponent<NewPlayer>().kicks > 10 && GameObject.Find("Player").GetComponent<NewPlayer>().kicks < 15) { 
				coinsGained += 25;
			} else if (GameObject.Find("Player").GetComponent<NewPlayer>().kicks > 15) {
				coinsGained += 50;
			}
			// The flag is set before the tutorial check, so a tutorial clear also uses up the
			// first-clear bonus.
			PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "coins", 1);
		} else {
			coinsGained = 0;
		}


		if (GameObject.Find ("Canvas").GetComponent<Tutorial> () != null) {
			coinsGained = 0;
		}

		// Example: level 3, 12 kicks and one new golden ball give 30 + 25 + 100 = 155.
		return (numberOfNewCoins * 100) + coinsGained;
	}
}
