// The host's part: the LevelMultiplayer<N> scenes (N = 1..3): the object NetworkManager with the
// UNET manager (its player prefab: the networked runner) and SimpleMatchMaker (match UI, names and
// pictures, kicker bar, the enemy prefabs the host spawns), the canvas with UIPopups (waiting,
// disconnect, lost, victory, pause) and UIControls (lives, coins, start info), the floor, walls,
// GoalWall, Goal, CameraPoint and the level music.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds one multiplayer level from its number; the runner, ball and enemy prefabs it makes go
    /// to the network manager and the match maker instead of being placed in the scene.
    /// </summary>
    public static class MultiplayerScene
    {
        /// <summary>
        /// The level number only chooses the start point here and is passed on to UIControls; the
        /// floor, walls, goal and popups are the same for all three levels.
        /// </summary>
        public static void Build(int level)
        {
            // Where the runner starts after the camera opening (NetworkNewPlayer forces level 3's).
            Vector3 start = level == 3 ? new Vector3(3.5f, -1.5f, -9.6f) : new Vector3(0, -1.5f, -9.6f);
            // The camera and CameraPoint both sit on the start point, with the camera at z = -10,
            // so the scene opens on the runner's spawn.
            B.Camera().At(start.x, start.y, -10);
            B.Go("CameraPoint").At(start.x, start.y).Add<CameraPoint>();
            B.Music("LevelMusic");
            B.Go("Floor", null, "Floor").At(0, -2).Box(40, 1);
            B.Go("Wall", null, "Wall").At(-6, 4).Box(1, 12);
            B.Go("GoalWall", null, "Wall").At(6, 12.5f).Box(1, 2);
            // The goal sits up at (9, 12), just right of GoalWall at x = 6; the runner's
            // goalCameraPosition of (4, 13, -10) frames this corner.
            GameObject goal = B.Go("Goal", null, "Goal").At(9, 12).Box(2, 2);
            B.Sprite("GoalNet", goal, "goal_1").Add<Animator>();

            GameObject canvas = B.Canvas();
            UIControls controls = canvas.Add<UIControls>();
            // UIControls gets the level before its fields are set.
            controls.level = level;
            GameObject lifes = B.Image("LifesCounter", canvas);
            // Info starts hidden, and the hidden StartButton's click calls controls.hideInfo.
            GameObject info = B.Text("Info", canvas, "TAP TO PLAY", false);
            GameObject coins = B.Text("CoinsText", canvas);
            controls.Set("lifeCounter", B.Text("LifeCounter", lifes))
                .Set("coinsText", coins)
                .Set("lifeCounterTime", B.Text("LifeCounterTime", canvas))
                .Set("info", info)
                .Set("button", B.Button("StartButton", canvas, controls.hideInfo, null, false));

            // The UNET manager and SimpleMatchMaker share this one object.
            GameObject netObject = B.Go("NetworkManager");
            NetworkManager manager = netObject.Add<NetworkManager>();
            SimpleMatchMaker matchMaker = netObject.Add<SimpleMatchMaker>();
            // UIPopups must be added before the Continue and Pause buttons, which bind to
            // popups.unpause and popups.pause.
            UIPopups popups = canvas.Add<UIPopups>();
            GameObject waiting = B.Popup("WaitingPopup", canvas);
            GameObject matchUI = B.Ui("MatchUI", waiting);
            GameObject users = B.Ui("UsersInfo", matchUI);
            GameObject pause = B.Popup("PausePopup", canvas, "Text", "Text (1)");
            B.Button("Continue", pause, popups.unpause, "CONTINUE");
            // Every way back to the map (pause, disconnect, lost, victory and the waiting popup's
            // Cancel) goes through matchMaker.DisconnectFromNetwork.
            B.Button("ToMap (1)", pause, matchMaker.DisconnectFromNetwork, "MAP");
            GameObject disconnect = B.Popup("DisconnectPopup", canvas, "Text");
            B.Button("DisconnectToMap", disconnect, matchMaker.DisconnectFromNetwork, "MAP");
            GameObject lost = B.Popup("LostPopup", canvas, "Text");
            B.Button("LostToMap", lost, matchMaker.DisconnectFromNetwork, "MAP");
            GameObject victory = B.Popup("VictoryPopup", canvas, "Text (1)", "Text (2)");
            B.Button("VictoryToMap", victory, matchMaker.DisconnectFromNetwork, "MAP");
            B.Button("WaitingCancel", waiting, matchMaker.DisconnectFromNetwork, "CANCEL");
            B.Button("Pause", canvas, popups.pause, "II");
            // Each Set fills the UIPopups field of that name; coinsText is the same object
            // UIControls holds.
            popups.Set("waitingPopup", waiting)
                .Set("pausePopup", pause)
                .Set("disconnectPopup", disconnect)
                .Set("lostPopup", lost)
                .Set("victoryPopup", victory)
                .Set("overlayBackground", B.Image("OverlayBackground", canvas, false))
                .Set("coinsText", coins);

            // The kicker bar sits 1.5 above the start and the tap finger 1 right and 1 above it;
            // both are built inactive and handed to the match maker.
            GameObject kickerBar = B.Sprite("KickerBar", null, "kicker_0", null, false).At(start.x, start.y + 1.5f);
            GameObject tapFinger = B.Sprite("TapFinger", null, "finger", null, false).At(start.x + 1, start.y + 1);
            // The prefab takes the same start, so its position and firstPosition match the
            // camera's opening spot.
            manager.playerPrefab = PlayerPrefab(start);
            matchMaker.kickerBar = kickerBar;
            matchMaker.tapFinger = tapFinger;
            // objectToBeSpawned gets all four enemy prefabs at once.
            matchMaker.Set("canvas", canvas)
                .Set("matchUI", matchUI)
                .Set("usersInfo", users)
                .Set("user1Text", B.Text("User1Text", users))
                .Set("user1Image", B.Image("User1Image", users))
                .Set("user2Text", B.Text("User2Text", users))
                .Set("user2Image", B.Image("User2Image", users))
                .Set("waitingText", B.Text("WaitingText", matchUI))
                .Set("objectToBeSpawned", EnemyPrefabs());
        }

        // The networked runner: child 1 is the sprite the scripts animate and read kick frames
        // from, child 2 the extra-life mark, the last child the invincible glow.
        static GameObject PlayerPrefab(Vector3 start)
        {
            GameObject player = B.Prefab("Player");
            player.tag = "Player";
            // The prefab is placed at the full start, z = -9.6 included.
            player.At(start.x, start.y, start.z).Box(0.5f, 1);
            player.Add<Rigidbody2D>();
            player.Add<AudioSource>();
            // Child order matters: Shadow is child 0, Sprite child 1, ExtraLife child 2 and
            // Invincible last; a new child before Invincible would move the indices the scripts
            // read.
            B.Sprite("Shadow", player, "shadow");
            GameObject sprite = B.Sprite("Sprite", player, "boy_idle_1");
            sprite.Add<Animator>();
            // NetworkAnimator sits beside the Animator on the sprite the scripts animate.
            sprite.Add<NetworkAnimator>();
            B.Sprite("ExtraLife", player, "extra_life", null, false);
            B.Sprite("Invincible", player, "invincible", null, false);
            NetworkNewPlayer runner = player.Add<NetworkNewPlayer>();
            // Each player prefab gets its own BallGoal prefab.
            runner.ballGoal = BallPrefab();
            // The kicker sprites are listed in frame order 0 to 2; kicker_0 is also the bar's
            // starting sprite.
            runner.kickerSprites = new List<Sprite> { Host.MakeSprite("kicker_0"), Host.MakeSprite("kicker_1"), Host.MakeSprite("kicker_2") };
            // Each sound array holds one empty clip, so none of them is empty.
            runner.jumpSound = new[] { new AudioClip() };
            runner.dieSound = new[] { new AudioClip() };
            runner.winSound = new[] { new AudioClip() };
            runner.myGradient = new Gradient();
            runner.Set("sprite", sprite)
                .Set("firstPosition", start)
                .Set("goalCameraPosition", new Vector3(4, 13, -10))
                .Set("platforms", new GameObject[0]);
            return player;
        }

        /// <summary>
        /// Builds the ball and links a Fireworks prefab to it; the final Set returns the BallGoal,
        /// which is what the method returns.
        /// </summary>
        static BallGoal BallPrefab()
        {
            GameObject ball = B.Prefab("BallGoal");
            ball.AddComponent<SpriteRenderer>().sprite = Host.MakeSprite("ball");
            ball.Add<Animator>();
            ball.Add<AudioSource>();
            GameObject fireworks = B.Prefab("Fireworks");
            // Fireworks gets an empty confetti array.
            fireworks.Add<Fireworks>().Set("confetties", new GameObject[0]);
            return ball.Add<BallGoal>().Set("fireworks", fireworks);
        }

        // Named as Cmd_CreateScene's checks expect; it picks which to spawn by the level number.
        static GameObject[] EnemyPrefabs()
        {
            GameObject kid = B.Prefab("AngryKid");
            // AngryKid, Birds and Dog are tagged Enemy; the Vuvuzela is not, and it alone passes
            // true to Box.
            kid.tag = "Enemy";
            kid.At(6.2f, 9.5f, -5.5f).Box(0.6f, 1);
            kid.AddComponent<SpriteRenderer>().sprite = Host.MakeSprite("kick_1");
            kid.Add<AngryKid>();
            GameObject vuvuzela = B.Prefab("Vuvuzela");
            vuvuzela.At(-5, 5, -5.5f).Box(0.5f, 0.5f, true);
            vuvuzela.AddComponent<SpriteRenderer>().sprite = Host.MakeSprite("vuvuzela");
            vuvuzela.Add<Vuvuzela>();
            GameObject birds = B.Prefab("Birds");
            birds.tag = "Enemy";
            birds.At(-3, 10, -5.5f).Box(1, 0.5f);
            B.Sprite("BirdsGlow", birds, "birds_glow").Add<Animator>();
            B.Sprite("BirdsSprite", birds, "birds_1").Add<Animator>();
            birds.Add<Birds>();
            GameObject dog = B.Prefab("Dog");
            dog.tag = "Enemy";
            dog.At(2, -1.5f, -5.5f).Box(1, 0.6f);
            B.Sprite("DogGlow", dog, "dog_glow").Add<Animator>();
            B.Sprite("DogSprite", dog, "dog_1").Add<Animator>();
            dog.Add<Dog>();
            // The array keeps the order kid, vuvuzela, birds, dog.
            return new[] { kid, vuvuzela, birds, dog };
        }
    }
}
