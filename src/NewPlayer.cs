/*
 * Drives a single-player platformer character and much of the level around it. Awake and Start
 * reset the player, the enemies, the collectibles and the checkpoints from PlayerPrefs. Update
 * reads touch input to run, jump and wall-jump, counts down the three power-ups, and handles the
 * kick mini-game once the goal is reached. The collision and trigger handlers switch between
 * landing, wall contact, death and goal. Death and victory go through Invoke chains: GameOver,
 * then GoalOpen, then playerKick, then playerWon. Most methods return at once when a
 * NetworkNewPlayer component is on the same object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Analytics;

/// <summary>
/// Facing, ground and wall contact, jump state and power-up flags are shared fields. The physics
/// callbacks set them, and Update reads them to choose the next move.
/// </summary>
public class NewPlayer : NetworkBehaviour {
	/// <summary>
	/// Horizontal force for Run and RunJump. Awake overwrites these three tuning values with 190,
	/// 395 and 510 unless networked, so the inspector defaults only matter for networked players.
	/// </summary>
	public float speed = 100.0f;
	public float jumpSpeed = 700.0f;
	public float jumpWallSpeed = 700.0f;
	/// <summary>
	/// Either +1 or -1. It is multiplied into the horizontal force and into the sprite's x scale,
	/// so flipping its sign turns the player around.
	/// </summary>
	public float direction = 1.0f;
	/// <summary>
	/// 0 while grounded or clinging, 1 after a jump or after leaving both floor and wall. Any
	/// collision while active sets it back to 0. Touch input only jumps while it is 0.
	/// </summary>
	public int jumping = 0;
	/// <summary>
	/// Movement, input and collision handling only run while this is true. Death, the goal and
	/// GoalWall clear it.
	/// </summary>
	public bool active = false;
	public bool onWall = false;
	public bool onFloor = true;
	public bool onPlatform = false;
	/// <summary>
	/// Counts overlapping floor contacts. OnCollisionEnter2D adds one and OnCollisionExit2D
	/// subtracts one, clamped at 0. onFloor only turns false when the count reaches 0, so with two
	/// tiles touching, leaving one keeps the player grounded.
	/// </summary>
	public int onFloorCount = 1;
	/// <summary>
	/// Set on leaving the floor away from a wall and cleared on leaving a wall. Update uses it to
	/// refuse an automatic wall bounce right after running off a floor into a wall.
	/// </summary>
	public bool wasOnFloor = true;
	public bool wasOnPlatform = false;
	public int completedTimes = 0;
	public int initialDirection;

	public Animator animator;

	/// <summary>
	/// RandomTrick only tries again after trickTimeOffset seconds past this time, and succeeds when
	/// a 0–1000 roll falls under randomTrickTreshold.
	/// </summary>
	protected float lastTrickTime;
	protected float trickTimeOffset = 10.0f;
	protected float randomTrickTreshold = 10.0f;
	public bool sliding = false;
	/// <summary>
	/// Cleared when a tap wall-jumps from the floor, so the next held-touch frame does not also
	/// bounce off the wall. Each new tap sets it again.
	/// </summary>
	protected bool wallJumpControl = true;
	/// <summary>
	/// True until the first tap begins. While true, Update skips the held-touch jump branch, so the
	/// first touch only goes through the TouchPhase.Began logic.
	/// </summary>
	protected bool firstTime = true;
	/// <summary>
	/// Makes the camera intro and the initial setLifes run once per scene. Both the checkpoint path
	/// and the final block in Start clear it.
	/// </summary>
	protected bool firstTimeCamera = true;

	protected bool kicked = false;
	/// <summary>
	/// Steps through 0..4 as the cheer animation alternates between frames 3 and 4. The win sound
	/// plays on the even steps, so at most two plays while it climbs to 4.
	/// </summary>
	protected int celebrated = 0;
	public bool allBallsPicked = true;
	public BallGoal ballGoal;
	/// <summary>
	/// When set, Start places the player at firstPosition at once and freezes the camera point,
	/// instead of invoking StartPlaying after a delay.
	/// </summary>
	public bool cameraNoMovement = false;
	/// <summary>
	/// Set by entering the trigger named "Deactivator". While set, Update ignores touch jumps.
	/// Start clears it.
	/// </summary>
	protected bool deactivated = false;
	public int currentLevel = 0;

	public AudioClip runSound;
	public AudioClip[] jumpSound;
    public AudioClip[] dieSound;
    public AudioClip[] winSound;
	protected AudioSource sound;

	/// <summary>
	/// Copied from Platform.type on landing on a ManholeCover and reset to 0 on leaving it. Types 1
	/// and -1 make floor taps use RunJump. Type 1 also sets gravity to 100 while standing still on
	/// it.
	/// </summary>
	public int currentPlatformType = 0;

	public bool dead = false;

	/// <summary>
	/// Start sets each of these three flags to true and then calls its setter, which flips it, so
	/// all three begin each run false with their UI refreshed.
	/// </summary>
	public bool invincible = false;
	public bool slowTime = false;
	public bool extraLife = true;

	/// <summary>
	/// Colour source for the invincibility strobe. Update samples it with PingPong(Time.time /
	/// strobeDuration, 1). At 3 s with duration 2, 1.5 bounces back to 0.5.
	/// </summary>
	public Gradient myGradient;
	public float strobeDuration = 2.0f;

	/// <summary>
	/// 0 when the power-up panel is hidden and 1 when shown. togglePowerUps flips it, and death or
	/// the goal hide the panel through it.
	/// </summary>
	protected int powerUpsShown = 0;

	//powerups control variables
	public bool slowTimeFirstTime = true;
	public bool invincibleReady = false;
	public bool slowTimeReady = false;
	public bool extraLifeReady = false;
	/// <summary>
	/// Seconds remaining for each active power-up. Update counts down invincibility and slow time
	/// and toggles them off below zero. The setters refill them to 15, 1000 and 15.
	/// </summary>
	protected float invincibleTimeLeft = 15.0f;
	protected float slowTimeTimeLeft = 1000.0f;
	protected float extraLifeTimeLeft = 15.0f;
	/// <summary>
	/// Extra factor on horizontal force when Time.timeScale is not 1. For example, 190 speed
	/// becomes 209 when the Space slow-motion is on.
	/// </summary>
	protected float slowTimeGravity = 1.1f;

	public bool tutorial = false;

	protected bool preparingToKick = false;
	/// <summary>
	/// Taps counted during the kick window opened by GoalOpen. The count chooses both the kicker
	/// bar sprite and how far the goal ball travels.
	/// </summary>
	public int kicks = 0;
	public List<Sprite> kickerSprites;

	/// <summary>
	/// 0 means no facing was saved. Otherwise it holds the direction at the moment an extra life
	/// was spent, and GameOver restores it at the respawn.
	/// </summary>
	public float extraLifeDirection = 0.0f;

	//extra color
	protected Color[] colors = {Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta};
	protected int currentColorIndex = 0;

	/// <summary>
	/// Its x scale sign is the visible facing. Code that flips it uses Mathf.Abs of the current x
	/// times direction, so repeated calls stay consistent.
	/// </summary>
	protected GameObject sprite;
	/// <summary>
	/// Respawn point used by GameOver when no extra life is pending. Start sets it from the
	/// checkpoint, from firstPosition or from the current position.
	/// </summary>
	public Vector3 initialPosition;
	/// <summary>
	/// Position at the end of the previous active frame. Update compares it with the current y to
	/// detect falling along a wall.
	/// </summary>
	protected Vector3 lastPosition;
	/// <summary>
	/// (999, 999, 999) marks that no extra-life respawn is pending. Start uses that marker to
	/// decide whether saved checkpoints, birds, balls and vuvuzelas must be restored.
	/// </summary>
	protected Vector3 extraLifePosition;
	protected Vector3 firstPosition;
	protected Vector3 goalCameraPosition;
	protected GameObject lifesText;
	protected GameObject invincibleText;
	protected GameObject slowTimeText;
	protected GameObject extraLifeText;
	protected GameObject invincibleButton;
	protected GameObject slowTimeButton;
	protected GameObject extraLifeButton;
	protected GameObject kickerBar;
	protected GameObject tapFinger;
	protected GameObject trapDoor;
	protected GameObject powerUps;
	protected GameObject[] platforms;
	protected GameObject networkManager;

	/// <summary>
	/// Cached in Awake. Nearly every method checks it first and returns, leaving networked players
	/// to other code.
	/// </summary>
	private bool hasNetwork;

	public virtual void Awake() {
        // If SafePlayerPrefs reports an edit, the player goes straight to the "Cover" scene. The
        // rest of Awake still runs during this frame.
        if (SafePlayerPrefs.HasBeenEdited()) {
            SceneManager.LoadScene("Cover");
        }
		
		Application.targetFrameRate = 60;
		// Must be set before the other methods run, because they all branch on it. Networked
		// players skip the rest of Awake.
		hasNetwork = (GetComponent<NetworkNewPlayer>() != null);
		if(hasNetwork) {
			return;
		}

		// Starts with no pending extra-life respawn, so Start performs a full level restore.
		extraLifePosition = new Vector3(999.0f, 999.0f, 999.0f);

		// Sends one analytics event per scene load. It is named after the tutorial level if a
		// Tutorial component is on Canvas, otherwise after the UIControls level, for example
		// "PlayLevel7", and it carries the device id.
		if(GameObject.Find("Canvas").GetComponent<Tutorial>() != null) {
			string customEvent = "PlayTutorial" + GameObject.Find("Canvas").GetComponent<Tutorial>().TutorialLevel;
			Dictionary<string, object> customparams = new Dictionary<string, object>();
        	customparams.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(customEvent, customparams);
		} else if(GameObject.Find("Canvas").GetComponent<UIControls>() != null) {
			string customEvent = "PlayLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> customparams = new Dictionary<string, object>();
        	customparams.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(customEvent, customparams);
		}

		// Snaps the power-up panel to its hidden x of 200, matching powerUpsShown 0.
		if(powerUps != null) {
			LeanTween.move(powerUps.GetComponent<RectTransform>(), new Vector2(200.0f, 105.0f), 0.05f);
		}
		jumpSpeed = 395.0f;
		speed = 190.0f;
		jumpWallSpeed = 510.0f;
		// Interpolation smooths the rendered position between physics steps. Start later freezes
		// rotation.
		GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.Interpolate;
	}

	// Use this for initialization
	public virtual void Start () {
		// Start both begins the level and resets it after every death, since GameOver calls it
		// again. It restores player state, power-ups, checkpoint placement, platforms, enemies and
		// collectibles from PlayerPrefs, and on the first call it also plays the camera intro.
		if(hasNetwork) {
			return;
		}

		// ResetForces can run before Start through GameOver, so the AudioSource is looked up
		// lazily in both places.
		if(null == sound) {
			sound = GetComponent<AudioSource>();
		}
		deactivated = false;

		preparingToKick = false;
		kicks = 0;

		//count complete level 1 time
		if(!tutorial) {
			// Counts plays of this level, per level number. playerWon later checks for a count of
			// 1 to award the first-try completion achievement.
			PlayerPrefs.SetInt("achievement_complete_level_value_" + GameObject.Find("Canvas").GetComponent<UIControls>().level, PlayerPrefs.GetInt("achievement_complete_level_value_" + GameObject.Find("Canvas").GetComponent<UIControls>().level, 0) + 1);
		}

		bool musicSetting = PlayerPrefs.GetInt("musicOff", 0) == 0;
        //play the music
		if(GameObject.FindGameObjectsWithTag("Music").Length == 1) {
			if(musicSetting) {
				GameObject.FindGameObjectsWithTag("Music")[0].GetComponent<AudioSource>().volume = 0.09f;
			} else {
				GameObject.FindGameObjectsWithTag("Music")[0].GetComponent<AudioSource>().volume = 0.0f;
			}
			gameObject.GetComponent<AudioSource>().Play();
		}

		animator = sprite.GetComponent<Animator>();	

		// Each setter flips its flag, so setting true first guarantees every power-up ends up off
		// with its button enabled and its counter text refreshed.
		invincible = true;
		setInvicible();

		slowTime = true;
		setSlowTime();

		extraLife = true;
		setExtraLife();

		gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

		if(!tutorial) {
			// Stores the level number with an offset that depends on the stored value. Over 30 it
			// adds 2, over 15 it adds 1. For example, a stored 20 with UIControls.level 18 writes
			// 19.
			PlayerPrefs.SetInt("currentLevel", PlayerPrefs.GetInt("currentLevel") > 15 ? (PlayerPrefs.GetInt("currentLevel") > 30 ? GameObject.Find("Canvas").GetComponent<UIControls>().level + 2 : GameObject.Find("Canvas").GetComponent<UIControls>().level + 1) : GameObject.Find("Canvas").GetComponent<UIControls>().level);
            SafePlayerPrefs.Save();
		}

		// -1 means no checkpoint was chosen for this scene. Otherwise index k places the player at
		// the object "Checkpoint" + (k + 1).
		int selectedCheckpoint = PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "selectedCheckpoint", -1);
		dead = false;
		if(selectedCheckpoint != -1) {
			if(firstTimeCamera) {
				if(GameObject.Find("Canvas").GetComponent<UIControls>() != null) {
					GameObject.Find("Canvas").GetComponent<UIControls>().active = true;
					GameObject.Find("Canvas").GetComponent<UIControls>().showInfo();
				}
				GameObject.Find("Canvas").GetComponent<UIPopups>().isMoving = false;
			}
			firstTimeCamera = false;
			setLifes();
			// Puts the player 0.235 below the checkpoint's pivot and keeps the player's own z.
			gameObject.transform.position = new Vector3(GameObject.Find("Checkpoint" + (selectedCheckpoint + 1)).transform.position.x, GameObject.Find("Checkpoint" + (selectedCheckpoint + 1)).transform.position.y - 0.235f, transform.position.z);
			initialDirection = GameObject.Find("Checkpoint" + (selectedCheckpoint + 1)).GetComponent<Checkpoints>().direction;
			lastPosition = gameObject.transform.position;
			initialPosition = lastPosition;

			// On a full restore, checks checkpoint flags 0 to 4 and replays the activated
			// animation for each nonzero one whose object exists.
			if(extraLifePosition.x == 999.0f && extraLifePosition.y == 999.0f) {
				for(int i = 0; i < 5; i++) {
					if(GameObject.Find("Checkpoint" + (i + 1)) != null) {
						if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "checkpoint_" + i, 0) != 0) {
							GameObject.Find("Checkpoint" + (i + 1)).GetComponent<Checkpoints>().activated = true;
							GameObject.Find("Checkpoint" + (i + 1)).transform.GetChild(0).GetComponent<Animator>().Play("checkpoint_activated");
						}
					}
				}
			}
		}

		firstTime = true;
		wallJumpControl = true;
		wasOnFloor = true;

		currentPlatformType = 0;
		// Puts each triggered platform back at its minYPosition, so moving platforms start from
		// the bottom after every respawn.
		foreach(var platform in platforms) {
			if(platform != null && platform.GetComponent<PlatformTrigger>() != null) {
				platform.GetComponent<PlatformTrigger>().platform.transform.position = new Vector3(platform.GetComponent<PlatformTrigger>().platform.transform.position.x, platform.GetComponent<PlatformTrigger>().platform.GetComponent<Platform>().minYPosition, platform.GetComponent<PlatformTrigger>().platform.transform.position.z);
			}
		}

		// Stops leftover motion before Run adds force, so a respawn does not keep the death
		// velocity.
		ResetForces();
		if(active) {
			Run();
		}

		// Makes the goal solid again, since reaching it turned it into a trigger, and resets its
		// animation.
		if(GameObject.Find("Goal") != null) {
			GameObject.Find("Goal").GetComponent<BoxCollider2D>().isTrigger = false;
			GameObject.Find("Goal").transform.GetChild(0).GetComponent<Animator>().Play("goal_idle");
		}
		if(extraLifePosition.x == 999.0f && extraLifePosition.y == 999.0f) {
			lastPosition = gameObject.transform.position;
			initialPosition = lastPosition;
		}
		animator.Play("idle");
		// A saved extraLifeDirection is kept here so GameOver can apply it after this call.
		// Otherwise the facing comes from the checkpoint, or +1 when none is set.
		if(extraLifeDirection == 0.0f) {
			if(initialDirection != 0) {
				direction = initialDirection;
			} else {
				direction = 1.0f;
			}
			sprite.transform.localScale = new Vector3(Mathf.Abs(sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
		}
		jumping = 0;
		lastTrickTime = 0.0f;
		onWall = false;
		onFloor = true;
		onPlatform = false;
		onFloorCount = 1;
		sliding = false;
		wasOnPlatform = false;
		allBallsPicked = false;
		kicked = false;

		// Clears values of 1 (taken but not banked) before the collectible loops below read the
		// saved states.
		resetProgress();

		//show/hide enemies
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		foreach(var enemy in enemies) {
			if(enemy.GetComponent<Collider2D>() != null) {
				if((enemy.name.Contains("Birds") && (extraLifePosition.x == 999.0f && extraLifePosition.y == 999.0f))) {
					if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "birds_" + enemy.GetComponent<Birds>().id) != 2) {
						enemy.GetComponent<Collider2D>().isTrigger = false;
						enemy.GetComponent<Collider2D>().enabled = true;
						if(enemy.GetComponent<Birds>() != null) {
							enemy.GetComponent<Birds>().playIdle();
						}
					} else {
						enemy.GetComponent<Collider2D>().isTrigger = true;
						enemy.GetComponent<Collider2D>().enabled = false;
						enemy.transform.GetChild(0).GetComponent<Animator>().Play("birds_hidden");
						enemy.transform.GetChild(1).GetComponent<Animator>().Play("birds_hidden");
					}
				} else if(!enemy.name.Contains("Drone")) {
					enemy.GetComponent<Collider2D>().isTrigger = false;
					enemy.GetComponent<Collider2D>().enabled = true;
				}
			}
		}

		//reset jar woman
		if(GameObject.Find("JarWoman") != null && GameObject.Find("JarWoman").GetComponent<JarWoman>() != null) {
			GameObject.Find("JarWoman").GetComponent<JarWoman>().externalCanThrow = true;
		}
		if(GameObject.Find("JarWoman (1)") != null && GameObject.Find("JarWoman (1)").GetComponent<JarWoman>() != null) {
			GameObject.Find("JarWoman (1)").GetComponent<JarWoman>().externalCanThrow = true;
		}
		if(GameObject.Find("JarWoman (2)") != null && GameObject.Find("JarWoman (2)").GetComponent<JarWoman>() != null) {
			GameObject.Find("JarWoman (2)").GetComponent<JarWoman>().externalCanThrow = true;
		}
		if(GameObject.Find("JarWoman (3)") != null && GameObject.Find("JarWoman (3)").GetComponent<JarWoman>() != null) {
			GameObject.Find("JarWoman (3)").GetComponent<JarWoman>().externalCanThrow = true;
		}
		if(GameObject.Find("JarWoman (4)") != null && GameObject.Find("JarWoman (4)").GetComponent<JarWoman>() != null) {
			GameObject.Find("JarWoman (4)").GetComponent<JarWoman>().externalCanThrow = true;
		}


		//show/hide GoldenBalls
		if(extraLifePosition.x == 999.0f && extraLifePosition.y == 999.0f) {
			GameObject[] balls = GameObject.FindGameObjectsWithTag("GoldenBall");
			foreach(var ball in balls) {
				int i = 0;
				if(ball.GetComponent<GoldenBall>() != null) {
					if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_" + ball.GetComponent<GoldenBall>().ballId + "_aux") < 1) {
						if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_" + ball.GetComponent<GoldenBall>().ballId) != 2) {
							ball.GetComponent<GoldenBall>().resetProperties();
						} else {
							iTween.FadeTo(ball, iTween.Hash("alpha", 0.0f, "time", 0.01f));
							ball.GetComponent<GoldenBall>().picked = true;
							ball.GetComponent<GoldenBall>().ballCounter.transform.GetChild(i).gameObject.SetActive(true);
						}
					} else {
						iTween.FadeTo(ball, iTween.Hash("alpha", 0.0f, "time", 0.01f));
						ball.GetComponent<GoldenBall>().picked = true;
						ball.GetComponent<GoldenBall>().ballCounter.transform.GetChild(i).gameObject.SetActive(true);
					}
					i++;
				}
			}
		}

		//reset all balls
		bool allBalls = true;
		int j = 0;
		if(extraLifePosition.x == 999.0f && extraLifePosition.y == 999.0f) {
			GameObject[] balls = GameObject.FindGameObjectsWithTag("GoldenBall");
			foreach(var ball in balls) {
				if(!ball.GetComponent<GoldenBall>().picked) {
					allBalls = false;
				} else {
					ball.GetComponent<GoldenBall>().ballCounter.transform.GetChild(j).gameObject.SetActive(true);
					j++;
				}
			}
		}

		//Reset vuvuzela aux
		if(extraLifePosition.x == 999.0f && extraLifePosition.y == 999.0f) {
			GameObject vuvuzela0 = GameObject.Find("Vuvuzela");
			if(vuvuzela0 != null && vuvuzela0.GetComponent<Vuvuzela>() != null) {
				if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "vuvuzela_0") != 2) {
					vuvuzela0.GetComponent<Collider2D>().enabled = true;
					vuvuzela0.GetComponent<Vuvuzela>().resetProperties();
				} else {
					if(vuvuzela0 != null && vuvuzela0.GetComponent<Vuvuzela>() != null) {
						vuvuzela0.GetComponent<Collider2D>().enabled = false;
						iTween.FadeTo(vuvuzela0, iTween.Hash("alpha", 0.0f, "time", 0.01f));
					}
				}
			} else {
				if(vuvuzela0 != null && vuvuzela0.GetComponent<Vuvuzela>() != null) {
					vuvuzela0.GetComponent<Collider2D>().enabled = false;
					iTween.FadeTo(vuvuzela0, iTween.Hash("alpha", 0.0f, "time", 0.01f));
				}
			}

			GameObject vuvuzela1 = GameObject.Find("Vuvuzela (1)");
			if(vuvuzela1 != null && vuvuzela1.GetComponent<Vuvuzela>() != null) {
				if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "vuvuzela_1") != 2) {
					vuvuzela1.GetComponent<Collider2D>().enabled = true;
					vuvuzela1.GetComponent<Vuvuzela>().resetProperties();
				} else {
					if(vuvuzela1 != null && vuvuzela1.GetComponent<Vuvuzela>() != null) {
						vuvuzela1.GetComponent<Collider2D>().enabled = false;
						iTween.FadeTo(vuvuzela1, iTween.Hash("alpha", 0.0f, "time", 0.01f));
					}
				}
			} else {
				if(vuvuzela1 != null && vuvuzela1.GetComponent<Vuvuzela>() != null) {
					vuvuzela1.GetComponent<Collider2D>().enabled = false;
					iTween.FadeTo(vuvuzela1, iTween.Hash("alpha", 0.0f, "time", 0.01f));
				}
			}

			GameObject vuvuzela2 = GameObject.Find("Vuvuzela (2)");
			if(vuvuzela2 != null && vuvuzela2.GetComponent<Vuvuzela>() != null) {
				if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "vuvuzela_2") != 2) {
					vuvuzela2.GetComponent<Collider2D>().enabled = true;
					vuvuzela2.GetComponent<Vuvuzela>().resetProperties();
				} else {
					if(vuvuzela2 != null && vuvuzela2.GetComponent<Vuvuzela>() != null) {
						vuvuzela2.GetComponent<Collider2D>().enabled = false;
						iTween.FadeTo(vuvuzela2, iTween.Hash("alpha", 0.0f, "time", 0.01f));
					}
				}
			} else {
				if(vuvuzela2 != null && vuvuzela2.GetComponent<Vuvuzela>() != null) {
					vuvuzela2.GetComponent<Collider2D>().enabled = false;
					iTween.FadeTo(vuvuzela2, iTween.Hash("alpha", 0.0f, "time", 0.01f));
				}
			}

			GameObject vuvuzela3 = GameObject.Find("Vuvuzela (3)");
			if(vuvuzela3 != null && vuvuzela3.GetComponent<Vuvuzela>() != null) {
				if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "vuvuzela_3") != 2) {
					vuvuzela3.GetComponent<Collider2D>().enabled = true;
					vuvuzela3.GetComponent<Vuvuzela>().resetProperties();
				} else {
					if(vuvuzela3 != null && vuvuzela3.GetComponent<Vuvuzela>() != null) {
						vuvuzela3.GetComponent<Collider2D>().enabled = false;
						iTween.FadeTo(vuvuzela3, iTween.Hash("alpha", 0.0f, "time", 0.01f));
					}
				}
			} else {
				if(vuvuzela3 != null && vuvuzela3.GetComponent<Vuvuzela>() != null) {
					vuvuzela3.GetComponent<Collider2D>().enabled = false;
					iTween.FadeTo(vuvuzela3, iTween.Hash("alpha", 0.0f, "time", 0.01f));
				}
			}
		}

		// Dogs and their triggers are reset only when starting from a checkpoint.
		if(selectedCheckpoint != -1) {
			//activate dogs
			if(GameObject.Find("DogTrigger") != null) {
				GameObject.Find("DogTrigger").GetComponent<DogTrigger>().triggered = false;
			}

			GameObject[] dogs = GameObject.FindGameObjectsWithTag("Enemy");
			foreach(var dog in dogs) {
				if(dog.GetComponent<Dog>() != null) {
					dog.GetComponent<Dog>().ResetDog();
				}
			}

			GameObject[] dogTriggers = GameObject.FindGameObjectsWithTag("DogTrigger");
			foreach(var dogTrigger in dogTriggers) {
				if(dogTrigger.GetComponent<DogTrigger>() != null) {
					dogTrigger.GetComponent<DogTrigger>().ResetDog();
				}
			}
		}

		// First-run camera intro. It either snaps to firstPosition at once or waits 0.75 s for
		// StartPlaying.
		if(firstTimeCamera && GetComponent<NetworkNewPlayer>() == null) {
			firstTimeCamera = false;
			if(cameraNoMovement) {
				GameObject.Find("CameraPoint").GetComponent<CameraPoint>().slow = true;
				GameObject.Find("CameraPoint").GetComponent<CameraPoint>().noMovement = true;
				gameObject.transform.position = firstPosition;
				lastPosition = gameObject.transform.position;
				initialPosition = lastPosition;
			} else {
				Invoke("StartPlaying", 0.75f);
			}
			setLifes();
		}
	}

	/// <summary>
	/// Lowers the stored life count without going below 0. When it reaches 0, the no-lives popup
	/// opens.
	/// </summary>
	public virtual void removeLife() {
		if(hasNetwork) {
			return;
		}

		PlayerPrefs.SetInt("lifes", Mathf.Max(0, PlayerPrefs.GetInt("lifes") - 1));
        SafePlayerPrefs.Save();
		if(PlayerPrefs.GetInt("lifes") <= 0) {
			GameObject.Find("Canvas").GetComponent<UIPopups>().animateNoLifesPopup();
		}
	}

	public virtual void setLifes() {
		if(hasNetwork) {
			return;
		}

		// Pads to two digits. For example, 7 shows "07" and 12 shows "12".
		lifesText.GetComponent<Text>().text = PlayerPrefs.GetInt("lifes") < 10 ? "0" + PlayerPrefs.GetInt("lifes") : "" + PlayerPrefs.GetInt("lifes");
	}

	/// <summary>
	/// Values of 1 mean picked during the current attempt. Setting them back to 0 lets them
	/// respawn, while state 2 is kept. Covers birds 0–2, vuvuzela 0–2 and goldenball 0–3.
	/// </summary>
	public virtual void resetProgress() {
		if(hasNetwork) {
			return;
		}

		//Reset birds
		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "birds_0") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_0", 0);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "birds_1") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_1", 0);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "birds_2") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_2", 0);
		}

		//Vuvuzela aux
		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "vuvuzela_0") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_0", 0);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "vuvuzela_1") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_1", 0);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "vuvuzela_2") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_2", 0);
		}

		//Reset Balls aux
		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_0") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_0", 0);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_1") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_1", 0);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_2") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_2", 0);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_3") == 1) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_3", 0);
		}

        SafePlayerPrefs.Save();
	}

	/// <summary>
	/// Called through Invoke from Start. It slows the camera point and moves the player to
	/// firstPosition, which becomes both the last position and the respawn point.
	/// </summary>
	public virtual void StartPlaying() {
		if(hasNetwork) {
			return;
		}

		GameObject.Find("CameraPoint").GetComponent<CameraPoint>().slow = true;
		gameObject.transform.position = firstPosition;
		lastPosition = gameObject.transform.position;
		initialPosition = lastPosition;
	}

	/// <summary>
	/// Uses one stored charge when charges remain and the power-up is off. With zero charges and
	/// the power-up off, it pauses and opens the shop. While active, taps do nothing.
	/// </summary>
	public virtual void toggleInvincible() {
		if(hasNetwork) {
			return;
		}

		if(PlayerPrefs.GetInt("invincible") > 0 && !invincible) {
			PlayerPrefs.SetInt("invincible", PlayerPrefs.GetInt("invincible") - 1);
            SafePlayerPrefs.Save();
			setInvicible();

			string customEvent = "UseInvincibleLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> customparams = new Dictionary<string, object>();
        	customparams.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(customEvent, customparams);

		} else if(!invincible && PlayerPrefs.GetInt("invincible") == 0) {
			GameObject.Find("Canvas").GetComponent<UIPopups>().pauseElements();
			GameObject.Find("Canvas").GetComponent<UIControls>().showShop();
		}
	}

	public virtual void setInvincibleText() {
		if(hasNetwork) {
			return;
		}

		invincibleText.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("invincible");
	}

	/// <summary>
	/// Flips invincible. With the UI bound, it refills 15 s, greys out and disables the button
	/// while active, shows the last child object, and makes every enemy collider a trigger so
	/// contact does not kill.
	/// </summary>
	public virtual void setInvicible() {
		if(hasNetwork) {
			return;
		}

		invincible = !invincible;
		if(invincibleText != null) {
			invincibleTimeLeft = 15.0f;
			setInvincibleText();
			invincibleButton.GetComponent<Button>().enabled = !invincible;
			LeanTween.color(invincibleButton.GetComponent<RectTransform>(), new Color() {r = invincible ? 0.5f : 1.0f, g = invincible ? 0.5f : 1.0f, b = invincible ? 0.5f : 1.0f, a = invincible ? 0.5f : 1.0f }, 0.4f);
			gameObject.transform.GetChild(gameObject.transform.childCount - 1).gameObject.SetActive(invincible);
			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
			foreach(var enemy in enemies) {
				enemy.GetComponent<Collider2D>().isTrigger = invincible;
			}
		}

		// Music pitch doubles as the "effect started" marker that Update checks. Restoring 1.0
		// lets the next activation count again.
		if(!invincible && GameObject.FindGameObjectWithTag("Music") != null && GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch != 1.0f) {
			GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch = 1.0f;
		}
	}

	public virtual void setSlowTimeText() {
		if(hasNetwork) {
			return;
		}

		slowTimeText.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("slowTime");
	}

	/// <summary>
	/// Same charge rules as toggleInvincible, using the "slowTime" key.
	/// </summary>
	public virtual void toggleTime() {
		if(hasNetwork) {
			return;
		}

		if(PlayerPrefs.GetInt("slowTime") > 0 && !slowTime) {
			PlayerPrefs.SetInt("slowTime", PlayerPrefs.GetInt("slowTime") - 1);
            SafePlayerPrefs.Save();
			setSlowTime();

			string customEvent = "UseSlowTimeLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> customparams = new Dictionary<string, object>();
        	customparams.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(customEvent, customparams);

		} else if(!slowTime && PlayerPrefs.GetInt("slowTime") == 0) {
			GameObject.Find("Canvas").GetComponent<UIPopups>().pauseElements();
			GameObject.Find("Canvas").GetComponent<UIControls>().showShop();
		}
	}

	/// <summary>
	/// Flips slowTime, refills 1000 s and updates the button. The very first call only switches off
	/// the camera effects. Later calls apply or undo the slow multipliers.
	/// </summary>
	public virtual void setSlowTime() {
		if(hasNetwork) {
			return;
		}

		slowTime = !slowTime;
		if(slowTimeText != null) {
			slowTimeTimeLeft = 1000.0f;
			setSlowTimeText();
			slowTimeButton.GetComponent<Button>().enabled = !slowTime;
			LeanTween.color(slowTimeButton.GetComponent<RectTransform>(), new Color() {r = slowTime ? 0.5f : 1.0f, g = slowTime ? 0.5f : 1.0f, b = slowTime ? 0.5f : 1.0f, a = slowTime ? 0.5f : 1.0f }, 0.4f);

			if(!slowTimeFirstTime) {
				setSlowTimeToElements();
			} else {
				Camera.main.GetComponent<MotionBlur>().enabled = false;
        		Camera.main.GetComponent<BloomAndFlares>().enabled = false;
			}

			slowTimeFirstTime = false;
		}

		if(!slowTime && GameObject.FindGameObjectWithTag("Music") != null && GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch != 1.0f) {
			GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch = 1.0f;
		}
	}

	/// <summary>
	/// Walks every GameObject in the scene. Animators named other than "Sprite" drop to 0.15 speed,
	/// rigidbodies to 0.1 gravity, and enemy scripts get their own multipliers, such as 5 for Dog
	/// and 0.05 for RedBall. All return to 1 when slowTime is false.
	/// </summary>
	public virtual void setSlowTimeToElements() {
		if(hasNetwork) {
			return;
		}

		foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
		{
			if(go.GetComponent<Animator>() != null && go.name != "Sprite") {
				go.GetComponent<Animator>().speed = slowTime ? 0.15f : 1.0f;
			}

			if(go.GetComponent<Rigidbody2D>() != null) {
				go.GetComponent<Rigidbody2D>().gravityScale = slowTime ? 0.1f : 1.0f;
			}

			if(go.GetComponent<Dog>() != null) {
				go.GetComponent<Dog>().slowMultiply = slowTime ? 5.0f : 1.0f;				
				go.GetComponent<Dog>().CancelAnim();
			} 

			if(go.GetComponent<RedBall>() != null) {
				go.GetComponent<RedBall>().slowMultiply = slowTime ? 0.05f : 1.0f;
			}

			if(go.GetComponent<AngryKid>() != null) {
				go.GetComponent<AngryKid>().slowMultiply = slowTime ? 0.05f : 1.0f;
			}

			if(go.GetComponent<RedJar>() != null) {
				go.GetComponent<RedJar>().slowMultiply = slowTime ? 0.1f : 1.0f;
			}

			if(go.GetComponent<JarWoman>() != null) {
				go.GetComponent<JarWoman>().slowMultiply = slowTime ? 0.05f : 1.0f;
				go.GetComponent<JarWoman>().slowMultiplyJar = slowTime ? 0.1f : 1.0f;
			}
		}

		Camera.main.GetComponent<MotionBlur>().enabled = slowTime;
        Camera.main.GetComponent<BloomAndFlares>().enabled = slowTime;
        if(slowTime) {
        	Camera.main.GetComponent<MotionBlur>().blurAmount = 0.5f;
        	Camera.main.GetComponent<BloomAndFlares>().bloomThreshold = 0.65f;
        }
	}

	public virtual void setExtraLifeText() {
		if(hasNetwork) {
			return;
		}

		extraLifeText.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("extraLife");
	}

	/// <summary>
	/// Besides using a charge, counts toward the 1-powerup and 5-powerups achievements. The
	/// equality checks fire only on the exact activation that reaches 1 or 5.
	/// </summary>
	public virtual void toggleExtraLife() {
		if(hasNetwork) {
			return;
		}

		if(PlayerPrefs.GetInt("extraLife") > 0 && !extraLife) {
			PlayerPrefs.SetInt("achievement_1_powerup_value", PlayerPrefs.GetInt("achievement_1_powerup_value", 0) + 1);
			PlayerPrefs.SetInt("achievement_5_powerups_value", PlayerPrefs.GetInt("achievement_5_powerups_value", 0) + 1);
			if(PlayerPrefs.GetInt("achievement_1_powerup_value") == 1) {
				PlayerPrefs.SetInt("achievement_1_powerup", 1);
				PlayerPrefs.SetInt("achievement_1_powerup_show", 1);
			}
			if(PlayerPrefs.GetInt("achievement_5_powerups_value") == 5) {
				PlayerPrefs.SetInt("achievement_5_powerups", 1);
				PlayerPrefs.SetInt("achievement_5_powerups_show", 1);
			}
			PlayerPrefs.SetInt("extraLife", PlayerPrefs.GetInt("extraLife") - 1);
            SafePlayerPrefs.Save();
			setExtraLife();

			string customEvent = "UseExtraLifeLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> customparams = new Dictionary<string, object>();
        	customparams.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(customEvent, customparams);

		} else if(!extraLife && PlayerPrefs.GetInt("extraLife") == 0) {
			GameObject.Find("Canvas").GetComponent<UIPopups>().pauseElements();
			GameObject.Find("Canvas").GetComponent<UIControls>().showShop();
		}
	}

	/// <summary>
	/// Flips extraLife and shows child 2 while it is armed. The enemy-collision handler hides that
	/// child when the life is spent.
	/// </summary>
	public virtual void setExtraLife() {
		if(hasNetwork) {
			return;
		}

		extraLife = !extraLife;
		if(extraLifeText != null) {
			extraLifeTimeLeft = 15.0f;
			setExtraLifeText();
			extraLifeButton.GetComponent<Button>().enabled = !extraLife;
			LeanTween.color(extraLifeButton.GetComponent<RectTransform>(), new Color() {r = extraLife ? 0.5f : 1.0f, g = extraLife ? 0.5f : 1.0f, b = extraLife ? 0.5f : 1.0f, a = extraLife ? 0.5f : 1.0f }, 0.4f);
		}
		gameObject.transform.GetChild(2).gameObject.SetActive(extraLife);
	}

	// Update is called once per frame
	public virtual void Update () {	    
		// Escape runs before the network check, so it works for every player. It pauses when time
		// runs, and goes to the map when already paused (timeScale 0).
		if(Input.GetKeyDown (KeyCode.Escape)) {
			if(Time.timeScale != 0) {
				GameObject.Find("Canvas").GetComponent<UIPopups>().pause();
			} else {
				GameObject.Find("Canvas").GetComponent<UIPopups>().goToMap();
			}
		}

		if(hasNetwork) {
			return;
		}

		// The whole block below runs only while the player is active. The kick and cheer checks
		// after it run even after the goal.
		if(active) {
			//time functions
			if(invincible) {
				// Pitch 1.0 means this invincibility has not been counted yet. Counting it and
				// then raising the pitch to 1.25 makes the achievement increment happen once per
				// activation.
				if(GameObject.FindGameObjectWithTag("Music") != null && GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch == 1.0f) {
					PlayerPrefs.SetInt("achievement_1_powerup_value", PlayerPrefs.GetInt("achievement_1_powerup_value", 0) + 1);
					PlayerPrefs.SetInt("achievement_5_powerups_value", PlayerPrefs.GetInt("achievement_5_powerups_value", 0) + 1);
					if(PlayerPrefs.GetInt("achievement_1_powerup_value") == 1) {
						PlayerPrefs.SetInt("achievement_1_powerup", 1);
						PlayerPrefs.SetInt("achievement_1_powerup_show", 1);
					}
					if(PlayerPrefs.GetInt("achievement_5_powerups_value") == 5) {
						PlayerPrefs.SetInt("achievement_5_powerups", 1);
						PlayerPrefs.SetInt("achievement_5_powerups_show", 1);
					}
                    SafePlayerPrefs.Save();
					GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch = 1.25f;
				}
				// The player script is not itself slowed by the power-up, so the countdown follows
				// game time scaled by timeScale. 15 s at timeScale 0.5 lasts 30 real seconds.
				invincibleTimeLeft -= Time.deltaTime;
				if(invincibleTimeLeft < 0) {
					setInvicible();
				}
			}

			if(slowTime) {
				// Same once-per-activation trick, with pitch 0.75 as the marker.
				if(GameObject.FindGameObjectWithTag("Music") != null && GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch == 1.0f) {
					PlayerPrefs.SetInt("achievement_1_powerup_value", PlayerPrefs.GetInt("achievement_1_powerup_value", 0) + 1);
					PlayerPrefs.SetInt("achievement_5_powerups_value", PlayerPrefs.GetInt("achievement_5_powerups_value", 0) + 1);
					if(PlayerPrefs.GetInt("achievement_1_powerup_value") == 1) {
						PlayerPrefs.SetInt("achievement_1_powerup", 1);
						PlayerPrefs.SetInt("achievement_1_powerup_show", 1);
					}
					if(PlayerPrefs.GetInt("achievement_5_powerups_value") == 5) {
						PlayerPrefs.SetInt("achievement_5_powerups", 1);
						PlayerPrefs.SetInt("achievement_5_powerups_show", 1);
					}
                    SafePlayerPrefs.Save();
					GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch = 0.75f;
				}
				slowTimeTimeLeft -= Time.deltaTime;
				if(slowTimeTimeLeft < 0) {
					setSlowTime();
				}
			}

			// Space halves Time.timeScale and doubles the animator speed and the rigidbody
			// velocities to make up for it. A second press undoes this. The camera effects switch
			// with it.
			if(Input.GetKeyDown(KeyCode.Space)) 
			{
				if(Time.timeScale == 1.0f) {
					Time.timeScale = 0.5f;
					animator.speed = 2.0f;
					gameObject.GetComponent<Rigidbody2D>().angularVelocity = gameObject.GetComponent<Rigidbody2D>().angularVelocity * 2.0f;
					gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x * 2.0f, gameObject.GetComponent<Rigidbody2D>().velocity.y * 2.0f);
					Camera.main.GetComponent<MotionBlur>().enabled = true;
        			Camera.main.GetComponent<BloomAndFlares>().enabled = true;
        			speed = speed * 1.0f;
        			jumpSpeed = jumpSpeed * 1.0f;
				} else {
					Time.timeScale = 1.0f;
					animator.speed = 1.0f;
					gameObject.GetComponent<Rigidbody2D>().angularVelocity = gameObject.GetComponent<Rigidbody2D>().angularVelocity / 2.0f;
					gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x / 2.0f, gameObject.GetComponent<Rigidbody2D>().velocity.y / 2.0f);
					Camera.main.GetComponent<MotionBlur>().enabled = false;
        			Camera.main.GetComponent<BloomAndFlares>().enabled = false;
        			speed = speed / 1.0f;
        			jumpSpeed = jumpSpeed / 1.0f;
				}
			}

			// Return flips invincibility directly and makes enemy colliders triggers. It uses no
			// charge, starts no countdown and leaves the button untouched.
			if(Input.GetKeyDown(KeyCode.Return)) {
				invincible = !invincible;
				GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
				foreach(var enemy in enemies) {
					enemy.GetComponent<Collider2D>().isTrigger = invincible;
				}
			}

			// Tints child 1's sprite along the gradient while invincible, and restores white
			// otherwise.
			if(invincible) {
				float lerp = Mathf.PingPong(Time.time / strobeDuration, 1);
				gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().color = myGradient.Evaluate(lerp);
			} else {
				gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
			}
			//end of time

			if(!deactivated) {
				// A touch over a UI element blocks the jump, so tapping power-up buttons does not
				// also move the player.
				bool allowTouch = true;
				foreach(Touch t in Input.touches) {
					if(EventSystem.current.IsPointerOverGameObject(t.fingerId))
						allowTouch = false;
				}
				// Held touch while not mid-jump. Each frame with a finger down can start a jump as
				// soon as jumping returns to 0.
				if (Input.touchCount > 0 && jumping == 0 && allowTouch)
		    	{	                
		    		// Stays true unless the held-touch branch already did a wall bounce this
		    		// frame. The TouchPhase.Began branch checks it so one frame cannot bounce
		    		// twice.
		    		bool firstJumpProblem = true;
		    		if(!firstTime) {
			    		// Airborne against a wall. Bounces the other way only when wallJumpControl
			    		// allows it and the player did not just run off a floor.
			    		if(!onFloor && !onPlatform && onWall) {
			    			if(wallJumpControl) {
			    				if(!wasOnFloor) {
			    					firstJumpProblem = false;
				    				direction = direction * -1.0f;
				                    sprite.transform.localScale = new Vector3(Mathf.Abs(sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
				    				RunJump();
				    				jumping = 1;
			    				}
			    			}
			    		} else if(onFloor && !onWall) {
			                if(onPlatform) {
			                	if(currentPlatformType == 1 || currentPlatformType == -1) {
			                		RunJump();
			                	} else {
			                		Jump();
			                	}
			                } else {
								Jump();
							}

							jumping = 1;
			    		}
			    	}
					// A new tap. Touching both floor and wall gives a straight-up WallJump.
					// Airborne on a wall it flips and bounces, unless the held branch already did
					// so.
					if (Input.GetTouch(0).phase == TouchPhase.Began && !EventSystem.current.IsPointerOverGameObject())
			    	{
			    		wallJumpControl = true;
						// Clearing wallJumpControl here stops the held-touch branch from turning
						// this floor-wall jump into a bounce on the next frames.
						if((onFloor || onPlatform) && onWall) {
							wallJumpControl = false;
							WallJump();
						} else if(!onFloor && onWall) {
							if(firstJumpProblem) {
								direction = direction * -1.0f;
				                sprite.transform.localScale = new Vector3(Mathf.Abs(sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
				                RunJump();
								jumping = 1;
							}
						}

						firstTime = false;
					}
				}
			}

			//custom gravity
			if(onWall && !onFloor && !onPlatform && lastPosition.y > gameObject.transform.position.y) {
				if(wasOnPlatform && !sliding) {
					wasOnPlatform = false;
				}

				gameObject.GetComponent<Rigidbody2D>().gravityScale = 0.05f;
				if(!sliding) {
					sliding = true;
					animator.Play("sliding");
                    gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0.0f, -0.75f);
                    gameObject.GetComponent<Rigidbody2D>().angularVelocity = -0.75f;
				}
			} else if(onPlatform && jumping == 0 && currentPlatformType == 1) {
				gameObject.GetComponent<Rigidbody2D>().gravityScale = 100.0f;
			} else {
				gameObject.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
			}

			if(!onFloor && !onWall && jumping == 1) {
				animator.Play("jump");
			}

			// Touching floor and wall together resets the contact count to 1, so the next floor
			// exit will clear onFloor.
			if(onFloor && onWall) {
				onFloorCount = 1;
			}

			// Saved after the gravity choice, so next frame's comparison sees this frame's
			// movement.
			lastPosition = gameObject.transform.position;
		    
		    //random trick
		    if(onWall && onFloor) {
		    	RandomTrick();
		    }
		}

	    // Fires once, on the "boy_kick_10" frame of the kick animation started by playerKick. It
	    // spawns the goal ball on the side facing the Goal, 0.4 to the side and 0.06 lower, at z
	    // -9.58.
	    if(((transform.GetChild(1).GetComponent<SpriteRenderer>().sprite).name.Contains("boy_kick_10")) && !kicked) {
	    	kicked = true;
	    	if(kicks < 5) {
				BallGoal b = Instantiate(ballGoal, new Vector3(gameObject.transform.position.x + 0.4f * (gameObject.transform.position.x < GameObject.Find("Goal").transform.position.x ? 1 : -1), gameObject.transform.position.y - 0.06f, -9.58f), Quaternion.identity);
				b.direction = (gameObject.transform.GetChild(1).localScale.x > 0 ? 1 : -1);
				// Fewer than 10 taps send the ball 2.5 ahead, and 10 or more only 1.5. For
				// example, from x 10 facing right, 7 taps aim at 12.5 and 12 taps at 11.5. The
				// four branches differ only in this distance.
				b.newX = gameObject.transform.position.x + 2.5f * b.direction;
				b.initialPosition = new Vector3(gameObject.transform.position.x + 0.4f * b.direction, gameObject.transform.position.y - 0.06f, -9.58f);
				b.StartKick();
			} else if(kicks < 10) {
				BallGoal b = Instantiate(ballGoal, new Vector3(gameObject.transform.position.x + 0.4f * (gameObject.transform.position.x < GameObject.Find("Goal").transform.position.x ? 1 : -1), gameObject.transform.position.y - 0.06f, -9.58f), Quaternion.identity);
				b.direction = (gameObject.transform.GetChild(1).localScale.x > 0 ? 1 : -1);
				b.newX = gameObject.transform.position.x + 2.5f * b.direction;
				b.initialPosition = new Vector3(gameObject.transform.position.x + 0.4f * b.direction, gameObject.transform.position.y - 0.06f, -9.58f);
				b.StartKick();
			} else if(kicks < 15) {
				BallGoal b = Instantiate(ballGoal, new Vector3(gameObject.transform.position.x + 0.4f * (gameObject.transform.position.x < GameObject.Find("Goal").transform.position.x ? 1 : -1), gameObject.transform.position.y - 0.06f, -9.58f), Quaternion.identity);
				b.direction = (gameObject.transform.GetChild(1).localScale.x > 0 ? 1 : -1);
				b.newX = gameObject.transform.position.x + 1.5f * b.direction;
				b.initialPosition = new Vector3(gameObject.transform.position.x + 0.4f * b.direction, gameObject.transform.position.y - 0.06f, -9.58f);
				b.StartKick();
			} else {
				BallGoal b = Instantiate(ballGoal, new Vector3(gameObject.transform.position.x + 0.4f * (gameObject.transform.position.x < GameObject.Find("Goal").transform.position.x ? 1 : -1), gameObject.transform.position.y - 0.06f, -9.58f), Quaternion.identity);
				b.direction = (gameObject.transform.GetChild(1).localScale.x > 0 ? 1 : -1);
				b.newX = gameObject.transform.position.x + 1.5f * b.direction;
				b.initialPosition = new Vector3(gameObject.transform.position.x + 0.4f * b.direction, gameObject.transform.position.y - 0.06f, -9.58f);
				b.StartKick();
			}

			// After the kick, slides the tutorial panel off screen and fades its text and images.
			if(GameObject.Find("Tutorial") != null) {
				LeanTween.move(GameObject.Find("Tutorial").GetComponent<RectTransform>(), new Vector2(-80f, 1000.0f), 0.6f).setDelay(0.1f).setEaseInOutBack().setUseEstimatedTime(true);
				LeanTween.alpha(GameObject.Find("TutorialText").GetComponent<RectTransform>(), 0.0f, 0.4f);
				LeanTween.alpha(GameObject.Find("TutorialImage").GetComponent<RectTransform>(), 0.0f, 0.4f);
				LeanTween.alpha(GameObject.Find("TutorialImageJump").GetComponent<RectTransform>(), 0.0f, 0.4f);
			}
		}

		// Plays a random win sound on cheer frame 3, on even counts below 4. Frame 4 moves the
		// counter to odd so that frame 3 can fire again.
		if((transform.GetChild(1).GetComponent<SpriteRenderer>().sprite).name.Contains("boy_cheer_3") && celebrated % 2 == 0 && celebrated < 4) {
			celebrated++;
			sound.loop = false;
			// The int Random.Range(0, Length) gives an index from 0 to Length-1 (its maximum is
			// left out), and the array must not be empty.
			sound.clip = winSound[Random.Range(0, winSound.Length)]; 
			if(PlayerPrefs.GetInt("soundOff", 0) == 0) {
				sound.Play();
			}
		}

		if((transform.GetChild(1).GetComponent<SpriteRenderer>().sprite).name.Contains("boy_cheer_4") && celebrated % 2 == 1) {
			celebrated++;
		}

		// During the kick window each new tap, unless on UI, adds a kick. The bar sprite index is
		// clamped to the last sprite. With 5 sprites, 8 kicks shows index 4.
		if(preparingToKick) {
			bool allowTouch = true;
			foreach(Touch t in Input.touches) {
				if(EventSystem.current.IsPointerOverGameObject(t.fingerId))
					allowTouch = false;
			}
			if(Input.touchCount > 0 && allowTouch) {
				if (Input.GetTouch(0).phase == TouchPhase.Began && !EventSystem.current.IsPointerOverGameObject())
		    	{
		    		kicks++;
		    		kickerBar.GetComponent<SpriteRenderer>().sprite = kickerSprites[Mathf.Min(kicks, kickerSprites.Count - 1)];
		    		print(kicks);
		    	}
			}
		}
	}

	/// <summary>
	/// Same heavy-gravity rule as in Update, but it only overrides normal gravity (exactly 1.0) and
	/// applies to any platform type.
	/// </summary>
	public virtual void setPlatformGravity() {
		if(hasNetwork) {
			return;
		}

		if(onPlatform && jumping == 0 && gameObject.GetComponent<Rigidbody2D>().gravityScale == 1.0f) {
			gameObject.GetComponent<Rigidbody2D>().gravityScale = 100.0f;
		}
	}

	/// <summary>
	/// Every branch below requires active. Afterwards jumping is set back to 0, so any collision
	/// ends the jump state.
	/// </summary>
	public virtual void OnCollisionEnter2D(Collision2D collider) {
		if(hasNetwork) {
			return;
		}
		
		if(active) {
			if(collider.gameObject.tag == "Floor") {
				// Counts as a floor landing only when the floor's top is at or below the player's
				// bottom, so touching a tile's side does not ground the player. ManholeCover
				// platforms always count.
				if(collider.gameObject.name.Contains("ManholeCover") || collider.collider.bounds.max.y <= GetComponent<Collider2D>().bounds.min.y) {
					if(collider.gameObject.name.Contains("ManholeCover")) {
						currentPlatformType = collider.gameObject.GetComponent<Platform>().type;
						//vertical platform, only move it when it's on the floor
						if(collider.gameObject.GetComponent<Platform>().type == 1) {
							return;
						}
						onPlatform = true;
					}
					// Landing in a wall corner just shows idle. A fresh landing away from walls
					// clears velocity and resumes running, but not on a platform.
					if(onWall) {
						//land
						if(jumping == 0) {
							animator.Play("idle");
						}
						sliding = false;
					} else if(!onFloor) {
						ResetForces();
						if(!onPlatform) {
							Run();
						}
						sliding = false;
					}
					onFloor = true;					
					onFloorCount++;
				}
			} else if(collider.gameObject.tag == "Wall") {
				// The run sound stops on any wall contact.
				sound.clip = null;
				// Counts as a wall when its top reaches the player's bottom, so the player does
				// not cling to walls below the feet.
				if(collider.collider.bounds.max.y >= GetComponent<Collider2D>().bounds.min.y || collider.gameObject.name == "GoalWall") {						
					// Reaching GoalWall faces the player toward the Goal, stops them, zooms the
					// camera to size 2 at goalCameraPosition over 1 s, and opens the goal after
					// 1.25 s.
					if(collider.gameObject.name == "GoalWall") {
						sprite.transform.localScale = new Vector3(Mathf.Abs(sprite.transform.localScale.x) * (GameObject.Find("Goal").transform.localScale.x > 0 ? 1 : -1), sprite.transform.localScale.y, sprite.transform.localScale.z);
						
						ResetForces();
						collider.gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
						active = false;
						if(powerUpsShown == 1) {
							togglePowerUps();
						}
						LeanTween.cancel(Camera.main.gameObject);
						iTween.Stop(Camera.main.gameObject);
						LeanTween.move (Camera.main.gameObject, new Vector3(goalCameraPosition.x, goalCameraPosition.y, Camera.main.transform.position.z), 1.0f);
						LeanTween.value (Camera.main.gameObject, Camera.main.orthographicSize, 2.0f, 1.0f).setOnUpdate ((float val) => {
							Camera.main.orthographicSize = val;
						});
						animator.Play("idle");
						if(trapDoor != null) {
							trapDoor.transform.GetChild(0).GetComponent<Animator>().enabled = false;
							trapDoor.transform.GetChild(1).GetComponent<Animator>().enabled = false;
						}
						if(slowTime) {
							setSlowTime();
						}
						Invoke("GoalOpen", 1.25f);
					} else {
						onWall = true;
						if(onFloor) {
							//land
							if(jumping == 0) {
								animator.Play("idle");
							}
							sliding = false;
						}
						// Multiplies the current x scale by direction, and by -1 when the wall is
						// to the right, so the sprite faces away from the wall it clings to.
						sprite.transform.localScale = new Vector3(sprite.transform.localScale.x * direction * (collider.gameObject.transform.position.x > gameObject.transform.position.x ? -1: 1), sprite.transform.localScale.y, sprite.transform.localScale.z);

						// Handles a platform the player landed on against a wall. Each platform
						// whose trigger reports the player counts as floor and starts moving.
						foreach(var platform in platforms) {
							//check if platform if on the floor when player jumps on it
							if(platform != null && platform.GetComponent<PlatformTrigger>() != null && platform.GetComponent<PlatformTrigger>().auxPlayerIsOn) {
								onFloor = true;
								platform.GetComponent<PlatformTrigger>().playerIsOn = true;
								platform.GetComponent<PlatformTrigger>().StartMoving();
							}
						}
					}
				}
			} else if(!invincible && collider.gameObject.tag == "Enemy" && !collider.gameObject.GetComponent<Collider2D>().isTrigger) {
				if(powerUpsShown == 1) {
					togglePowerUps();
				}

				Vector3 deathPosition = gameObject.transform.position;

				// With an extra life armed, saves where and which way the player died so GameOver
				// respawns there instead of at initialPosition.
				if(extraLife) {
					PlayerPrefs.SetInt("use_powerups", PlayerPrefs.GetInt("use_powerups", 0) + 1);
            		SafePlayerPrefs.Save();

					extraLifePosition = gameObject.transform.position;
					extraLifeDirection = direction;

					gameObject.transform.GetChild(2).gameObject.SetActive(false);
				}

				// Turns other enemies into triggers so they cannot hit the dying player again.
				// RedBall and RedJar projectiles are destroyed.
				var enemies = GameObject.FindGameObjectsWithTag("Enemy");
				foreach(var enemy in enemies) {
					if(enemy.GetComponent<Collider2D>() != null && !enemy.name.Contains("RedBall") && !enemy.name.Contains("RedJar")) {
						enemy.GetComponent<Collider2D>().isTrigger = true;
					} else if(enemy.name.Contains("RedBall") || enemy.name.Contains("RedJar")) {
						Destroy(enemy);
					}
				}
				// Freezes x so the die animation falls straight down.
				gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
				completedTimes = 0;
				active = false;
				dead = true;
				ResetForces();
				if(powerUpsShown == 1) {
					togglePowerUps();
				}

				GameObject.Find("Canvas").GetComponent<UIControls>().showLifes();

				animator.Play("die");				
				sound.loop = false;
				sound.clip = dieSound[Random.Range(0, dieSound.Length)]; 
				if(PlayerPrefs.GetInt("soundOff", 0) == 0) {
					sound.Play();
				}
				sliding = false;
				onWall = false;
				gameObject.GetComponent<Rigidbody2D>().gravityScale = 1.0f;

				if(collider.gameObject.GetComponent<Collider2D>() != null) {
					collider.gameObject.GetComponent<Collider2D>().isTrigger = true;
				}
				// Hides the sprite on child 1 of the enemy that killed the player, but only when
				// its name contains "Enemy".
				if(collider.gameObject.transform.childCount > 0 && (collider.gameObject.name.Contains("Enemy"))) {
					collider.gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
				}

				var dogs = GameObject.FindGameObjectsWithTag("Enemy");
				foreach(var dog in dogs) {
					if(dog.GetComponent<Dog>() != null) {
						dog.GetComponent<Dog>().ResetDog();
					} else if(dog.GetComponent<RedJar>() != null) {
						dog.GetComponent<RedJar>().DestroyWithFading();
					} else if(dog.GetComponent<RedBall>() != null) {
						dog.GetComponent<RedBall>().DestroyWithFading();
					}
				}

				//reset jarWomanTime
				if(GameObject.Find("JarWoman") != null && GameObject.Find("JarWoman").GetComponent<JarWoman>() != null) {
					GameObject.Find("JarWoman").GetComponent<JarWoman>().externalCanThrow = false;
				}
				if(GameObject.Find("JarWoman (1)") != null && GameObject.Find("JarWoman (1)").GetComponent<JarWoman>() != null) {
					GameObject.Find("JarWoman (1)").GetComponent<JarWoman>().externalCanThrow = false;
				}
				if(GameObject.Find("JarWoman (2)") != null && GameObject.Find("JarWoman (2)").GetComponent<JarWoman>() != null) {
					GameObject.Find("JarWoman (2)").GetComponent<JarWoman>().externalCanThrow = false;
				}
				if(GameObject.Find("JarWoman (3)") != null && GameObject.Find("JarWoman (3)").GetComponent<JarWoman>() != null) {
					GameObject.Find("JarWoman (3)").GetComponent<JarWoman>().externalCanThrow = false;
				}
				if(GameObject.Find("JarWoman (4)") != null && GameObject.Find("JarWoman (4)").GetComponent<JarWoman>() != null) {
					GameObject.Find("JarWoman (4)").GetComponent<JarWoman>().externalCanThrow = false;
				}

				//dogtrigger

				var triggers = GameObject.FindGameObjectsWithTag("DogTrigger");
				foreach(var trigger in triggers) {
					if(trigger.GetComponent<DogTrigger>() != null) {
						trigger.GetComponent<DogTrigger>().ResetDog();
					}
				}
				if(GameObject.Find("Canvas").GetComponent<UIControls>() != null) {
					string customEvent = "DieLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
					Dictionary<string, object> customparams = new Dictionary<string, object>();
        			customparams.Add("user", SystemInfo.deviceUniqueIdentifier);
        			customparams.Add("position", deathPosition);
        			customparams.Add("enemy", collider.gameObject.name);
					Analytics.CustomEvent(customEvent, customparams);
				}
				// The restart waits 1.8 s for the die animation and sound.
				Invoke("GameOver", 1.8f);

				// A life is only taken when no extra life was armed and this is not the tutorial.
				// The tutorial resets its own state.
				if(!extraLife && !tutorial) {
					removeLife();
					setLifes();
				} else if(tutorial) {
					GameObject.Find("Canvas").GetComponent<Tutorial>().Reset();
				}
			} else if(collider.gameObject.tag == "Goal") {
				Time.timeScale = 1.0f;
                animator.speed = 1.0f;
			 	invincible = false;
				ResetForces();
				collider.gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
				active = false;
				if(powerUpsShown == 1) {
					togglePowerUps();
				}
				LeanTween.value (Camera.main.gameObject, Camera.main.orthographicSize, 2.0f, 1.0f).setOnUpdate ((float val) => {
				    Camera.main.orthographicSize = val;
				});
				LeanTween.move (Camera.main.gameObject, new Vector3(4.0f, 22.0f, Camera.main.transform.position.z), 1.0f);
				animator.Play("idle");
				if(trapDoor != null) {
					trapDoor.transform.GetChild(0).GetComponent<Animator>().enabled = false;
				}
				if(slowTime) {
					setSlowTime();
				}
				Invoke("GoalOpen", 1.25f);
			}
			jumping = 0;
		}
	}

	/// <summary>
	/// Mirrors OnCollisionEnter2D. Leaving floors lowers the contact count, leaving walls resumes
	/// running, and leaving both marks the player as airborne.
	/// </summary>
	public virtual void OnCollisionExit2D(Collision2D collider) {
		if(hasNetwork) {
			return;
		}
		
		if(active) {
			if(collider.gameObject.tag == "Floor") {
				// Uses a 0.9 tolerance on the floor's top, wider than the landing test, so exits
				// from tiles the player was standing on still count even after small overlaps.
				if(collider.gameObject.name.Contains("ManholeCover") || collider.collider.bounds.max.y - 0.9f <= GetComponent<Collider2D>().bounds.min.y) {
					onFloorCount--;
					onFloorCount = Mathf.Max(0, onFloorCount);
					if(onFloorCount == 0) {
						onFloor = false;
					}
					if(!onWall) {
						wasOnFloor = true;
					}
					if(collider.gameObject.name.Contains("ManholeCover")) {
						currentPlatformType = 0;
						onPlatform = false;
						wasOnPlatform = true;
						// Leaving a platform restores normal gravity from the 100 used while
						// standing, but keeps a lower value such as the 0.05 wall-slide gravity.
						if(gameObject.GetComponent<Rigidbody2D>().gravityScale >= 1.0f) {
							gameObject.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
						}
					}					
				}
			}
			if(collider.gameObject.tag == "Wall") {
				onWall = false;
				wasOnFloor = false;
				sliding = false;
				if(jumping == 0) {
					// Walls with x scale exactly 0.9 are skipped, so leaving them does not restart
					// running or reset facing.
					if(collider.gameObject.transform.localScale.x != 0.9f) {
						ResetForces();
						Run();
						sprite.transform.localScale = new Vector3(Mathf.Abs(sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
					}
				}
			}
			if(!onFloor && !onWall) {
				jumping = 1;
			}
		}
	}
	


	/// <summary>
	/// The "Deactivator" trigger stops touch jumps, and a GoalWall trigger gives the same goal
	/// sequence as the solid GoalWall collision, with the camera moved by iTween.
	/// </summary>
	public virtual void OnTriggerEnter2D(Collider2D other) {
		if(hasNetwork) {
			return;
		}

		if(active) {
			if(other.gameObject.name == "Deactivator") {
				deactivated = true;
			} else if(other.gameObject.name == "GoalWall") {				
				ResetForces();
				active = false;
				if(powerUpsShown == 1) {
					togglePowerUps();
				}
				LeanTween.value (Camera.main.gameObject, Camera.main.orthographicSize, 2.0f, 1.0f).setOnUpdate ((float val) => {
				    Camera.main.orthographicSize = val;
				});
				iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("x", goalCameraPosition.x, "y", goalCameraPosition.y, "time", 1.0f));
				animator.Play("idle");
				if(trapDoor != null) {
					trapDoor.transform.GetChild(0).GetComponent<Animator>().enabled = false;
					trapDoor.transform.GetChild(1).GetComponent<Animator>().enabled = false;
				}
				if(slowTime) {
					setSlowTime();
				}
				Invoke("GoalOpen", 1.25f);
				jumping = 0;
			}
		}
	}

	/// <summary>
	/// First step of the goal sequence. It opens the goal and raises the vignette, then opens a 3.3
	/// s tap window for kicks with the bar and tap hint shown, before playerKick.
	/// </summary>
	public virtual void GoalOpen() {
		if(hasNetwork) {
			return;
		}

		GameObject.Find("Goal").transform.GetChild(0).GetComponent<Animator>().Play("goal_open");
		LeanTween.value (Camera.main.gameObject, Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity, 0.275f, 0.5f).setOnUpdate ((float val) => {
		    Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity = val;
		});
		LeanTween.value (Camera.main.gameObject, Camera.main.GetComponent<VignetteAndChromaticAberration>().blur, 0.43f, 0.5f).setOnUpdate ((float val) => {
		    Camera.main.GetComponent<VignetteAndChromaticAberration>().blur = val;
		});
        // kicks starts at 0 here, and Update counts taps only while preparingToKick is true.
        preparingToKick = true;
        kicks = 0;
        kickerBar.SetActive(true);
        LeanTween.alpha(kickerBar, 1.0f, 0.15f);
        LeanTween.scale(kickerBar, new Vector3(0.6f, 0.6f, 0.6f), 0.15f).setEaseOutBounce().setOnComplete(() => {
        	tapFinger.SetActive(true);
        });
        LeanTween.alpha(tapFinger, 1.0f, 0.15f).setDelay(0.15f);
        LeanTween.scale(tapFinger, new Vector3(0.6f, 0.6f, 0.6f), 0.15f).setEaseOutBounce().setDelay(0.15f);
		Invoke("playerKick", 3.3f);
	}

	/// <summary>
	/// Closes the tap window, fades out the vignette, the bar and the tap hint, and plays "kick".
	/// Update then launches the ball on frame boy_kick_10, and playerWon runs 4 s later.
	/// </summary>
	public virtual void playerKick() {
		if(hasNetwork) {
			return;
		}

		preparingToKick = false;
		LeanTween.value (Camera.main.gameObject, Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity, 0f, 0.5f).setOnUpdate ((float val) => {
		    Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity = val;
		});
		LeanTween.value (Camera.main.gameObject, Camera.main.GetComponent<VignetteAndChromaticAberration>().blur, 0f, 0.5f).setOnUpdate ((float val) => {
		    Camera.main.GetComponent<VignetteAndChromaticAberration>().blur = val;
		});
		LeanTween.alpha(kickerBar, 0.0f, 0.5f).setOnComplete(() => {
			kickerBar.SetActive(false);
		});
		LeanTween.alpha(tapFinger, 0.0f, 0.5f).setOnComplete(() => {
			tapFinger.SetActive(false);
		});
        animator.Play("kick");
        Invoke("playerWon", 4.0f);
	}

	/// <summary>
	/// Final step after a level is beaten. It clears checkpoints and per-attempt pickups, banks
	/// collected balls as "_aux", updates level achievements, unlocks the next level, turns off
	/// power-ups and saves.
	/// </summary>
	public virtual void playerWon() {
		if(hasNetwork) {
			return;
		}

		//reset checkpoints
		for(int i = 0; i < 5; i++) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "checkpoint_" + i, 0);
		}
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "selectedCheckpoint", -1);

		//save ball progress
		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_0") != 0) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_0_aux", 1);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_1") != 0) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_1_aux", 1);
		}

		if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "goldenball_2") != 0) {
			PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_2_aux", 1);
		}

		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_0", 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_1", 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_2", 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "vuvuzela_3", 0);

		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_0", 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_1", 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "birds_2", 0);

		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + 0, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + 1, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + 2, 0);
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + 3, 0);

		if(!tutorial) {
			//save achievement value for level complete
			PlayerPrefs.SetInt("achievement_3_levels_value", PlayerPrefs.GetInt("achievement_3_levels_value") + 1);
			if(PlayerPrefs.GetInt("achievement_3_levels_value") == 3) {
				PlayerPrefs.SetInt("achievement_3_levels", 1);
				PlayerPrefs.SetInt("achievement_3_levels_show", 1);
			}
			PlayerPrefs.SetInt("achievement_5_levels_value", PlayerPrefs.GetInt("achievement_5_levels_value") + 1);
			if(PlayerPrefs.GetInt("achievement_5_levels_value") == 5) {
				PlayerPrefs.SetInt("achievement_5_levels", 1);
				PlayerPrefs.SetInt("achievement_5_levels_show", 1);
			}
			PlayerPrefs.SetInt("achievement_10_levels_value", PlayerPrefs.GetInt("achievement_10_levels_value") + 1);
			if(PlayerPrefs.GetInt("achievement_10_levels_value") == 10) {
				PlayerPrefs.SetInt("achievement_10_levels", 1);
				PlayerPrefs.SetInt("achievement_10_levels_show", 1);
			}

			// Awards the first-try achievement when this level's play count, raised in Start, is
			// exactly 1.
			if(PlayerPrefs.GetInt("achievement_complete_level_value_" + GameObject.Find("Canvas").GetComponent<UIControls>().level) == 1 && PlayerPrefs.GetInt("achievement_complete_level", 0) < 1) {
				PlayerPrefs.SetInt("achievement_complete_level", 1);
				PlayerPrefs.SetInt("achievement_complete_level_show", 1);
				print("COMPLETE VALUE: " + PlayerPrefs.GetInt("achievement_complete_level_show"));
			}

			//save coins achievements for each castle - brazil
			bool brazil = true;
			// Each group needs the three banked balls on every level in its range: 1–15, 17–31 and
			// 33–47. The first missing one ends the loop.
			for(int i = 1; i < 16; i++) {
	        	if(PlayerPrefs.GetInt("Level" + i + "goldenball_0_aux") == 0 || PlayerPrefs.GetInt("Level" + i + "goldenball_1_aux") == 0 || PlayerPrefs.GetInt("Level" + i + "goldenball_2_aux") == 0) {
	        		brazil = false;
	        		break;
	        	}
	        }
	        if(brazil && PlayerPrefs.GetInt("achievement_brazil_coins") == 0) {
				PlayerPrefs.SetInt("achievement_brazil_coins", 1);
				PlayerPrefs.SetInt("achievement_brazil_coins_show", 1);
			}

			//save coins achievements for each castle - japan
			bool japan = true;
			for(int i = 17; i < 32; i++) {
	        	if(PlayerPrefs.GetInt("Level" + i + "goldenball_0_aux") == 0 || PlayerPrefs.GetInt("Level" + i + "goldenball_1_aux") == 0 || PlayerPrefs.GetInt("Level" + i + "goldenball_2_aux") == 0) {
	        		japan = false;
	        		break;
	        	}
	        }
	        if(japan && PlayerPrefs.GetInt("achievement_japan_coins") == 0) {
				PlayerPrefs.SetInt("achievement_japan_coins", 1);
				PlayerPrefs.SetInt("achievement_japan_coins_show", 1);
			}
			
			//save coins achievements for each castle - london
			bool london = true;
			for(int i = 33; i < 48; i++) {
	        	if(PlayerPrefs.GetInt("Level" + i + "goldenball_0_aux") == 0 || PlayerPrefs.GetInt("Level" + i + "goldenball_1_aux") == 0 || PlayerPrefs.GetInt("Level" + i + "goldenball_2_aux") == 0) {
	        		london = false;
	        		break;
	        	}
	        }
	        if(london && PlayerPrefs.GetInt("achievement_london_coins") == 0) {
				PlayerPrefs.SetInt("achievement_london_coins", 1);
				PlayerPrefs.SetInt("achievement_london_coins_show", 1);
			}

			if(!tutorial) {
				// Raises unlockedLevel to the next level with the same offsets as currentLevel,
				// and never lowers it. Level 10 unlocks 11, level 20 unlocks 22 and level 35
				// unlocks 38.
				PlayerPrefs.SetInt("unlockedLevel", PlayerPrefs.GetInt("unlockedLevel", 1) < (GameObject.Find("Canvas").GetComponent<UIControls>().level >= 15 ? (GameObject.Find("Canvas").GetComponent<UIControls>().level >= 30 ? GameObject.Find("Canvas").GetComponent<UIControls>().level + 3 : GameObject.Find("Canvas").GetComponent<UIControls>().level + 2) : GameObject.Find("Canvas").GetComponent<UIControls>().level + 1) ? (GameObject.Find("Canvas").GetComponent<UIControls>().level >= 15 ? (GameObject.Find("Canvas").GetComponent<UIControls>().level >= 30 ? GameObject.Find("Canvas").GetComponent<UIControls>().level + 3 : GameObject.Find("Canvas").GetComponent<UIControls>().level + 2) : GameObject.Find("Canvas").GetComponent<UIControls>().level + 1) : PlayerPrefs.GetInt("unlockedLevel", 1));
			}
			// Group completion is tied to exact level numbers 15, 31, 47 and 63.
			if(PlayerPrefs.GetInt("achievement_brazil_completed") == 0 && GameObject.Find("Canvas").GetComponent<UIControls>().level == 15) {
				PlayerPrefs.SetInt("achievement_brazil_completed", 1);
				PlayerPrefs.SetInt("achievement_brazil_completed_show", 1);
			}

			if(PlayerPrefs.GetInt("achievement_japan_completed") == 0 && GameObject.Find("Canvas").GetComponent<UIControls>().level == 31) {
				PlayerPrefs.SetInt("achievement_japan_completed", 1);
				PlayerPrefs.SetInt("achievement_japan_completed_show", 1);
			}

			if(PlayerPrefs.GetInt("achievement_london_completed") == 0 && GameObject.Find("Canvas").GetComponent<UIControls>().level == 47) {
				PlayerPrefs.SetInt("achievement_london_completed", 1);
				PlayerPrefs.SetInt("achievement_london_completed_show", 1);
			}

			if(PlayerPrefs.GetInt("achievement_barcelona_completed") == 0 && GameObject.Find("Canvas").GetComponent<UIControls>().level == 63) {
				PlayerPrefs.SetInt("achievement_barcelona_completed", 1);
				PlayerPrefs.SetInt("achievement_barcelona_completed_show", 1);
			}
		}

		//reset time control
		if(invincible) {
			setInvicible();
		}
		if(slowTime) {
			setSlowTime();
		}
		if(GameObject.FindGameObjectWithTag("Music") != null && GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch != 1.0f) {
			GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().pitch = 1.0f;
		}

        SafePlayerPrefs.Save();
	}

	/// <summary>
	/// Pushes sideways once with speed times direction. The rigidbody keeps the motion until
	/// ResetForces or a collision stops it.
	/// </summary>
	public virtual void Run() {
		if(hasNetwork) {
			return;
		}

		animator.Play("run");
		sliding = false;
		if(Time.timeScale != 1.0f) {
			gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(speed * direction * slowTimeGravity, 0));
		} else {
			gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(speed * direction, 0));
		}
	}

	/// <summary>
	/// Clears vertical and angular velocity before pushing up, so the jump height does not depend
	/// on the fall speed.
	/// </summary>
	public virtual void Jump() {
		if(hasNetwork) {
			return;
		}

		animator.Play("jump");
		gameObject.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
		sound.loop = false;
		sound.clip = jumpSound[Random.Range(0, jumpSound.Length)]; 
		if(PlayerPrefs.GetInt("soundOff", 0) == 0) {
			sound.Play();
		}
		gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x, 0);
		gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;
		if(Time.timeScale != 1.0f) {
			gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpSpeed));
		} else {
			gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpSpeed));
		}
		sliding = false;
	}

	/// <summary>
	/// A straight-up push from a floor-and-wall corner, with no sound and no sideways force.
	/// </summary>
	public virtual void WallJump() {
		if(hasNetwork) {
			return;
		}

		sound.clip = null;
		gameObject.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
		animator.Play("walljump");
		if(Time.timeScale != 1.0f) {
			gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpSpeed));
		} else {
			gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpSpeed));
		}
		sliding = false;
	}

	/// <summary>
	/// Clears velocity first, then adds sideways and upward force together. It is used for wall
	/// bounces and for type ±1 platforms.
	/// </summary>
	public virtual void RunJump() {
		if(hasNetwork) {
			return;
		}

		ResetForces();
		gameObject.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
		sound.loop = false;
		animator.Play("jump");
		sound.clip = jumpSound[Random.Range(0, jumpSound.Length)]; 
		if(PlayerPrefs.GetInt("soundOff", 0) == 0) {
			sound.Play();
		}
		if(Time.timeScale != 1.0f) {
			gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(speed * direction * slowTimeGravity, jumpWallSpeed));
		} else {
			gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(speed * direction, jumpWallSpeed));
		}
		sliding = false;
	}

	public virtual void Trick() {
		if(hasNetwork) {
			return;
		}

		animator.Play("trick");
		sliding = false;
	}

	/// <summary>
	/// At most one trick per 10 s. After that, each corner frame has a 10 in 1000 (1%) chance.
	/// </summary>
	public virtual void RandomTrick() {
		if(hasNetwork) {
			return;
		}

		if(lastTrickTime + trickTimeOffset < Time.time) {
			if(Random.Range(0.0f, 1000.0f) < randomTrickTreshold) {
				Trick();
				lastTrickTime = Time.time;
			}
		}
	}

	/// <summary>
	/// Stops linear and angular motion and clears the sound clip. It can be called before Start, so
	/// the AudioSource is fetched here too.
	/// </summary>
	public virtual void ResetForces() {
		if(hasNetwork) {
			return;
		}

		if(null == sound) {
			sound = GetComponent<AudioSource>();
		}

		sound.clip = null;
		gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;
	}

	/// <summary>
	/// Runs 1.8 s after a death. When a saved extra-life position is present, it respawns there
	/// with 2.5 s of invincibility. Otherwise it counts the death and restarts from
	/// initialPosition.
	/// </summary>
	public virtual void GameOver() {
		if(hasNetwork) {
			return;
		}

		if(extraLifePosition.x != 999.0f && extraLifePosition.y != 999.0f) {
			print("HERE");
			// Start resets everything but, with the position saved, skips the collectible restore.
			// The lines after it override Start's placement and facing.
			Start();
			if(!GameObject.Find("Canvas").GetComponent<UIControls>().home) {
				GameObject.Find("Canvas").GetComponent<UIControls>().showInfo();
			}
			if(GameObject.Find("EditorGoal") != null) {
				GameObject.Find("EditorGoal").GetComponent<BoxCollider2D>().isTrigger = false;
			}
			invincible = false;
			// Setting false then toggling turns invincibility on and refills 15 s, which the next
			// line cuts to 2.5 s.
			setInvicible();
			invincibleTimeLeft = 2.5f;
			gameObject.transform.position = extraLifePosition;
			direction = extraLifeDirection;
			sprite.transform.localScale = new Vector3(Mathf.Abs(sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
			extraLifeDirection = 0.0f;
			extraLife = false;		
			// Restores the marker so the next death goes through the normal path.
			extraLifePosition = new Vector3(999.0f, 999.0f, 999.0f);	
		} else {
			print("NOT HERE");
			// A real death breaks the level-completion streaks and adds to the 100, 200 and 400
			// death counters.
			PlayerPrefs.SetInt("achievement_3_levels_value", 0);
			PlayerPrefs.SetInt("achievement_5_levels_value", 0);
			PlayerPrefs.SetInt("achievement_10_levels_value", 0);

			PlayerPrefs.SetInt("achievement_die_100_value", PlayerPrefs.GetInt("achievement_die_100_value") + 1);
			if(PlayerPrefs.GetInt("achievement_die_100_value") == 100) {
				PlayerPrefs.SetInt("achievement_die_100", 1);
				PlayerPrefs.SetInt("achievement_die_100_show", 1);
			}
			PlayerPrefs.SetInt("achievement_die_200_value", PlayerPrefs.GetInt("achievement_die_200_value") + 1);
			if(PlayerPrefs.GetInt("achievement_die_200_value") == 200) {
				PlayerPrefs.SetInt("achievement_die_200", 1);
				PlayerPrefs.SetInt("achievement_die_200_show", 1);
			}
			PlayerPrefs.SetInt("achievement_die_400_value", PlayerPrefs.GetInt("achievement_die_400_value") + 1);
			if(PlayerPrefs.GetInt("achievement_die_400_value") == 400) {
				PlayerPrefs.SetInt("achievement_die_400", 1);
				PlayerPrefs.SetInt("achievement_die_400_show", 1);
			}

			print("NEW PLAYER");

            SafePlayerPrefs.Save();

            // Placed before Start so Start's fallback, which copies the current position into
            // initialPosition, keeps the same respawn point.
            gameObject.transform.position = initialPosition;
            print(initialPosition);

		    Start();
		    if(!GameObject.Find("Canvas").GetComponent<UIControls>().home) {
				GameObject.Find("Canvas").GetComponent<UIControls>().showInfo();
			}

		    if(GameObject.Find("EditorGoal") != null) {
				GameObject.Find("EditorGoal").GetComponent<BoxCollider2D>().isTrigger = false;
			}
		}
	}

	// functions to calculate first position and last position seen
	public virtual void SetInitialPosition(Vector3 newPosition) {
		if(hasNetwork) {
			return;
		}

		// Outside code can move the respawn point here, for example when a checkpoint is reached.
		initialPosition = newPosition;
	}

	public virtual Vector3 GetInitialPosition() {
		if(hasNetwork) {
			return initialPosition;
		}

		return initialPosition;
	}

	/// <summary>
	/// Lets outside code reset the falling test, for example after a teleport, so no wall slide
	/// starts falsely.
	/// </summary>
	public virtual void SetLastPosition(Vector3 newPosition) {
		if(hasNetwork) {
			return;
		}

		lastPosition = newPosition;
	}

	public virtual void getScore() {
		if(hasNetwork) {
			return;
		}
	}

	public virtual void getBigScore() {
		if(hasNetwork) {
			return;
		}
	}

	/// <summary>
	/// Slides the power-up panel between x -320 (shown) and 200 (hidden) over 0.4 s and logs a show
	/// or hide event for the level.
	/// </summary>
	public virtual void togglePowerUps() {
		if(hasNetwork) {
			return;
		}

		if(powerUpsShown == 0) {			
			string customEvent = "ShowPowerupsLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> customparams = new Dictionary<string, object>();
        	customparams.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(customEvent, customparams);

			LeanTween.move(powerUps.GetComponent<RectTransform>(), new Vector2(-320f, 105.0f), 0.4f).setEaseInOutBack();
			powerUpsShown = 1;
		} else if(powerUpsShown == 1) {

			string customEvent = "HidePowerupsLevel" + GameObject.Find("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> customparams = new Dictionary<string, object>();
        	customparams.Add("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent(customEvent, customparams);

			LeanTween.move(powerUps.GetComponent<RectTransform>(), new Vector2(200f, 105.0f), 0.4f).setEaseInOutBack();
			powerUpsShown = 0;
		}
	}

	public virtual void checkPowerUps() {
		if(hasNetwork) {
			return;
		}
	}
}
