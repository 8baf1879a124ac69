// The host's part: the Level1..Level33 scenes, one small layout built with the level number: the
// camera, the Canvas with UIControls and UIPopups (HUD, power-ups, info panel, every popup of a
// level), the player, floors, a wall, a manhole platform, two checkpoints, three golden balls, one
// of each enemy, the goal. Layout is shared with the tutorials (and may be with other scenes).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds one level's scene in code and returns a Level record that the step methods fill and
    /// read in turn. Layout creates the camera, canvas, UIControls, UIPopups, music and pickups,
    /// then calls World, Hud, Popups and Player, and that order matters: Popups binds the first
    /// checkpoint's WatchVideo, which exists only after World, and Player reads the camera, the
    /// life counter from Hud and the manhole trigger from World. Private script fields are filled
    /// by name through B.Set, and several objects (the overlay, the life counter, the checkpoint
    /// bubble) are handed to more than one script.
    /// </summary>
    public static class LevelScene
    {
        // What Layout built, for the scenes that add to it.
        public sealed class Level
        {
            /// <summary>
            /// Layout fills Camera and Canvas, World fills ManholeTrigger, Hud fills LifeCounter,
            /// Info, PlayButton and NewElements, Popups fills CheckpointVideo, and Player fills
            /// Player and NewPlayer.
            /// </summary>
            public GameObject Camera, Canvas, Player, Info, PlayButton, NewElements, CheckpointVideo, LifeCounter, ManholeTrigger;
            public UIControls Controls;
            public UIPopups Popups;
            public NewPlayer NewPlayer;
            /// <summary>
            /// World fills both slots in index order, matching each component's checkpointId of 0
            /// and 1; Popups reads slot 0.
            /// </summary>
            public Checkpoints[] Checkpoints = new Checkpoints[2];
        }

        /// <summary>
        /// The Level that Layout returns is dropped here; scenes that need its parts call Layout
        /// themselves.
        /// </summary>
        public static void Build(int level)
        {
            Layout(level);
        }

        // The layout every level shares; the level number goes to UIControls (and the next stage).
        public static Level Layout(int level)
        {
            Level l = new Level();
            l.Camera = B.Camera();
            l.Canvas = B.Canvas();
            l.Controls = l.Canvas.Add<UIControls>();
            l.Popups = l.Canvas.Add<UIPopups>();
            l.Controls.level = level;
            // With Scenes.LevelCount at 33, level 5 gets "Level6", while level 33 (not below the
            // count) goes back to "Menu".
            l.Controls.nextStage = level < Scenes.LevelCount ? "Level" + (level + 1) : "Menu";
            // The level music plays from the start (as a source set to play on awake).
            B.Music("LevelMusic").GetComponent<AudioSource>().Play();

            // Pickups first: their Start keeps their place before the player's Start resets them.
            GameObject counter = B.Ui("BallCounter", l.Canvas);
            // Four hidden counter images; every golden ball below is given this same BallCounter
            // object.
            for (int i = 0; i < 4; i++)
            {
                B.Image("CounterBall" + i, counter, false);
            }
            // The balls sit at x 4, 16 and 28, each a trigger of 0.4 by 0.4 tagged GoldenBall,
            // with ballId equal to the loop index 0, 1, 2.
            float[] ballX = { 4, 16, 28 };
            for (int i = 0; i < 3; i++)
            {
                GameObject ball = B.Sprite("GoldenBall" + i, null, "golden_ball", "GoldenBall").At(ballX[i], 1.5f).Box(0.4f, 0.4f, true);
                ball.Add<GoldenBall>().Set("ballId", i).Set("ballCounter", counter);
            }
            // The vuvuzela's AudioSource is on the same object as its Vuvuzela script, at x 42.
            GameObject vuvuzela = B.Sprite("Vuvuzela", null, "vuvuzela").At(42, 0.8f).Box(0.4f, 0.4f, true);
            vuvuzela.Add<AudioSource>();
            vuvuzela.Add<Vuvuzela>().id = 0;

            // World must run before Popups (checkpoint 0's WatchVideo) and Hud before Player
            // (lifesText is Hud's LifeCounter); swapping them would bind a null checkpoint or
            // counter.
            World(l);
            Hud(l);
            Popups(l);
            Player(l);
            return l;
        }

        // Floors, walls, the platform, checkpoints, enemies and the goal. The enemies' animated
        // children are not named Sprite: slow time leaves only the runner's Sprite at full speed.
        static void World(Level l)
        {
            // A box 80 wide and 1 high centred at (25, -0.5) spans x -15 to 65 with its top at y
            // 0, the ground every other height here is measured from.
            B.Go("Floor", null, "Floor").At(25, -0.5f).Box(80, 1);
            // Four high and centred at y 2, the wall stands from y 0 to 4 at x 12.
            B.Go("Wall", null, "Wall").At(12, 2).Box(1, 4);
            // A trigger at x 8, where the player is placed when the scene is built.
            B.Go("CameraPoint").At(8, 1.5f).Box(1, 1, true).Add<CameraPoint>().Set("slowSpeed", 3f).Set("offset", new Vector3(0, 1, 0));

            // Tagged Floor like the ground, the cover at x 14 is something the player can stand
            // on; its Platform gets minYPosition 0.
            GameObject cover = B.Sprite("ManholeCover", null, "manhole_cover", "Floor").At(14, 0).Box(1, 0.2f);
            cover.Add<Platform>().minYPosition = 0;
            // The trigger sits half a unit above the cover and points to it; Player also lists
            // this trigger in NewPlayer's platforms.
            l.ManholeTrigger = B.Go("ManholeTrigger").At(14, 0.5f).Box(1, 1, true);
            l.ManholeTrigger.Add<PlatformTrigger>().platform = cover;

            // One bubble prefab is given to both checkpoints as their popupButton, with its Text
            // child passed to FloatingBubble.
            GameObject bubble = B.Prefab("CheckpointBubble", true);
            bubble.AddComponent<Image>();
            bubble.AddComponent<Button>();
            bubble.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 120);
            GameObject bubbleText = B.Text("Text", bubble);
            bubble.AddComponent<FloatingBubble>().Set("floatingBubbleText", bubbleText);
            // Checkpoints at x 6 and 30; a height of 1 centred at y 0.735 puts their bottom at
            // 0.235.
            float[] checkpointX = { 6, 30 };
            for (int i = 0; i < 2; i++)
            {
                GameObject checkpoint = B.Go("Checkpoint" + (i + 1)).At(checkpointX[i], 0.735f).Box(0.5f, 1, true);
                B.Sprite("Flag", checkpoint, "checkpoint_idle").Add<Animator>();
                l.Checkpoints[i] = checkpoint.Add<Checkpoints>().Set("checkpointId", i).Set("popupButton", bubble);
            }

            // The red ball is a prefab outside the scene, tagged Enemy with its own Rigidbody2D,
            // which the kid at x 20 receives along with a position of (19.5, 0.3) just left of it.
            GameObject redBall = B.Prefab("RedBall");
            redBall.tag = "Enemy";
            redBall.AddComponent<SpriteRenderer>().sprite = Host.MakeSprite("red_ball");
            redBall.AddComponent<Rigidbody2D>();
            redBall.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
            redBall.AddComponent<RedBall>();
            GameObject kid = B.Go("AngryKid", null, "Enemy").At(20, 0.5f).Box(0.5f, 1);
            B.Sprite("Kid", kid, "angry_kid_kick_1").Add<Animator>();
            kid.Add<AngryKid>().Set("redBall", redBall).Set("redBallPosition", new Vector3(19.5f, 0.3f, 0));

            // Built like the red ball, the jar prefab goes to the woman standing at (24, 3), above
            // the floor.
            GameObject redJar = B.Prefab("RedJar");
            redJar.tag = "Enemy";
            redJar.AddComponent<SpriteRenderer>().sprite = Host.MakeSprite("red_jar");
            redJar.AddComponent<Rigidbody2D>();
            redJar.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
            redJar.AddComponent<RedJar>();
            GameObject jarWoman = B.Go("JarWoman", null, "Enemy").At(24, 3).Box(0.6f, 1);
            B.Sprite("Woman", jarWoman, "jar_woman_1").Add<Animator>();
            // Her collider rests at x 0 and slides out to -1.1 on her frame 7, back on frame 1.
            GameObject jarCollider = B.Go("JarWomanCollider", jarWoman, "Enemy").At(0, -1).Box(0.5f, 0.5f);
            jarWoman.Add<JarWoman>().Set("redJar", redJar).Set("internalCollider", jarCollider);

            // The dog at x 34 gets a range of 32 to 38 and useInitPos; its DogTrigger stands at x
            // 31, left of that range.
            GameObject dog = B.Go("Dog", null, "Enemy").At(34, 0.3f).Box(0.8f, 0.5f);
            B.Sprite("Glow", dog, "dog_glow").Add<Animator>();
            B.Sprite("Body", dog, "dog_idle_1").Add<Animator>();
            Dog d = dog.Add<Dog>();
            d.minX = 32;
            d.maxX = 38;
            d.useInitPos = true;
            B.Go("DogTrigger", null, "DogTrigger").At(31, 0.5f).Box(0.5f, 2, true).Add<DogTrigger>().Set("dog", dog);

            // The wire's Enemy-tagged collider is a child, and the script gets its two positions,
            // (40, 2.5) and (40, 1).
            GameObject wire = B.Go("ElectricWire").At(40, 2.5f);
            B.Sprite("Wire", wire, "electric_wire_1_1").Add<Animator>();
            GameObject wireCollider = B.Go("WireCollider", wire, "Enemy").Box(0.3f, 1.5f);
            wire.Add<ElectricWire>().Set("wireCollider", wireCollider)
                .Set("initialPosition", new Vector3(40, 2.5f, 0)).Set("finalPosition", new Vector3(40, 1, 0));

            // Here the Enemy tag, collider and Drone script are on the child sprite, not on
            // DroneCenter at (44, 2).
            GameObject droneCenter = B.Go("DroneCenter").At(44, 2);
            B.Sprite("Drone", droneCenter, "drone", "Enemy").Box(0.5f, 0.3f).Add<Drone>();

            GameObject birds = B.Go("Birds", null, "Enemy").At(45, 1).Box(1, 1);
            B.Sprite("Bird", birds, "birds_idle_1").Add<Animator>();
            B.Sprite("Bird (1)", birds, "birds_idle_1").Add<Animator>();
            birds.Add<Birds>().id = 0;

            // The goal wall at x 48 stands before the goal at x 50; NewPlayer's goal camera
            // position of x 49 lies between them.
            B.Go("GoalWall", null, "Wall").At(48, 2).Box(0.5f, 4);
            GameObject goal = B.Go("Goal", null, "Goal").At(50, 1).Box(1, 2);
            B.Sprite("Net", goal, "goal_idle").Add<Animator>();
        }

        // The HUD: counters, pause, the power-up panel and its toggle, the info panel and its
        // button, the rival hood box, the new-elements panel and the new enemy's info.
        static void Hud(Level l)
        {
            GameObject c = l.Canvas;
            // This Text is kept in the Level because Player hands the same object to NewPlayer as
            // lifesText, so UIControls and NewPlayer write to one counter.
            l.LifeCounter = B.Text("LifeCounter", c);
            l.Controls.Set("lifeCounter", l.LifeCounter).Set("coinsText", B.Text("CoinsText", c)).Set("lifeCounterTime", B.Text("LifeCounterTime", c));
            l.Controls.Set("goalText", B.Text("GoalText", c, "GOAL!")).Set("nextLevels", B.Ui("NextLevels", c));
            B.Button("Pause", c, l.Popups.pause);

            // Info and PlayButton start hidden; the button calls hideInfo.
            l.Info = B.Text("Info", c, "TAP TO PLAY", false);
            l.PlayButton = B.Button("PlayButton", c, l.Controls.hideInfo, null, false);
            l.Controls.Set("info", l.Info).Set("button", l.PlayButton);

            // UIControls receives this InputField as its input, beside the button that calls
            // goToRivalHood.
            GameObject input = B.Ui("RivalHoodInput", c);
            input.Add<InputField>();
            B.Button("GoRivalHood", c, l.Controls.goToRivalHood);
            l.Controls.Set("input", input);

            l.NewElements = B.Button("NewElements", c, l.Controls.hideNewElements, null, false);
            B.Text("Text", B.Ui("Panel", l.NewElements), "New things ahead in this level!");
            // The same overlay object goes to both UIControls and UIPopups.
            GameObject overlay = B.Image("OverlayBackground", c, false);
            l.Controls.Set("newElementsUI", l.NewElements).Set("overlayBackground", overlay);
            l.Popups.Set("overlayBackground", overlay);

            GameObject newEnemy = B.Ui("NewEnemy", c);
            // The enemy panel starts hidden under NewEnemy, and its Close button calls that
            // script's Hide.
            GameObject enemyPanel = B.Image("NewEnemyPanel", newEnemy, false);
            B.Text("Text", enemyPanel, "Watch out for the angry kid's red balls!");
            NewEnemy enemy = newEnemy.Add<NewEnemy>();
            B.Button("Close", enemyPanel, enemy.Hide);
        }

        // Every popup of a level, parked off screen.
        static void Popups(Level l)
        {
            GameObject c = l.Canvas;
            UIPopups p = l.Popups;
            UIControls u = l.Controls;

            GameObject pause = B.Popup("PausePopup", c, "Text", "Text (1)");
            // An empty label still adds a child Text, which Report skips while its text stays
            // empty.
            B.Button("ToMap (1)", pause, p.goToMap, "");
            B.Button("Resume", pause, p.unpause);
            B.Button("Restart", pause, p.resetMap);

            GameObject checkpoint = B.Popup("CheckpointPopup", c, "Text (1)");
            // Only the first checkpoint's WatchVideo is bound, so this line needs World to have
            // filled Checkpoints[0].
            l.CheckpointVideo = B.Button("WatchVideo", checkpoint, l.Checkpoints[0].WatchVideo);
            B.Button("Close", checkpoint, p.CancelCheckpointPopup);

            GameObject stored = B.Popup("StoredCheckpointPopup", c, "Text", "Text (1)");
            B.Button("Ok", stored, p.CancelStoredCheckpointPopup);

            GameObject noLifes = B.Popup("NoLifesPopup", c, "Text (1)");
            B.Button("ToMap", noLifes, p.goToMap);
            // Under this name the no-lives popup's button calls showShop, while "WatchVideo (1)"
            // calls WatchVideoToGetLives.
            B.Button("WatchVideo", noLifes, u.showShop);
            B.Button("WatchVideo (1)", noLifes, p.WatchVideoToGetLives, "");

            GameObject victory = B.Popup("VictoryPopup", c, "Text (1)", "Text (2)");
            GameObject coins = B.Text("RewardedCoins", victory, "0");
            for (int i = 0; i < 3; i++)
            {
                B.Image("VictoryGoldenBall" + i, victory);
            }
            // The level is copied into a local at build time, read from UIControls where Layout
            // set it, so the share text for level 7 reads "Look at my goal in level 7!".
            int level = u.level;
            B.Button("NextStage", victory, u.goToNextStage);
            B.Button("ToMap", victory, p.goToMap);
            B.Button("StageWon", victory, p.stageWon);
            B.Button("Redo", victory, u.Redo);
            B.Button("Share", victory, () => p.ShareScreenshotWithText("Look at my goal in level " + level + "!"));
            B.Button("ShareLink", victory, p.ShareLink);

            // The popups reach UIPopups' fields by name, including the RewardedCoins text as
            // coinsText.
            p.Set("pausePopup", pause).Set("checkpointPopup", checkpoint).Set("storedCheckpointPopup", stored)
                .Set("noLifesPopup", noLifes).Set("victoryPopup", victory).Set("coinsText", coins);
        }

        // The player, its children in the order NewPlayer indexes them, the power-up buttons it
        // switches, the kick bar and the ball it kicks into the goal. The scene puts the runner
        // where the opening starts (8, 0.5); StartPlaying moves it to its first place (0, 0.5) and
        // the camera pans there. The no-lives popup hides the runner's sprite (UIPopups.player).
        static void Player(Level l)
        {
            // Tagged Player, this object's position is what Report prints when it moves.
            GameObject player = B.Go("Player", null, "Player").At(8, 0.5f).Box(0.5f, 1);
            player.Add<Rigidbody2D>();
            player.Add<AudioSource>();
            // Shadow, Sprite, ExtraLife, Invincible: reordering these children changes what
            // NewPlayer finds at each index.
            B.Sprite("Shadow", player, "boy_shadow");
            GameObject sprite = B.Sprite("Sprite", player, "boy_run_1");
            sprite.Add<Animator>();
            B.Sprite("ExtraLife", player, "extra_life", null, false);
            B.Sprite("Invincible", player, "invincible", null, false);
            l.Player = player;
            // UIPopups gets the Sprite child, not the Player root, so hiding it leaves the player
            // object active.
            l.Popups.Set("player", sprite);

            GameObject powerUps = B.Ui("PowerUps", l.Canvas);
            GameObject invincible = B.Button("InvincibleButton", powerUps, l.Popups.toggleInvincible);
            GameObject slowTime = B.Button("SlowTimeButton", powerUps, l.Popups.toggleTime);
            // NewPlayer is added before ExtraLifeButton because that button's click is bound to
            // np.toggleExtraLife.
            NewPlayer np = player.Add<NewPlayer>();
            GameObject extraLife = B.Button("ExtraLifeButton", powerUps, np.toggleExtraLife);
            B.Button("PowerUpsToggle", l.Canvas, np.togglePowerUps);
            l.NewPlayer = np;

            // Both hidden sprites are children of the camera, so they move with the view.
            GameObject kickerBar = B.Sprite("KickerBar", l.Camera, "kicker_bar_0", null, false);
            GameObject tapFinger = B.Sprite("TapFinger", l.Camera, "tap_finger", null, false);

            // Prefabs chain: two confetti go into Fireworks, Fireworks into BallGoal, and BallGoal
            // into NewPlayer below.
            GameObject fireworks = B.Prefab("Fireworks");
            fireworks.AddComponent<SpriteRenderer>().sprite = Host.MakeSprite("firework");
            GameObject[] confetti = new GameObject[2];
            for (int i = 0; i < confetti.Length; i++)
            {
                confetti[i] = B.Prefab("Confetti" + i);
                confetti[i].AddComponent<SpriteRenderer>().sprite = Host.MakeSprite("confetti_" + i);
                confetti[i].AddComponent<Confetti>();
            }
            fireworks.AddComponent<Fireworks>().Set("confetties", confetti);
            GameObject ballGoal = B.Prefab("BallGoal");
            ballGoal.AddComponent<SpriteRenderer>().sprite = Host.MakeSprite("ball");
            ballGoal.AddComponent<AudioSource>();
            ballGoal.AddComponent<Animator>();
            ballGoal.AddComponent<BallGoal>().Set("fireworks", fireworks);

            // Each sound array holds one blank clip.
            np.jumpSound = new[] { new AudioClip() };
            np.dieSound = new[] { new AudioClip() };
            np.winSound = new[] { new AudioClip() };
            np.myGradient = new Gradient();
            // Range(0, 11) yields kicker_bar_0 to kicker_bar_10, eleven sprites; the kicker bar
            // object starts on kicker_bar_0.
            np.kickerSprites = Enumerable.Range(0, 11).Select(i => Host.MakeSprite("kicker_bar_" + i)).ToList();
            // firstPosition (0, 0.5) is 8 units left of where the player was built at (8, 0.5).
            np.Set("ballGoal", ballGoal).Set("sprite", sprite)
                .Set("firstPosition", new Vector3(0, 0.5f, 0)).Set("goalCameraPosition", new Vector3(49, 1.5f, 0))
                .Set("lifesText", l.LifeCounter)
                .Set("invincibleText", B.Text("InvincibleText", invincible, "0"))
                .Set("slowTimeText", B.Text("SlowTimeText", slowTime, "0"))
                .Set("extraLifeText", B.Text("ExtraLifeText", extraLife, "0"))
                .Set("invincibleButton", invincible).Set("slowTimeButton", slowTime).Set("extraLifeButton", extraLife)
                .Set("kickerBar", kickerBar).Set("tapFinger", tapFinger).Set("powerUps", powerUps)
                .Set("platforms", new[] { l.ManholeTrigger });
        }
    }
}
