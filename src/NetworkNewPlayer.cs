/*
 * Networked player controller for a two-player race. The local player's touches move it through a
 * Rigidbody2D: run, jump, wall-jump and wall-slide. Each visible change (animation, facing,
 * respawn position) is sent by a Command that the server relays as a ClientRpc, and only the
 * copies not owned by that client apply it. Collisions keep the floor, wall and jump flags in
 * step; an enemy hit starts a death that GameOver ends by re-running Start. Touching GoalWall
 * wins, tells the other machine through Cmd_Lost, then GoalOpen, playerKick and playerWon run a
 * timed kick phase. Power-up charges live in PlayerPrefs, and each toggle method flips its flag
 * and restyles its button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;

/// <summary>
/// Overrides the lifecycle, movement and power-up members of NewPlayer. The inherited flags
/// (onFloor, onWall, jumping, direction, active and the rest) are state shared by Update, the
/// collision callbacks and Start, so a change to one usually needs checking in the others.
/// </summary>
public class NetworkNewPlayer : NewPlayer
{
	/// <summary>
	/// Set to true in OnStartLocalPlayer, which runs only on the player object owned by this
	/// client.
	/// </summary>
	public bool localP;
	bool isHost;
	/// <summary>
	/// 1 after this player reaches GoalWall and -1 after Rpc_Lost marks a loss; Update ignores
	/// input on any copy where it is -1.
	/// </summary>
	public int hasWon;

	/// <summary>
	/// Runs on the server and relays to every client, so the Vuvuzela and Birds reset happens on
	/// both machines.
	/// </summary>
	[Command]
    public void Cmd_ResetBirds()
    {
		Rpc_ResetBirds ();
    }

    /// <summary>
    /// GameObject.Find returns a single object with that exact spawned name, so only one Vuvuzela
    /// clone and one Birds clone are reset. Their colliders are re-enabled so they can hit players
    /// again after a death turned them off or into triggers.
    /// </summary>
    [ClientRpc]
    void Rpc_ResetBirds()
    {
        //Vuvuzela
        GameObject vuvuzelaAux = GameObject.Find("Vuvuzela(Clone)");
        if (vuvuzelaAux != null)
        {
            vuvuzelaAux.GetComponent<Collider2D>().enabled = true;
            vuvuzelaAux.GetComponent<Vuvuzela>().resetProperties();
        }

        //Birds
        GameObject birdsAux = GameObject.Find("Birds(Clone)");
        if (birdsAux != null)
        {
            birdsAux.GetComponent<Collider2D>().isTrigger = false;
            birdsAux.GetComponent<Collider2D>().enabled = true;
            birdsAux.GetComponent<Birds>().playIdle();
        }
    }

	/// <summary>
	/// Lets the local player broadcast the animation state it has just played, so the copy on the
	/// other machine matches.
	/// </summary>
	[Command]
	public void Cmd_Animate(string anim)
	{
		Rpc_Animate (anim);
	}

	/// <summary>
	/// The owning client already called animator.Play before sending the command, so it is skipped
	/// here to avoid restarting its own clip.
	/// </summary>
	[ClientRpc]
	void Rpc_Animate(string anim)
	{
		if (!isLocalPlayer) 
		{
			animator.Play (anim);
		}
	}

	/// <summary>
	/// Broadcasts a respawn position together with the sender's host flag, which the receivers use
	/// to tell which machine sent it.
	/// </summary>
	[Command]
	public void Cmd_SetPosition(float x, float y, bool auxIsHost)
	{
		Rpc_SetPosition (x,y,auxIsHost);
	}

	/// <summary>
	/// A copy moves only when it is not local and this machine's host flag differs from the
	/// sender's. Example: the host sends auxIsHost = true; on the host isLocalPlayer skips it,
	/// while on the client isHost is false, false != true, and the host's avatar is moved there. Z
	/// is kept so the depth does not change.
	/// </summary>
	[ClientRpc]
	void Rpc_SetPosition(float x, float y, bool auxIsHost)
	{
		print ("SET POSITION");
		print (isLocalPlayer);
		print (networkManager.GetComponent<SimpleMatchMaker>().isHost);
		print (auxIsHost);
		if (!isLocalPlayer && networkManager.GetComponent<SimpleMatchMaker>().isHost != auxIsHost) 
		{
			gameObject.transform.position = new Vector3 (x, y, gameObject.transform.position.z);
		}
	}

	/// <summary>
	/// NetworkServer.Destroy removes the networked object on the server and on every client.
	/// </summary>
	[Command]
	public void CmdDestroy(GameObject ball)
	{
		NetworkServer.Destroy (ball);
	}
	/// <summary>
	/// Sends the sprite's scale, whose x sign is the facing, so remote copies face the same way.
	/// </summary>
	[Command]
	void Cmd_FlipScale(Vector3 scale)
	{
		Rpc_FlipScale (scale);
	}

	[ClientRpc]
	void Rpc_FlipScale(Vector3 scale)
	{
		// The local copy has already set its own scale.
		if (!isLocalPlayer) 
		{
			sprite.transform.localScale = scale;
		}
	}

	/// <summary>
	/// Runs only on the owning client. The sprite is made fully opaque, and animator parameter 0 is
	/// set to sync automatically through the NetworkAnimator.
	/// </summary>
	public override void OnStartLocalPlayer()
	{
		localP = true;
		sprite.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
		sprite.GetComponent<NetworkAnimator>().SetParameterAutoSend(0, true);
		networkManager = GameObject.Find ("NetworkManager");
		animator.Play ("idle");
		Cmd_Animate ("idle");

		// When this is the only Player-tagged object present, this client is the first one in, so
		// it asks SimpleMatchMaker to create the scene.
		if (GameObject.FindGameObjectsWithTag ("Player").Length == 1 && isLocalPlayer) {
			networkManager.GetComponent<SimpleMatchMaker>().Cmd_CreateScene();
		}
	}

	/// <summary>
	/// Same animation setup as OnStartLocalPlayer, done before the client starts, so remote copies
	/// begin in idle.
	/// </summary>
	public override void PreStartClient()
	{
		sprite.GetComponent<NetworkAnimator>().SetParameterAutoSend(0, true);
		animator.Play ("idle");
		Cmd_Animate ("idle");
	}

	/// <summary>
	/// Scene names are checked for "2" before "3", so a name containing both gets the first camera
	/// position.
	/// </summary>
	public override void Awake()
	{
		if (SceneManager.GetActiveScene ().name.Contains ("2")) 
		{
			goalCameraPosition = new Vector3 (-4.15f, 14, goalCameraPosition.z);
		} 
		else if (SceneManager.GetActiveScene ().name.Contains ("3")) 
		{
			goalCameraPosition = new Vector3 (-5f, 15.57f, goalCameraPosition.z);
		}
		Application.targetFrameRate = 60;
		// Only players that already exist at Awake are listed; the two players never collide, so
		// they can pass through each other.
		foreach (GameObject auxPlayer in GameObject.FindGameObjectsWithTag ("Player")) 
		{
			if (auxPlayer != gameObject) {
				Physics2D.IgnoreCollision (auxPlayer.GetComponent<Collider2D> (), GetComponent<Collider2D> ());
			}
		}
		// 999 in x and y is the marker for "no extra-life spot saved"; Start and GameOver compare
		// against it, so do not use it as a real position.
		extraLifePosition = new Vector3 (999, 999, 999);
		// The analytics event name comes from the tutorial level when the Canvas has a Tutorial,
		// and otherwise from the UIControls level.
		if (GameObject.Find ("Canvas").GetComponent<Tutorial>() != null) 
		{
			string levelName = "PlayTutorial" + GameObject.Find ("Canvas").GetComponent<Tutorial>().TutorialLevel;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["user"] = SystemInfo.deviceUniqueIdentifier;
			UnityEngine.Analytics.Analytics.CustomEvent(levelName, parameters);
		}
		else if (GameObject.Find ("Canvas").GetComponent<UIControls>() != null) 
		{
			string levelName = "PlayLevel" + GameObject.Find ("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["user"] = SystemInfo.deviceUniqueIdentifier;
			UnityEngine.Analytics.Analytics.CustomEvent(levelName, parameters);
		}

		if (powerUps != null) 
		{
			// Snaps the power-up panel to its hidden x of 200 almost at once; togglePowerUps
			// slides it between 200 and -320.
			LeanTween.move(powerUps.GetComponent<RectTransform>(), new Vector2(200, 105), 0.05f);
		}
		// Movement tuning: Run pushes with speed, Jump and WallJump with jumpSpeed, and RunJump
		// uses jumpWallSpeed as its vertical part.
		jumpSpeed = 395;
		speed = 190;
		jumpWallSpeed = 480;
		GetComponent<Rigidbody2D> ().interpolation = RigidbodyInterpolation2D.Interpolate;
		animator = sprite.GetComponent<Animator> ();
		networkManager = GameObject.Find ("NetworkManager");
		// All player copies are kept at z -9.6; Update and the respawn code reassert it.
		transform.position = new Vector3 (transform.position.x, transform.position.y, -9.6f);
	}

	/// <summary>
	/// Also called by GameOver to respawn, so it resets every piece of per-run state, not just the
	/// first-frame setup.
	/// </summary>
	public override void Start()
	{
		if(null == sound) 
		{
			sound = GetComponent<AudioSource>();
		}

		preparingToKick = false;
		kicks = 0;
		// Music is on when the "musicOff" key is 0 or missing.
		bool musicOn = PlayerPrefs.GetInt ("musicOff", 0) == 0;
		// The volume is only adjusted when exactly one Music-tagged object exists.
		if (GameObject.FindGameObjectsWithTag ("Music").Length == 1) 
		{
			if (musicOn) 
			{
				GameObject.FindGameObjectsWithTag ("Music")[0].GetComponent<AudioSource>().volume = 0.09f;
			} 
			else 
			{
				GameObject.FindGameObjectsWithTag ("Music")[0].GetComponent<AudioSource>().volume = 0;
			}
			gameObject.GetComponent<AudioSource>().Play ();
		}

		animator = sprite.GetComponent<Animator> ();
		// Each power-up flag is set to true and then passed to its toggle method, which negates
		// it. The result is false (off), with the button restyled to match.
		invincible = true;
		setInvicible();
		slowTime = true;
		setSlowTime();
		extraLife = true;
		setExtraLife ();
		gameObject.GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.FreezeRotation;
		int selectedPoint = -1;
		dead = false;
		// With a checkpoint index n, the player is placed on the object named Checkpoint(n+1),
		// 0.235 below its centre. For example, index 0 uses Checkpoint1 and takes its starting
		// direction.
		if (selectedPoint != -1) {
			if (firstTimeCamera) {
				if (GameObject.Find ("Canvas").GetComponent<UIControls>() != null) 
				{
					GameObject.Find ("Canvas").GetComponent<UIControls>().active = true;
					GameObject.Find ("Canvas").GetComponent<UIControls>().showInfo();
				}
				GameObject.Find ("Canvas").GetComponent<UIPopups>().isMoving = false;
			}
			firstTimeCamera = false;
			setLifes ();
			gameObject.transform.position = new Vector3(GameObject.Find ("Checkpoint" + (selectedPoint + 1)).transform.position.x, GameObject.Find ("Checkpoint" + (selectedPoint + 1)).transform.position.y - 0.235f, transform.position.z);
			initialDirection = GameObject.Find ("Checkpoint" + (selectedPoint + 1)).GetComponent<Checkpoints> ().direction;
			lastPosition = gameObject.transform.position;
			initialPosition = lastPosition;
		}

		firstTime = true;
		wallJumpControl = true;
		wasOnFloor = true;
		currentPlatformType = 0;
		// Moves every triggerable platform back down to its Platform.minYPosition, keeping x and
		// z.
		foreach (GameObject platform in platforms) 
		{
			if(platform != null && platform.GetComponent<PlatformTrigger>() != null)
			{
				platform.GetComponent<PlatformTrigger>().platform.transform.position = new Vector3 (platform.GetComponent<PlatformTrigger>().platform.transform.position.x, platform.GetComponent<PlatformTrigger>().platform.GetComponent<Platform>().minYPosition, platform.GetComponent<PlatformTrigger>().platform.transform.position.z);
			}
		}

		ResetForces ();
		if (active) 
		{
			Run ();
		}
		// The goal collider is made solid again; reaching it turns it into a trigger.
		if (GameObject.Find ("Goal") != null)
		{
			GameObject.Find ("Goal").GetComponent<BoxCollider2D> ().isTrigger = false;
			GameObject.Find ("Goal").transform.GetChild (0).GetComponent<Animator> ().Play ("goal_idle");
		}
		// When no extra-life spot is saved, the spawn spot becomes the respawn point; otherwise
		// the earlier respawn point is kept.
		if (extraLifePosition.x == 999 && extraLifePosition.y == 999) 
		{
			lastPosition = gameObject.transform.position;
			initialPosition = lastPosition;
		}
		animator.Play ("idle");
		Cmd_Animate ("idle");

		// extraLifeDirection 0 means none saved. The facing then comes from initialDirection,
		// falling back to 1 (right), and is applied as the sign of the sprite's x scale.
		if (extraLifeDirection == 0) {
			if (initialDirection != 0) {
				direction = initialDirection;
			} else {
				direction = 1;
			}
			sprite.transform.localScale = new Vector3 (Mathf.Abs (sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
			Cmd_FlipScale (sprite.transform.localScale);
		}
		jumping = 0;
		lastTrickTime = 0;
		onWall = false;
		onFloor = true;
		onPlatform = false;
		onFloorCount = 1;
		sliding = false;
		wasOnPlatform = false;
		allBallsPicked = false;
		kicked = false;
		resetProgress ();
		// Undoes what death did to enemies. Birds are skipped only when no extra-life spot is
		// saved, Drone enemies are left as they are, and every other enemy with a collider becomes
		// solid and enabled again.
		foreach (GameObject auxEnemy in GameObject.FindGameObjectsWithTag("Enemy"))
		{
			if (auxEnemy.GetComponent<Collider2D> () != null) 
			{
				if (auxEnemy.name.Contains ("Birds") && extraLifePosition.x == 999 && extraLifePosition.y == 999) 
				{
					if (auxEnemy.GetComponent<Birds> ().isHost == (networkManager.GetComponent<SimpleMatchMaker> ().isHost ? 1 : 0))
					{
					}
				}
				else if (!auxEnemy.name.Contains("Drone"))
				{
					auxEnemy.GetComponent<Collider2D>().isTrigger = false;
					auxEnemy.GetComponent<Collider2D>().enabled = true;
				}
			}
		}

		// Up to five throwers, found by exact name, are allowed to throw again; death sets the
		// same flag to false.
		if (GameObject.Find ("JarWoman") != null && GameObject.Find ("JarWoman").GetComponent<JarWoman> () != null) 
		{
			GameObject.Find ("JarWoman").GetComponent<JarWoman> ().externalCanThrow = true;
		}
		if (GameObject.Find ("JarWoman (1)") != null && GameObject.Find ("JarWoman (1)").GetComponent<JarWoman> () != null) 
		{
			GameObject.Find ("JarWoman (1)").GetComponent<JarWoman> ().externalCanThrow = true;
		}
		if (GameObject.Find ("JarWoman (2)") != null && GameObject.Find ("JarWoman (2)").GetComponent<JarWoman> () != null) 
		{
			GameObject.Find ("JarWoman (2)").GetComponent<JarWoman> ().externalCanThrow = true;
		}
		if (GameObject.Find ("JarWoman (3)") != null && GameObject.Find ("JarWoman (3)").GetComponent<JarWoman> () != null) 
		{
			GameObject.Find ("JarWoman (3)").GetComponent<JarWoman> ().externalCanThrow = true;
		}
		if (GameObject.Find ("JarWoman (4)") != null && GameObject.Find ("JarWoman (4)").GetComponent<JarWoman> () != null) 
		{
			GameObject.Find ("JarWoman (4)").GetComponent<JarWoman> ().externalCanThrow = true;
		}

		// Each picked GoldenBall lights the next child of its ballCounter in the order found. With
		// two picked balls, children 0 and 1 become active.
		bool allGoldenBallsPicked = true;
		int index = 0;
		if (extraLifePosition.x == 999 && extraLifePosition.y == 999)
		{
			foreach (GameObject auxGoldenBall in GameObject.FindGameObjectsWithTag("GoldenBall"))
			{
				if (!auxGoldenBall.GetComponent<GoldenBall> ().picked) 
				{
					allGoldenBallsPicked = false;
				}
				else
				{
					auxGoldenBall.GetComponent<GoldenBall> ().ballCounter.transform.GetChild (index).gameObject.SetActive (true);
					index++;
				}
			}
		}

		if (extraLifePosition.x == 999 && extraLifePosition.y == 999) {
			GameObject vuvuzelaAux = GameObject.Find ("Vuvuzela(Clone)");
			if (vuvuzelaAux != null) 
			{
				// The Vuvuzela's host field is an int (1 host, 0 not), compared with this
				// machine's bool. On a match, the server is asked to reset it and the Birds on all
				// clients.
				if (vuvuzelaAux.GetComponent<Vuvuzela> ().isHost == (networkManager.GetComponent<SimpleMatchMaker> ().isHost ? 1 : 0)) {
					print ("SAME");
					if (vuvuzelaAux != null && vuvuzelaAux.GetComponent<Vuvuzela> () != null) {
						Cmd_ResetBirds ();
						print ("RESET");
					}
				} 
			}
		}
	

		// Dogs and dog triggers are reset only when no NetworkManager exists, that is, in offline
		// play.
		if (selectedPoint != -1)
		{
			if (GameObject.Find ("DogTrigger") != null) {
				GameObject.Find ("DogTrigger").GetComponent<DogTrigger> ().triggered = false;
			}
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) 
			{
				if (GameObject.Find ("NetworkManager") == null && enemy.GetComponent<Dog>() != null) 
				{
					enemy.GetComponent<Dog> ().ResetDog ();
				}
			}
			foreach (GameObject dogTrigger in GameObject.FindGameObjectsWithTag("DogTrigger")) 
			{
				if (GameObject.Find ("NetworkManager") == null && dogTrigger.GetComponent<DogTrigger>() != null) 
				{
					dogTrigger.GetComponent<DogTrigger> ().ResetDog ();
				}
			}
		}
	}

	/// <summary>
	/// firstTimeCamera makes this run once. With cameraNoMovement the player is placed at
	/// firstPosition at once; otherwise StartPlaying2 does it after 0.75 s.
	/// </summary>
	public void animateCamera()
	{
		if (firstTimeCamera) 
		{
			firstTimeCamera = false;
			if (cameraNoMovement) 
			{
				GameObject.Find ("CameraPoint").GetComponent<CameraPoint> ().slow = true;
				GameObject.Find ("CameraPoint").GetComponent<CameraPoint> ().noMovement = true;
				gameObject.transform.position = firstPosition;
				print ("POS2");
				lastPosition = gameObject.transform.position;
				initialPosition = lastPosition;
				transform.position = new Vector3 (transform.position.x, transform.position.y, -9.6f);
			} 
			else 
			{
				Invoke ("StartPlaying2", 0.75f);
			}
			setLifes ();
		}
	}

	/// <summary>
	/// The count is clamped at 0, so 0 stays 0. The no-lives popup opens whenever the saved count
	/// is 0 or less afterwards.
	/// </summary>
	public override void removeLife()
	{
		PlayerPrefs.SetInt ("lifes", Mathf.Max(0, PlayerPrefs.GetInt ("lifes") - 1));
		SafePlayerPrefs.Save ();
		if (PlayerPrefs.GetInt ("lifes") <= 0) 
		{
			GameObject.Find ("Canvas").GetComponent<UIPopups>().animateNoLifesPopup();
		}
	}

	/// <summary>
	/// The lives label is found once and cached. Counts below 10 get a leading zero: 7 shows "07",
	/// 12 shows "12".
	/// </summary>
	public override void setLifes()
	{
		if (lifesText == null) 
		{
			lifesText = GameObject.Find ("LifesCounter").transform.GetChild (0).gameObject;
		}
		lifesText.GetComponent<Text> ().text = PlayerPrefs.GetInt ("lifes") < 10 ? "0" + PlayerPrefs.GetInt ("lifes") : "" + PlayerPrefs.GetInt ("lifes");
	}

	/// <summary>
	/// Clears the per-scene collectible flags (three birds, three vuvuzela, four golden balls).
	/// Each key is prefixed with the scene name and written only when it is 1, then everything is
	/// saved together.
	/// </summary>
	public override void resetProgress()
	{
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "birds_0") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "birds_0", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "birds_1") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "birds_1", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "birds_2") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "birds_2", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "vuvuzela_0") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "vuvuzela_0", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "vuvuzela_1") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "vuvuzela_1", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "vuvuzela_2") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "vuvuzela_2", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "goldenball_0") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "goldenball_0", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "goldenball_1") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "goldenball_1", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "goldenball_2") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "goldenball_2", 0);
		}
		if (PlayerPrefs.GetInt (SceneManager.GetActiveScene ().name + "goldenball_3") == 1) 
		{
			PlayerPrefs.SetInt(SceneManager.GetActiveScene ().name + "goldenball_3", 0);
		}
		SafePlayerPrefs.Save ();
	}

	/// <summary>
	/// A scene whose name contains "3" overrides firstPosition. Every other player is moved to the
	/// same spot so both start together.
	/// </summary>
	public void StartPlaying2()
	{
		GameObject.Find ("CameraPoint").GetComponent<CameraPoint> ().slow = true;
		if (SceneManager.GetActiveScene ().name.Contains ("3")) {
			firstPosition = new Vector3 (3.5f, -1.5f, -9.6f);
		}
		gameObject.transform.position = firstPosition;
		lastPosition = gameObject.transform.position;
		initialPosition = lastPosition;
		transform.position = new Vector3 (transform.position.x, transform.position.y, -9.6f);
		foreach (GameObject auxPlayer in GameObject.FindGameObjectsWithTag ("Player")) 
		{
			if (auxPlayer != gameObject) {
				auxPlayer.transform.position = new Vector3 (transform.position.x, transform.position.y, -9.6f);
			}
		}
	}

	/// <summary>
	/// A charge is spent only when one is left and invincibility is off. With zero charges the game
	/// pauses and opens the shop, and while invincible nothing happens.
	/// </summary>
	public override void toggleInvincible()
	{
		if (PlayerPrefs.GetInt ("invincible") > 0 && !invincible) 
		{
			PlayerPrefs.SetInt ("invincible", PlayerPrefs.GetInt ("invincible") - 1);
			SafePlayerPrefs.Save ();
			setInvicible ();
			string levelName = "UseInvincibleLevel" + GameObject.Find ("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["user"] = SystemInfo.deviceUniqueIdentifier;
			UnityEngine.Analytics.Analytics.CustomEvent(levelName, parameters);
		} 
		else if (!invincible && PlayerPrefs.GetInt ("invincible") == 0) 
		{
			GameObject.Find ("Canvas").GetComponent<UIPopups>().pauseElements();
			GameObject.Find ("Canvas").GetComponent<UIControls>().showShop();
		}
	}

	/// <summary>
	/// Shows the remaining invincibility charges from PlayerPrefs.
	/// </summary>
	public override void setInvincibleText()
	{
		invincibleText.GetComponent<Text> ().text = "" + PlayerPrefs.GetInt ("invincible");
	}

	/// <summary>
	/// Flips the flag first, then restyles the button. The button is disabled and faded to 0.5 grey
	/// and alpha while active, and the player's last child is shown as the effect. The UI part is
	/// skipped when there is no invincibleText, but the flag still flips.
	/// </summary>
	public override void setInvicible()
	{
		invincible = !invincible;
		if (invincibleText != null) 
		{
			invincibleTimeLeft = 15;
			setInvincibleText ();
			invincibleButton.GetComponent<Button> ().enabled = !invincible;
			Color color = new Color ();
			color.r = invincible ? 0.5f : 1;
			color.g = invincible ? 0.5f : 1;
			color.b = invincible ? 0.5f : 1;
			color.a = invincible ? 0.5f : 1;
			LeanTween.color(invincibleButton.GetComponent<RectTransform>(), color, 0.4f);
			gameObject.transform.GetChild (gameObject.transform.childCount - 1).gameObject.SetActive (invincible);
			// While invincible, every Enemy-tagged object's collider becomes a trigger, so the
			// player passes through. Every such object must have a Collider2D.
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) 
			{
				enemy.GetComponent<Collider2D> ().isTrigger = invincible;
			}
		}
		


		// When invincibility ends, the music pitch is set back to 1.
		if (!invincible && GameObject.FindGameObjectWithTag ("Music") != null && GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioSource> ().pitch != 1) 
		{
			GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioSource> ().pitch = 1;
		}
	}

	/// <summary>
	/// Shows the remaining slow-time charges.
	/// </summary>
	public override void setSlowTimeText()
	{
		slowTimeText.GetComponent<Text> ().text = "" + PlayerPrefs.GetInt ("slowTime");
	}

	/// <summary>
	/// Same rules as toggleInvincible: spend a charge only when off and one is left, and open the
	/// shop only when off with zero left.
	/// </summary>
	public override void toggleTime()
	{
		if (PlayerPrefs.GetInt ("slowTime") > 0 && !slowTime) 
		{
			PlayerPrefs.SetInt ("slowTime", PlayerPrefs.GetInt ("slowTime") - 1);
			SafePlayerPrefs.Save ();
			setSlowTime ();
			string levelName = "UseSlowTimeLevel" + GameObject.Find ("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["user"] = SystemInfo.deviceUniqueIdentifier;
			UnityEngine.Analytics.Analytics.CustomEvent(levelName, parameters);
		} 
		else if (!slowTime && PlayerPrefs.GetInt ("slowTime") == 0) 
		{
			GameObject.Find ("Canvas").GetComponent<UIPopups>().pauseElements();
			GameObject.Find ("Canvas").GetComponent<UIControls>().showShop();
		}
	}

	/// <summary>
	/// Flips slowTime and restyles its button like setInvicible.
	/// </summary>
	public override void setSlowTime()
	{
		slowTime = !slowTime;
		if (slowTimeText != null) 
		{
			slowTimeTimeLeft = 1000;
			setSlowTimeText ();
			slowTimeButton.GetComponent<Button> ().enabled = !slowTime;
			Color color = new Color ();
			color.r = slowTime ? 0.5f : 1;
			color.g = slowTime ? 0.5f : 1;
			color.b = slowTime ? 0.5f : 1;
			color.a = slowTime ? 0.5f : 1;
			LeanTween.color(slowTimeButton.GetComponent<RectTransform>(), color, 0.4f);
			// The first call, from Start, only turns the camera effects off; later calls apply or
			// undo the slowdown on the scene.
			if (!slowTimeFirstTime) 
			{
				setSlowTimeToElements ();
			} 
			else 
			{
				Camera.main.GetComponent<MotionBlur>().enabled = false;
				Camera.main.GetComponent<BloomAndFlares>().enabled = false;
			}
			slowTimeFirstTime = false;
		}


		if (!slowTime && GameObject.FindGameObjectWithTag ("Music") != null && GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioSource> ().pitch != 1) 
		{
			GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioSource> ().pitch = 1;
		}
	}

	/// <summary>
	/// Scans every GameObject. Animators named "Sprite" are skipped, so the player's sprite keeps
	/// its own speed, while other animators run at 0.15 and Rigidbody2D gravity drops to 0.1. Each
	/// enemy type gets its own multiplier; Dog's is 5, the others 0.05 or 0.1, and 1 restores
	/// normal speed.
	/// </summary>
	public override void setSlowTimeToElements()
	{
		foreach (GameObject go in FindObjectsOfType<GameObject>()) {
			if (go.GetComponent<Animator> () != null && go.name != "Sprite") {
				go.GetComponent<Animator> ().speed = slowTime ? 0.15f : 1;
			}
			if (go.GetComponent<Rigidbody2D> () != null) {
				go.GetComponent<Rigidbody2D> ().gravityScale = slowTime ? 0.1f : 1;
			}
			if (go.GetComponent<Dog> () != null) {
				go.GetComponent<Dog> ().slowMultiply = slowTime ? 5 : 1;
				go.GetComponent<Dog> ().CancelAnim ();
			}
			if (go.GetComponent<RedBall> () != null) {
				go.GetComponent<RedBall> ().slowMultiply = slowTime ? 0.05f : 1;
			}
			if (go.GetComponent<AngryKid> () != null) {
				go.GetComponent<AngryKid> ().slowMultiply = slowTime ? 0.05f : 1;
			}
			if (go.GetComponent<RedJar> () != null) {
				go.GetComponent<RedJar> ().slowMultiply = slowTime ? 0.1f : 1;
			}
			if (go.GetComponent<JarWoman> () != null) {
				go.GetComponent<JarWoman> ().slowMultiply = slowTime ? 0.05f : 1;
				go.GetComponent<JarWoman> ().slowMultiplyJar = slowTime ? 0.1f : 1;
			}
		}
		// The camera blur and bloom are on only while slowed, with fixed strengths.
		Camera.main.GetComponent<MotionBlur> ().enabled = slowTime;
		Camera.main.GetComponent<BloomAndFlares>().enabled = slowTime;
		if (slowTime) 
		{
			Camera.main.GetComponent<MotionBlur> ().blurAmount = 0.5f;
			Camera.main.GetComponent<BloomAndFlares> ().bloomThreshold = 0.65f;
		}
	}

	/// <summary>
	/// Shows the remaining extra-life charges.
	/// </summary>
	public override void setExtraLifeText()
	{
		extraLifeText.GetComponent<Text> ().text = "" + PlayerPrefs.GetInt ("extraLife");
	}

	/// <summary>
	/// Uses also count toward two achievements. The exact-equality checks set the flags when the
	/// count reaches 1 and reaches 5, so later uses do not set them again.
	/// </summary>
	public override void toggleExtraLife()
	{
		if (PlayerPrefs.GetInt ("extraLife") > 0 && !extraLife) 
		{
			PlayerPrefs.SetInt ("achievement_1_powerup_value", PlayerPrefs.GetInt ("achievement_1_powerup_value", 0) + 1);
			PlayerPrefs.SetInt ("achievement_5_powerups_value", PlayerPrefs.GetInt ("achievement_5_powerups_value", 0) + 1);
			if (PlayerPrefs.GetInt ("achievement_1_powerup_value") == 1) 
			{
				PlayerPrefs.SetInt ("achievement_1_powerup", 1);
				PlayerPrefs.SetInt ("achievement_1_powerup_show", 1);
			}
			if (PlayerPrefs.GetInt ("achievement_5_powerups_value") == 5) 
			{
				PlayerPrefs.SetInt ("achievement_5_powerups", 1);
				PlayerPrefs.SetInt ("achievement_5_powerups_show", 1);
			}
			PlayerPrefs.SetInt ("extraLife", PlayerPrefs.GetInt ("extraLife") - 1);
			SafePlayerPrefs.Save ();
			setExtraLife ();
			string levelName = "UseExtraLifeLevel" + GameObject.Find ("Canvas").GetComponent<UIControls>().level;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["user"] = SystemInfo.deviceUniqueIdentifier;
			UnityEngine.Analytics.Analytics.CustomEvent(levelName, parameters);
		} 
		else if (!extraLife && PlayerPrefs.GetInt ("extraLife") == 0) 
		{
			GameObject.Find ("Canvas").GetComponent<UIPopups>().pauseElements();
			GameObject.Find ("Canvas").GetComponent<UIControls>().showShop();
		}
	}

	/// <summary>
	/// Flips extraLife and restyles its button; child 2 of the player is shown while an extra life
	/// is held.
	/// </summary>
	public override void setExtraLife()
	{
		extraLife = !extraLife;
		if (extraLifeText != null) 
		{
			extraLifeTimeLeft = 15;
			setExtraLifeText ();
			extraLifeButton.GetComponent<Button> ().enabled = !extraLife;
			Color color = new Color ();
			color.r = extraLife ? 0.5f : 1;
			color.g = extraLife ? 0.5f : 1;
			color.b = extraLife ? 0.5f : 1;
			color.a = extraLife ? 0.5f : 1;
			LeanTween.color(extraLifeButton.GetComponent<RectTransform>(), color, 0.4f);
		}
		gameObject.transform.GetChild (2).gameObject.SetActive (extraLife);
	}

	/// <summary>
	/// Escape pauses the game when it is running. When the game is already paused (timeScale 0), it
	/// disconnects from the match instead.
	/// </summary>
	public override void Update() 
	{
		if (isLocalPlayer && Input.GetKeyDown (KeyCode.Escape)) 
		{
			if (Time.timeScale != 0) 
			{
				GameObject.Find ("Canvas").GetComponent<UIPopups> ().pause ();
			} 
			else 
			{
				GameObject.Find ("NetworkManager").GetComponent<SimpleMatchMaker> ().DisconnectFromNetwork ();
			}
		}

		// Z is pinned every frame on every copy, local or remote.
		transform.position = new Vector3 (transform.position.x, transform.position.y, -9.6f);
		// Remote copies and a player marked lost stop here, so they never read touches or run the
		// movement logic.
		if (!isLocalPlayer || hasWon == -1) 
		{
			return;
		}

		if (active) 
		{
			// Space toggles half-speed time. Velocities and animator speed are doubled so the
			// player keeps its real-time pace: 4 units/s becomes 8 in game time, still 4 per real
			// second. The second branch halves them back.
			if (Input.GetKeyDown (KeyCode.Space)) 
			{
				if (Time.timeScale == 1f) 
				{
					Time.timeScale = 0.5f;
					animator.speed = 2;
					gameObject.GetComponent<Rigidbody2D> ().angularVelocity = gameObject.GetComponent<Rigidbody2D> ().angularVelocity * 2;
					gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x * 2, gameObject.GetComponent<Rigidbody2D> ().velocity.y * 2);
					Camera.main.GetComponent<MotionBlur>().enabled = true;
					Camera.main.GetComponent<BloomAndFlares>().enabled = true;
					speed = speed * 1f;
					jumpSpeed = jumpSpeed * 1f;
				}
				else 
				{
					Time.timeScale = 1;
					animator.speed = 1f;
					gameObject.GetComponent<Rigidbody2D> ().angularVelocity = gameObject.GetComponent<Rigidbody2D> ().angularVelocity / 2;
					gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x / 2, gameObject.GetComponent<Rigidbody2D> ().velocity.y / 2);
					Camera.main.GetComponent<MotionBlur>().enabled = false;
					Camera.main.GetComponent<BloomAndFlares>().enabled = false;
					speed = speed / 1f;
					jumpSpeed = jumpSpeed / 1f;
				}
			}

			// Flips invincibility directly, without spending a charge or touching the button.
			if (Input.GetKeyDown (KeyCode.Return)) 
			{
				invincible = !invincible;
				foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) 
				{
					enemy.GetComponent<Collider2D> ().isTrigger = invincible;
				}
			}

			if (invincible) 
			{
		        // PingPong returns a value between zero and the length argument as it moves between the two
		        float t = Mathf.PingPong (Time.time / strobeDuration, 1);
		        gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().color = myGradient.Evaluate (t);
			} 
			else 
			{
				gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().color = Color.white;
			}

			if (!deactivated) 
			{
				// A touch over a UI element blocks movement input for this frame.
				bool allowTouch = true;
				foreach (Touch touch in Input.touches) 
				{
					if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
					{
						allowTouch = false;
					}
				}
				// jumping is 0 only after landing on or touching something, so only one jump is
				// taken per airborne phase.
				if (Input.touchCount > 0 && jumping == 0 && allowTouch) 
				{
					bool firstTouch = true;
					// The first touch of a run is not used as a jump; only the Began branch below
					// handles it and clears firstTime.
					if (!this.firstTime) 
					{
						// Hanging on a wall, in the air, after leaving it without touching the
						// floor: turn around and jump away diagonally.
						if (!onFloor && !onPlatform && onWall && wallJumpControl && !wasOnFloor) 
						{
							firstTouch = false;
							direction *= -1;
							sprite.transform.localScale = new Vector3 (Mathf.Abs (sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
							Cmd_FlipScale (sprite.transform.localScale);
							RunJump ();
							jumping = 1;
						} 
						else if (onFloor && !onWall) 
						{
							if(onPlatform) 
							{
								// Platform types 1 and -1 use the diagonal RunJump; other
								// platforms and the plain floor use the vertical Jump.
								if(currentPlatformType == 1 || currentPlatformType == -1) 
								{
									RunJump ();
								} 
								else 
								{
									Jump ();
								}
							}
							else 
							{
								Jump ();
							}
							jumping = 1;
						}
					}

					// On a new tap, touching both ground and a wall gives a vertical WallJump, and
					// wallJumpControl is cleared so the held-touch wall branch above cannot fire.
					// When airborne on a wall and not already turned this frame, the player turns
					// and jumps.
					if (Input.GetTouch (0).phase == TouchPhase.Began && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
						wallJumpControl = true;
						if ((onFloor || onPlatform) && onWall) 
						{ 
							wallJumpControl = false;
							WallJump ();
						} 
						else if (!onFloor && onWall && firstTouch) 
						{
							direction *= -1;
							sprite.transform.localScale = new Vector3 (Mathf.Abs (sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
							Cmd_FlipScale (sprite.transform.localScale);
							RunJump ();
							jumping = 1;
						}
						this.firstTime = false;
					}
				}


			}

			// lastPosition still holds the previous frame, so this fires only while moving down
			// along a wall. Gravity drops to 0.05, and on the first slide frame velocity is set to
			// a slow -0.75 fall.
			if (onWall && !onFloor && !onPlatform && lastPosition.y > gameObject.transform.position.y) 
			{
				if (wasOnPlatform && !sliding) {
					wasOnPlatform = false;
				}
				gameObject.GetComponent<Rigidbody2D> ().gravityScale = 0.05f;
				if (!sliding) 
				{
					sliding = true;
					animator.Play ("sliding");
					Cmd_Animate ("sliding");
					gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, -0.75f);
					gameObject.GetComponent<Rigidbody2D> ().angularVelocity = -0.75f;
				}
			} 
			else if (onPlatform && jumping == 0 && currentPlatformType == 1) 
			{
				gameObject.GetComponent<Rigidbody2D> ().gravityScale = 100;
			} 
			else 
			{
				gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
			}
			if (!onFloor && !onWall && jumping == 1) 
			{
				animator.Play ("jump");
				Cmd_Animate ("jump");
			}

			// A floor-and-wall corner counts as exactly one floor contact.
			if (onFloor && onWall) 
			{
				onFloorCount = 1;
			}

			// Stored after the slide check so the next frame can compare heights.
			lastPosition = gameObject.transform.position;

			if (onWall && onFloor) 
			{
				RandomTrick ();
			}
		}
		// The ball is spawned when the kick animation shows its boy_kick_10 frame, and kicked
		// stops a second spawn.
		if (gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name.Contains ("boy_kick_10") && !kicked) 
		{
			kicked = true;
			// Fewer than 10 taps send the ball 2.5 ahead; 10 or more send it 1.5 ahead. The ball
			// spawns 0.4 toward the Goal's x. Example: at x 1 facing right with 3 taps, initial x
			// is 1.4 and newX is 3.5.
			if (kicks < 5) 
			{
				BallGoal aux = Instantiate (ballGoal, new Vector3 (gameObject.transform.position.x + 0.4f * (gameObject.transform.position.x < GameObject.Find ("Goal").transform.position.x ? 1 : -1), gameObject.transform.position.y - 0.06f, -9.58f), Quaternion.identity);
				aux.direction = gameObject.transform.GetChild (1).localScale.x > 0 ? 1 : -1;
				aux.newX = gameObject.transform.position.x + 2.5f * aux.direction;
				aux.initialPosition = new Vector3 (gameObject.transform.position.x + 0.4f * aux.direction, gameObject.transform.position.y - 0.06f, -9.58f);
				aux.StartKick ();
			} 
			else if (kicks < 10) 
			{
				BallGoal aux = Instantiate (ballGoal, new Vector3 (gameObject.transform.position.x + 0.4f * (gameObject.transform.position.x < GameObject.Find ("Goal").transform.position.x ? 1 : -1), gameObject.transform.position.y - 0.06f, -9.58f), Quaternion.identity);
				aux.direction = gameObject.transform.GetChild (1).localScale.x > 0 ? 1 : -1;
				aux.newX = gameObject.transform.position.x + 2.5f * aux.direction;
				aux.initialPosition = new Vector3 (gameObject.transform.position.x + 0.4f * aux.direction, gameObject.transform.position.y - 0.06f, -9.58f);
				aux.StartKick ();
			} 
			else if (kicks < 15) 
			{
				BallGoal aux = Instantiate (ballGoal, new Vector3 (gameObject.transform.position.x + 0.4f * (gameObject.transform.position.x < GameObject.Find ("Goal").transform.position.x ? 1 : -1), gameObject.transform.position.y - 0.06f, -9.58f), Quaternion.identity);
				aux.direction = gameObject.transform.GetChild (1).localScale.x > 0 ? 1 : -1;
				aux.newX = gameObject.transform.position.x + 1.5f * aux.direction;
				aux.initialPosition = new Vector3 (gameObject.transform.position.x + 0.4f * aux.direction, gameObject.transform.position.y - 0.06f, -9.58f);
				aux.StartKick ();
			} 
			else 
			{
				BallGoal aux = Instantiate (ballGoal, new Vector3 (gameObject.transform.position.x + 0.4f * (gameObject.transform.position.x < GameObject.Find ("Goal").transform.position.x ? 1 : -1), gameObject.transform.position.y - 0.06f, -9.58f), Quaternion.identity);
				aux.direction = gameObject.transform.GetChild (1).localScale.x > 0 ? 1 : -1;
				aux.newX = gameObject.transform.position.x + 1.5f * aux.direction;
				aux.initialPosition = new Vector3 (gameObject.transform.position.x + 0.4f * aux.direction, gameObject.transform.position.y - 0.06f, -9.58f);
				aux.StartKick ();
			}
			// Slides the tutorial panel off screen and fades its text and images.
			if (GameObject.Find ("Tutorial") != null) 
			{
				LeanTween.move (GameObject.Find ("Tutorial").GetComponent<RectTransform>(), new Vector2(-80, 1000), 0.6f).setDelay (0.1f).setEaseInOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (GameObject.Find ("TutorialText").GetComponent<RectTransform>(), 0, 0.4f);
				LeanTween.alpha (GameObject.Find ("TutorialImage").GetComponent<RectTransform>(), 0, 0.4f);
				LeanTween.alpha (GameObject.Find ("TutorialImageJump").GetComponent<RectTransform>(), 0, 0.4f);
			}
		}

		// celebrated alternates between even (on cheer frame 3) and odd (on frame 4). A sound
		// plays only while it is even and below 4, so at most two win sounds play, at values 0 and
		// 2.
		if (gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name.Contains ("boy_cheer_3") && celebrated % 2 == 0 && celebrated < 4) 
		{
			celebrated++;
			sound.loop = false;
			sound.clip = winSound [Random.Range (0, winSound.Length)];
			if (PlayerPrefs.GetInt ("soundOff", 0) == 0) 
			{
				sound.Play ();
			}
		}
		if (gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name.Contains ("boy_cheer_4") && celebrated % 2 == 1) 
		{
			celebrated++;
		}
		// During the kick phase each new tap adds one kick. The bar sprite index is clamped to the
		// last sprite; with 8 sprites, 12 taps show index 7.
		if (preparingToKick)
		{
			bool allowTouch = true;
			foreach (Touch touch in Input.touches) 
			{
				if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
				{
					allowTouch = false;
				}
			}
			
			if (Input.touchCount > 0 && allowTouch) 
			{			
				if (Input.GetTouch (0).phase == TouchPhase.Began && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) 
				{
					kicks++;
					kickerBar.GetComponent<SpriteRenderer> ().sprite = kickerSprites [Mathf.Min (kicks, kickerSprites.Count - 1)];
					print (kicks);
				}
			}
		}
	}

	/// <summary>
	/// Gravity is raised only from exactly 1, so a wall slide's 0.05 is never overwritten here.
	/// </summary>
	public override void setPlatformGravity() 
	{
		if (onPlatform && jumping == 0 && gameObject.GetComponent<Rigidbody2D> ().gravityScale == 1) 
		{
			gameObject.GetComponent<Rigidbody2D> ().gravityScale = 100;
		}
	}

	/// <summary>
	/// Sent by the winner with its own host flag.
	/// </summary>
	[Command]
	public void Cmd_Lost(bool auxIsHost)
	{
		Rpc_Lost (auxIsHost);
	}

	/// <summary>
	/// Runs for the winner's object on every client. On the winner's machine it is local and
	/// skipped; on the other machine the host flags differ, so the match is marked lost there and
	/// the lost popup is shown.
	/// </summary>
	[ClientRpc]
	void Rpc_Lost(bool auxIsHost)
	{
		if (!isLocalPlayer && auxIsHost != networkManager.GetComponent<SimpleMatchMaker> ().isHost) 
		{
			ResetForces ();
            active = false;
            hasWon = -1;
            networkManager.GetComponent<SimpleMatchMaker>().hasWon = -1;
			GameObject.Find ("Canvas").GetComponent<UIPopups> ().animateLostPopup ();
		}
	}

	/// <summary>
	/// Only the owning client reacts to collisions, and only while the run is active.
	/// </summary>
	public override void OnCollisionEnter2D(Collision2D collider) 
	{
		if (!isLocalPlayer) 
		{
			return;
		}

		if (active) 
		{
			if (collider.gameObject.tag == "Floor") 
			{
				// A surface counts as floor when its top is at or below the player's bottom, or
				// when it is a ManholeCover.
				if (collider.gameObject.name.Contains ("ManholeCover") || collider.collider.bounds.max.y <= gameObject.GetComponent<Collider2D> ().bounds.min.y) 
				{
					if (collider.gameObject.name.Contains ("ManholeCover")) 
					{
						currentPlatformType = collider.gameObject.GetComponent<Platform>().type;
						// ManholeCover type 1 returns early, so floor state and jumping are left
						// unchanged.
						if (collider.gameObject.GetComponent<Platform> ().type == 1) 
						{
							return;
						} 
						else 
						{
							onPlatform = true;
						}
					}
					if (onWall) 
					{
						if (jumping == 0) 
						{
							animator.Play ("idle");
							Cmd_Animate ("idle");
						}
						sliding = false;
					} 
					else if(!onFloor)
					{
						ResetForces ();
						if (!onPlatform) 
						{
							Run ();
						}
						sliding = false;
					}
                  
					onFloor = true;
					// onFloorCount counts overlapping floor contacts; OnCollisionExit2D decrements
					// it and clears onFloor at 0.
					onFloorCount++;
				}
			} 
			else if (collider.gameObject.tag == "Wall") 
			{
				sound.clip = null;
				// Most walls count when their top is at or above the player's bottom; GoalWall
				// always counts.
				if (collider.collider.bounds.max.y >= gameObject.GetComponent<Collider2D> ().bounds.min.y || collider.gameObject.name == "GoalWall") 
				{
					if (collider.gameObject.name == "GoalWall") 
					{
						
						// At the goal the player faces the same way as the Goal's x scale.
						sprite.transform.localScale = new Vector3 (Mathf.Abs (sprite.transform.localScale.x) * (GameObject.Find ("Goal").transform.localScale.x > 0 ? 1 : -1), sprite.transform.localScale.y, sprite.transform.localScale.z);
						Cmd_FlipScale (sprite.transform.localScale);
						ResetForces ();
						collider.gameObject.GetComponent<BoxCollider2D> ().isTrigger = true;
						active = false;
						if (powerUpsShown == 1) 
						{
							togglePowerUps();
						}
						// Existing camera tweens are cancelled so they do not fight the move to
						// goalCameraPosition; the orthographic size zooms to 2 over 1 s.
						LeanTween.cancel (Camera.main.gameObject);
						iTween.Stop(Camera.main.gameObject);
						LeanTween.move (Camera.main.gameObject, new Vector3(goalCameraPosition.x, goalCameraPosition.y, Camera.main.transform.position.z), 1);
						LeanTween.value(Camera.main.gameObject, Camera.main.orthographicSize, 2, 1).setOnUpdate( (float val) => {
							Camera.main.orthographicSize = val;
						});
						animator.Play ("idle");
						Cmd_Animate ("idle");
						if (trapDoor != null) 
						{
							trapDoor.transform.GetChild (0).GetComponent<Animator>().enabled = false;
							trapDoor.transform.GetChild (1).GetComponent<Animator>().enabled = false;
						}
                        if (slowTime)
                        {
                            setSlowTime();
                        }
                        // The win is recorded locally and in SimpleMatchMaker before Cmd_Lost
                        // tells the other machine; the kick phase starts 1.25 s later.
                        hasWon = 1;
                        networkManager.GetComponent<SimpleMatchMaker>().hasWon = 1;
						Cmd_Lost(networkManager.GetComponent<SimpleMatchMaker>().isHost);
                        Invoke ("GoalOpen", 1.25f);
                    } 
					else 
					{
						onWall = true;
						if (onFloor) 
						{
							if (jumping == 0) {
								animator.Play ("idle");
								Cmd_Animate ("idle");
							}
							sliding = false;
						}
						// Turns away from the wall. Example: facing right (scale 1, direction 1)
						// with the wall to the right gives 1 × 1 × -1 = -1, so the sprite faces
						// left.
						sprite.transform.localScale = new Vector3 (sprite.transform.localScale.x * direction * (collider.gameObject.transform.position.x > gameObject.transform.position.x ? -1 : 1), sprite.transform.localScale.y, sprite.transform.localScale.z);
						Cmd_FlipScale (sprite.transform.localScale);
						// Touching a wall while standing on a triggered platform counts as floor
						// and starts that platform moving.
						foreach (GameObject platform in platforms) 
						{
							if(platform != null && platform.GetComponent<PlatformTrigger>() != null && platform.GetComponent<PlatformTrigger>().auxPlayerIsOn)
							{
								onFloor = true;
								platform.GetComponent<PlatformTrigger>().playerIsOn = true;
								platform.GetComponent<PlatformTrigger>().StartMoving();
							}
						}
					}
				}
			} 
			else if (!invincible && collider.gameObject.tag == "Enemy" && !collider.gameObject.GetComponent<Collider2D>().isTrigger)
			{
				if (powerUpsShown == 1) 
				{
					togglePowerUps();
				}
				Vector3 lastPositionAux = gameObject.transform.position;
				// With an extra life held, the death spot and facing are saved, so GameOver
				// respawns here instead of at the start.
				if (extraLife) 
				{
					PlayerPrefs.SetInt ("use_powerups", PlayerPrefs.GetInt ("use_powerups", 0) + 1);
					SafePlayerPrefs.Save ();
					extraLifePosition = gameObject.transform.position;
					extraLifeDirection = direction;
					gameObject.transform.GetChild (2).gameObject.SetActive (false);
				}
				// RedBall and RedJar enemies are destroyed; the others become triggers so they
				// cannot hit again during the death.
				foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) 
				{
					if (enemy.GetComponent<Collider2D> () != null && !enemy.name.Contains ("RedBall") && !enemy.name.Contains("RedJar")) 
					{
						enemy.GetComponent<Collider2D> ().isTrigger = true;
					}
					else if (enemy.name.Contains ("RedBall") || enemy.name.Contains("RedJar")) 
					{
						Destroy (enemy);
					}
				}
				// X is frozen so the die animation plays in place.
				gameObject.GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;

				completedTimes = 0;
			
				active = false;
				dead = true;
				ResetForces ();
				if (powerUpsShown == 1) 
				{
					togglePowerUps();
				}
				GameObject.Find ("Canvas").GetComponent<UIControls> ().showLifes ();

				animator.Play ("die");
				Cmd_Animate ("die");
				sound.loop = false;
				sound.clip = dieSound[Random.Range(0, dieSound.Length)];
				if (PlayerPrefs.GetInt ("soundOff", 0) == 0) 
				{
					sound.Play ();
				}
				sliding = false;
				onWall = false;
				gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
				
				if(collider.gameObject.GetComponent<Collider2D>() != null)
				{
					collider.gameObject.GetComponent<Collider2D> ().isTrigger = true;
				}
				// For enemies whose name contains "Enemy", the sprite on child 1 is hidden.
				if (collider.gameObject.transform.childCount > 0 && collider.gameObject.name.Contains("Enemy")) 
				{
					collider.gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().enabled = false;
				}

				foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) 
				{
					if (enemy.GetComponent<Dog>() != null) 
					{
						if (GameObject.Find ("NetworkManager") == null) 
						{
							enemy.GetComponent<Dog> ().ResetDog ();
						}
					}
					else if (enemy.GetComponent<RedJar>() != null) 
					{
						enemy.GetComponent<RedJar> ().DestroyWithFading ();
					}
					else if (enemy.GetComponent<RedBall>() != null) 
					{
						enemy.GetComponent<RedBall> ().DestroyWithFading ();
					}
				}

				if (GameObject.Find ("JarWoman") != null && GameObject.Find ("JarWoman").GetComponent<JarWoman> () != null) 
				{
					GameObject.Find ("JarWoman").GetComponent<JarWoman> ().externalCanThrow = false;
				}
				if (GameObject.Find ("JarWoman (1)") != null && GameObject.Find ("JarWoman (1)").GetComponent<JarWoman> () != null) 
				{
					GameObject.Find ("JarWoman (1)").GetComponent<JarWoman> ().externalCanThrow = false;
				}
				if (GameObject.Find ("JarWoman (2)") != null && GameObject.Find ("JarWoman (2)").GetComponent<JarWoman> () != null) 
				{
					GameObject.Find ("JarWoman (2)").GetComponent<JarWoman> ().externalCanThrow = false;
				}
				if (GameObject.Find ("JarWoman (3)") != null && GameObject.Find ("JarWoman (3)").GetComponent<JarWoman> () != null) 
				{
					GameObject.Find ("JarWoman (3)").GetComponent<JarWoman> ().externalCanThrow = false;
				}
				if (GameObject.Find ("JarWoman (4)") != null && GameObject.Find ("JarWoman (4)").GetComponent<JarWoman> () != null) 
				{
					GameObject.Find ("JarWoman (4)").GetComponent<JarWoman> ().externalCanThrow = false;
				}

				foreach (GameObject dogTrigger in GameObject.FindGameObjectsWithTag("DogTrigger")) 
				{
					if (GameObject.Find ("NetworkManager") == null && dogTrigger.GetComponent<DogTrigger>() != null) 
					{
						dogTrigger.GetComponent<DogTrigger> ().ResetDog ();
					}
				}
				// The death analytics event also carries the position where the player died.
				if (GameObject.Find ("Canvas").GetComponent<UIControls> () != null) 
				{
					string levelName = "DieLevel" + GameObject.Find ("Canvas").GetComponent<UIControls> ().level;
					Dictionary<string, object> parameters = new Dictionary<string, object> ();
					parameters ["user"] = SystemInfo.deviceUniqueIdentifier;
					parameters ["position"] = lastPositionAux;
					UnityEngine.Analytics.Analytics.CustomEvent (levelName, parameters);
				}
				// GameOver runs after 1.8 s so the die animation and sound can play.
				Invoke ("GameOver", 1.8f);
				if (tutorial) 
				{
					GameObject.Find ("Canvas").GetComponent<Tutorial> ().Reset ();
				}
			} 
			else if (collider.gameObject.tag == "Goal") 
			{	
				Time.timeScale = 1;
				animator.speed = 1f;
				invincible = false;
				ResetForces ();
				collider.gameObject.GetComponent<BoxCollider2D> ().isTrigger = true;
				active = false;
				if (powerUpsShown == 1) 
				{
					togglePowerUps();
				}
				LeanTween.value(Camera.main.gameObject, Camera.main.orthographicSize, 2, 1).setOnUpdate( (float val) => {
					Camera.main.orthographicSize = val;
				});
				LeanTween.move (Camera.main.gameObject, new Vector3(4, 22, Camera.main.transform.position.z), 1);
				animator.Play ("idle");
				Cmd_Animate ("idle");
				if (trapDoor != null) 
				{
					trapDoor.transform.GetChild (0).GetComponent<Animator>().enabled = false;
				}
				if (slowTime) 
				{
					setSlowTime ();
				}
				Invoke ("GoalOpen", 1.25f);
			} 
			// Any handled collision while active ends the jump, which allows the next touch jump.
			jumping = 0;
		}
	}

	/// <summary>
	/// The floor test here allows the floor's top to be up to 0.9 above the player's bottom, looser
	/// than in OnCollisionEnter2D, so a contact counted on entry is also counted on exit.
	/// </summary>
	public override void OnCollisionExit2D(Collision2D collider) 
	{
		if (!isLocalPlayer) 
		{
			return;
		}
		if (active) 
		{
			if (collider.gameObject.tag == "Floor") 
			{
				if (collider.gameObject.name.Contains ("ManholeCover") || collider.collider.bounds.max.y - 0.9f <= gameObject.GetComponent<Collider2D> ().bounds.min.y) 
				{
					onFloorCount--;
					// Clamped so an extra exit cannot push the count below 0.
					onFloorCount = Mathf.Max (0, onFloorCount);
					if (onFloorCount == 0) 
					{
						onFloor = false;
					}
					if (!onWall) 
					{
						wasOnFloor = true;
					}
					if (collider.gameObject.name.Contains ("ManholeCover")) 
					{
						currentPlatformType = 0;
						onPlatform = false;
						wasOnPlatform = true;
						// Only gravity of 1 or more is reset, so the 100 used on type-1 platforms
						// falls back while a 0.05 slide is kept.
						if (gameObject.GetComponent<Rigidbody2D> ().gravityScale >= 1) 
						{
							gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
						}
					}
				}
			}
			// Leaving a wall without jumping resumes running in the stored direction. Walls whose
			// x scale is exactly 0.9 are excluded from this.
			if (collider.gameObject.tag == "Wall") 
			{
				onWall = false;
				wasOnFloor = false;
				sliding = false;
				if (jumping == 0) 
				{
					if (collider.gameObject.transform.localScale.x != 0.9f) {
						ResetForces ();
						Run ();
						sprite.transform.localScale = new Vector3 (Mathf.Abs (sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
						Cmd_FlipScale (sprite.transform.localScale);
						
					}
				}
			}

			// With no floor or wall contact the player counts as airborne, which blocks touch
			// jumps until the next landing.
			if (!onFloor && !onWall) 
			{
				jumping = 1;
			}
		}
	}

	public override void OnTriggerEnter2D(Collider2D other)
	{
		if (!isLocalPlayer) 
		{
			return;
		}

		if (active) 
		{
			
			// Entering Deactivator turns off touch movement for the rest of the run.
			if (other.gameObject.name == "Deactivator") 
			{
				deactivated = true;
			} 
			else if ( other.gameObject.name == "GoalWall") 
			{
				ResetForces ();
				active = false;
				if (powerUpsShown == 1) 
				{
					togglePowerUps();
				}
				LeanTween.value(Camera.main.gameObject, Camera.main.orthographicSize, 2, 1).setOnUpdate( (float val) => {
					Camera.main.orthographicSize = val;
				});
				iTween.MoveTo(Camera.main.gameObject,  iTween.Hash("x", goalCameraPosition.x, "y", goalCameraPosition.y, "time", 1f));
				animator.Play ("idle");
				Cmd_Animate ("idle");
				if (trapDoor != null) 
				{
					trapDoor.transform.GetChild (0).GetComponent<Animator>().enabled = false;
					trapDoor.transform.GetChild (1).GetComponent<Animator>().enabled = false;
				}
				if (slowTime) 
				{
					setSlowTime ();
				}
				Invoke ("GoalOpen", 1.25f);
				jumping = 0;
			}
		}
	}

	/// <summary>
	/// Opens the goal and eases the vignette to intensity 0.275 and blur 0.43 over 0.5 s. It then
	/// starts counting taps; kickerBar and tapFinger come from SimpleMatchMaker when not assigned.
	/// </summary>
	public override void GoalOpen()
	{
		GameObject.Find ("Goal").transform.GetChild (0).GetComponent<Animator> ().Play ("goal_open");
		LeanTween.value(Camera.main.gameObject, Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity, 0.275f, 0.5f).setOnUpdate( (float val) => {
			Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity = val;
		});
		LeanTween.value(Camera.main.gameObject, Camera.main.GetComponent<VignetteAndChromaticAberration>().blur, 0.43f, 0.5f).setOnUpdate( (float val) => {
			Camera.main.GetComponent<VignetteAndChromaticAberration>().blur = val;
		});
		preparingToKick = true;
		kicks = 0;
		if (kickerBar == null) 
		{
			kickerBar = networkManager.GetComponent<SimpleMatchMaker> ().kickerBar;
		}
		if (tapFinger == null) 
		{
			tapFinger = networkManager.GetComponent<SimpleMatchMaker> ().tapFinger;
		}
		kickerBar.SetActive (true);
		LeanTween.alpha (kickerBar, 1, 0.15f);
		// The tap hint appears only after the bar finishes scaling in. playerKick runs 3.3 s
		// later, which is the whole tap window.
		LeanTween.scale (kickerBar, new Vector3(0.6f, 0.6f, 0.6f), 0.15f).setEaseOutBounce ().setOnComplete(() => {
			tapFinger.SetActive(true);
		});
		LeanTween.alpha (tapFinger, 1, 0.15f).setDelay (0.15f);
		LeanTween.scale (tapFinger, new Vector3(0.6f, 0.6f, 0.6f), 0.15f).setEaseOutBounce ().setDelay(0.15f);
		Invoke ("playerKick", 3.3f);
	}



	/// <summary>
	/// Ends tap counting, clears the camera effects and hides the UI after its fade. The kick
	/// animation then reaches frame boy_kick_10, where Update spawns the ball using the final tap
	/// count.
	/// </summary>
	public override void playerKick()
	{
		preparingToKick = false;
		LeanTween.value(Camera.main.gameObject, Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity, 0f, 0.5f).setOnUpdate( (float val) => {
			Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity = val;
		});
		LeanTween.value(Camera.main.gameObject, Camera.main.GetComponent<VignetteAndChromaticAberration>().blur, 0f, 0.5f).setOnUpdate( (float val) => {
			Camera.main.GetComponent<VignetteAndChromaticAberration>().blur = val;
		});
		LeanTween.alpha (kickerBar, 0, 0.5f).setOnComplete(() => kickerBar.SetActive(false));
		LeanTween.alpha (tapFinger, 0, 0.5f).setOnComplete(() => tapFinger.SetActive(false));
		animator.Play ("kick");
		Invoke ("playerWon", 4f);
	}

	/// <summary>
	/// Sets this scene's saved checkpoint to -1, four seconds after the kick starts.
	/// </summary>
	public override void playerWon()
	{
		PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "selectedCheckpoint", -1);
	}

	/// <summary>
	/// A single horizontal push; in slowed time it is scaled by slowTimeGravity.
	/// </summary>
	public override void Run()
	{
		animator.Play ("run");
		Cmd_Animate ("run");
		sliding = false;
		if (Time.timeScale != 1) 
		{
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (speed * direction * slowTimeGravity, 0));
		} 
		else 
		{
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (speed * direction, 0));
		}
	}

	/// <summary>
	/// Vertical and angular velocity are zeroed before the push, so the jump height does not depend
	/// on how fast the player was falling.
	/// </summary>
	public override void Jump()
	{
		animator.Play ("jump");
		Cmd_Animate ("jump");
		gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
		sound.loop = false;
		sound.clip = jumpSound[Random.Range(0, jumpSound.Length)];
		if (PlayerPrefs.GetInt ("soundOff", 0) == 0) 
		{
			sound.Play ();
		}
		gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D> ().velocity.x, 0);
		gameObject.GetComponent<Rigidbody2D> ().angularVelocity = 0;

		if (Time.timeScale != 1) 
		{
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, jumpSpeed));
		}
		else 
		{
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, jumpSpeed));
		}
		sliding = false;
	}

	/// <summary>
	/// A vertical push only, with no horizontal part and no velocity reset.
	/// </summary>
	public override void WallJump()
	{
		sound.clip = null;
		gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
		animator.Play ("walljump");
		Cmd_Animate ("walljump");
		if (Time.timeScale != 1) 
		{
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, jumpSpeed));
		}
		else 
		{
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, jumpSpeed));
		}
		sliding = false;
	}

	/// <summary>
	/// Clears velocity, then pushes diagonally. With the Awake values, facing left gives a force of
	/// (-190, 480), scaled on x by slowTimeGravity in slowed time.
	/// </summary>
	public override void RunJump()
	{
		ResetForces ();
		gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
		sound.loop = false;
		animator.Play ("jump");
		Cmd_Animate ("jump");
		sound.clip = jumpSound[Random.Range(0, jumpSound.Length)];
		if (PlayerPrefs.GetInt ("soundOff", 0) == 0) 
		{
			sound.Play ();
		}
		if (Time.timeScale != 1) 
		{
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (speed * direction * slowTimeGravity, jumpWallSpeed));
		} 
		else 
		{
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (speed * direction, jumpWallSpeed));
		}
		sliding = false;
	}

	public override void Trick()
	{
		animator.Play ("trick");
		Cmd_Animate ("trick");
		sliding = false;
	}

	/// <summary>
	/// Needs trickTimeOffset seconds since the last trick, then passes with a chance of
	/// randomTrickTreshold/1000 per call. A threshold of 5 gives 0.5% per frame while in a
	/// floor-and-wall corner.
	/// </summary>
	public override void RandomTrick()
	{
		if (lastTrickTime + trickTimeOffset < Time.time && Random.Range (0f, 1000) < randomTrickTreshold) 
		{
			Trick ();
			lastTrickTime = Time.time;
		}
	}

	/// <summary>
	/// Also clears the sound clip, and stops linear and angular motion.
	/// </summary>
	public override void ResetForces()
	{
		sound.clip = null;
		gameObject.GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
		gameObject.GetComponent<Rigidbody2D> ().angularVelocity = 0;
	}

	/// <summary>
	/// The respawn path needs both x and y different from 999. Start runs first while the spot is
	/// still stored, so it keeps the old respawn point. The player then moves to the saved spot,
	/// invincibility is turned on with 2.5 s left (replacing the 15 set by the toggle), and the
	/// extra life is used up.
	/// </summary>
	public override void GameOver()
	{
		if (extraLifePosition.x != 999 && extraLifePosition.y != 999) 
		{
			print ("HERE");
			Start ();
			if (!GameObject.Find ("Canvas").GetComponent<UIControls> ().home) 
			{
				GameObject.Find ("Canvas").GetComponent<UIControls> ().showInfo ();
			}
			if (GameObject.Find ("EditorGoal") != null) 
			{
				GameObject.Find ("EditorGoal").GetComponent<BoxCollider2D> ().isTrigger = false;
			}
			invincible = false;
			setInvicible ();
			invincibleTimeLeft = 2.5f;
			gameObject.transform.position = extraLifePosition;
			direction = extraLifeDirection;
			sprite.transform.localScale = new Vector3(Mathf.Abs(sprite.transform.localScale.x) * direction, sprite.transform.localScale.y, sprite.transform.localScale.z);
			Cmd_FlipScale (sprite.transform.localScale);
			extraLifeDirection = 0;
			extraLife = false;
			extraLifePosition = new Vector3 (999, 999, 999);
		} 
		else 
		{
			// Without an extra life, the player returns to initialPosition and tells the other
			// machine through Cmd_SetPosition before Start resets the run.
			print ("NOT HERE");
			gameObject.transform.position = initialPosition;
			Cmd_SetPosition (initialPosition.x, initialPosition.y, networkManager.GetComponent<SimpleMatchMaker>().isHost);
			print (initialPosition);
			Start ();
			if (!GameObject.Find ("Canvas").GetComponent<UIControls> ().home) 
			{
				GameObject.Find ("Canvas").GetComponent<UIControls> ().showInfo ();
			}
			if (GameObject.Find ("EditorGoal") != null) 
			{
				GameObject.Find ("EditorGoal").GetComponent<BoxCollider2D> ().isTrigger = false;
			}
		}
	}

	public override void SetInitialPosition(Vector3 newPosition)
	{
		initialPosition = newPosition;
	}

	public override Vector3 GetInitialPosition()
	{
		return initialPosition;
	}

	public override void SetLastPosition(Vector3 newPosition)
	{
		lastPosition = newPosition;
	}

	public override void getScore()
	{
	}

	public override void getBigScore()
	{
	}

	/// <summary>
	/// powerUpsShown is 0 or 1; each call sends the matching analytics event and slides the panel
	/// to x -320 (shown) or 200 (hidden) over 0.4 s.
	/// </summary>
	public override void togglePowerUps()
	{
		if (powerUpsShown == 0) 
		{
			string levelName = "ShowPowerupsLevel" + GameObject.Find ("Canvas").GetComponent<UIControls> ().level;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["user"] = SystemInfo.deviceUniqueIdentifier;
			UnityEngine.Analytics.Analytics.CustomEvent(levelName, parameters);
			LeanTween.move (powerUps.GetComponent<RectTransform>(), new Vector2(-320, 105), 0.4f).setEaseInOutBack ();
			powerUpsShown = 1;
		} 
		else if (powerUpsShown == 1) 
		{
			string levelName = "HidePowerupsLevel" + GameObject.Find ("Canvas").GetComponent<UIControls> ().level;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["user"] = SystemInfo.deviceUniqueIdentifier;
			UnityEngine.Analytics.Analytics.CustomEvent(levelName, parameters);
			LeanTween.move (powerUps.GetComponent<RectTransform>(), new Vector2(200, 105), 0.4f).setEaseInOutBack ();
			powerUpsShown = 0;
		}
	}

	public override void checkPowerUps()
	{
	}
}
