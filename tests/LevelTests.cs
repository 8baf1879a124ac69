// Playing a level (Level1..Level33): one test for each thing a player does there, then the rules
// they rest on, driven by the commands a player types (and the host's contacts, sprite frames and moves).
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test seeds stored values, drives the level through Run commands (clicks, taps, waits,
    /// contacts, forced sprite frames, ad results) and then reads the outcome back from
    /// PlayerPrefs, component fields, animator states and popup positions through the helpers
    /// below.
    /// </summary>
    public class LevelTests : Play
    {
        /// <summary>
        /// Text of StoredCheckpointPopup after a checkpoint video finishes; Problems is the text
        /// that the same popup shows after a failed or skipped video, for both the checkpoint offer
        /// and the no-lives offer.
        /// </summary>
        const string Stored = "Checkpoint saved! You will start from here next time.";
        const string Problems = "Something went wrong. Check your connection and try again later.";

        /// <summary>
        /// Expression-bodied, so the lookup runs again on every access instead of keeping the first
        /// component found.
        /// </summary>
        static NewPlayer Player => Obj("Player").GetComponent<NewPlayer>();

        /// <summary>
        /// Vector2 is a struct, so each read is a snapshot taken at that moment; asserts compare
        /// exact values such as (190, 0) while running.
        /// </summary>
        static Vector2 Velocity => Obj("Player").GetComponent<Rigidbody2D>().velocity;

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a missing key, so a 0 here cannot tell "cleared" from
        /// "never written"; where that matters the tests call GetInt with a default of -1 instead.
        /// </summary>
        static int Pref(string key) => PlayerPrefs.GetInt(key);

        /// <summary>
        /// A popup counts as on screen only when its anchored y is exactly 0, so one still sliding
        /// reads as hidden; tests wait (usually 0.6 s) after the opening click before checking.
        /// </summary>
        static bool Shown(string popup) => Obj(popup).GetComponent<RectTransform>().anchoredPosition.y == 0;

        /// <summary>
        /// Returns the state name that the object's Animator reports, compared against names such
        /// as "run", "die" or "goal_open".
        /// </summary>
        static string State(string animated) => Obj(animated).GetComponent<Animator>().CurrentState;

        static Collider2D Collider(string name) => Obj(name).GetComponent<Collider2D>();

        /// <summary>
        /// Tolerance of 0.01 units of straight-line distance, used for positions reached by
        /// movement or respawn where exact equality could fail on float drift.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
        }

        // A level whose opening has ended and whose run has started (new elements already seen).
        static void Running(int level = 1, params (string, int)[] saved)
        {
            // Five lives keep one death from reaching the no-lives popup; a tutorial count of 2 is
            // the value the first test shows being written after the new-elements screens, so
            // seeding it skips them and a single PlayButton click starts the run.
            Saved(("lifes", 5), ("level1Tutorials", 2));
            // Written after the defaults, so a caller's pair replaces one: Running(1, ("lifes",
            // 1)) leaves one life, and a single death then reads back 0.
            Saved(saved);
            // 2.8 s is the opening length: the first test sees the camera still slow at 0.8 s and
            // the Info panel up after another 2 s.
            Run("load Level" + level, "wait 2.8", "click PlayButton");
            // Fails early if the seeding did not lead straight into a running player.
            Assert.True(Player.active);
        }

        // From the goal wall to the kick frame: the goal opens, the taps count, the ball flies.
        static void Kick(int taps)
        {
            // 1.25 s is the time the goal test needs before the net reads goal_open and the kicker
            // bar is active, so taps before it would not be counted.
            Run("collide Player GoalWall", "wait 1.25");
            // Each tap adds one to Player.kicks; the goal test checks 7 taps give kicks == 7.
            for (int i = 0; i < taps; i++)
            {
                Run("tap");
            }
            // 3.3 s reaches the kick animation and 1 s more lets it play; forcing frame
            // boy_kick_10 is what produces BallGoal(Clone) in the goal test, so callers that skip
            // it get no kick.
            Run("wait 3.3", "wait 1", "sprite Player/Sprite boy_kick_10");
        }

        [Fact]
        public void InfoButtonStartsTheRunAfterTheOpeningAndTheNewElements()
        {
            // Only lives are seeded, so level1Tutorials reads 0 and the new-elements screens
            // appear between Info and the run.
            Saved(("lifes", 5));
            Run("load Level1", "wait 0.8");
            // At 0.8 s the camera is still in its slow opening move and the player waits at the
            // start point (0, 0.5, 0).
            Assert.True(Obj("CameraPoint").GetComponent<CameraPoint>().slow);
            Assert.Equal(new Vector3(0, 0.5f, 0), Obj("Player").transform.position);
            Run("wait 2");
            Assert.True(Obj("Info").activeSelf);
            Assert.False(Obj("CameraPoint").GetComponent<CameraPoint>().slow);

            // With the tutorial count at 0, the first PlayButton click opens NewElements and
            // leaves the player inactive instead of starting the run.
            Run("click PlayButton", "wait 0.6");
            Assert.True(Obj("NewElements").activeSelf);
            Assert.False(Player.active);
            Run("click NewElements", "wait 0.6");
            Assert.True(Obj("NewEnemyPanel").activeSelf);
            // Seeing the screens writes 2, the same value Running seeds to skip them.
            Assert.Equal(2, Pref("level1Tutorials"));

            // Only this second PlayButton click starts the run: speed (190, 0) and the Info and
            // enemy panels closed.
            Run("click PlayButton", "wait 0.5");
            Assert.True(Player.active);
            Assert.Equal(new Vector2(190, 0), Velocity);
            Assert.False(Obj("Info").activeSelf);
            Assert.False(Obj("NewEnemyPanel").activeSelf);
        }

        [Fact]
        public void TouchesJumpLandWallJumpSlideAndRunJump()
        {
            Running();
            // The first tap leaves jumping at 0; only the second sets it to 1 with an upward speed
            // of 395 while the 190 forward speed stays.
            Run("tap");
            Assert.Equal(0, Player.jumping);
            Run("tap");
            Assert.Equal(1, Player.jumping);
            Assert.Equal(new Vector2(190, 395), Velocity);
            // Leaving the floor switches the sprite to "jump"; touching it again resets jumping to
            // 0, vertical speed to 0 and the animation to "run".
            Run("uncollide Player Floor");
            Assert.Equal("jump", State("Player/Sprite"));
            Run("collide Player Floor");
            Assert.Equal(0, Player.jumping);
            Assert.Equal(new Vector2(190, 0), Velocity);
            Assert.Equal("run", State("Player/Sprite"));

            // A tap while touching a wall gives the walljump animation with the same 395 upward
            // speed as a ground jump.
            Run("collide Player Wall", "tap");
            Assert.Equal("walljump", State("Player/Sprite"));
            Assert.Equal(395, Velocity.y);
            // Off the floor and moving while on the wall, the player slides with gravity cut to
            // 0.05.
            Run("uncollide Player Floor", "move Player 0 0.3");
            Assert.True(Player.sliding);
            Assert.Equal("sliding", State("Player/Sprite"));
            Assert.Equal(0.05f, Obj("Player").GetComponent<Rigidbody2D>().gravityScale);

            // A tap while sliding flips direction to -1 and the sprite's x scale below 0, and
            // launches at (-190, 510): the same 190 horizontal speed reversed and a higher 510
            // vertical speed.
            Run("tap");
            Assert.Equal(-1, Player.direction);
            Assert.Equal(new Vector2(-190, 510), Velocity);
            Assert.True(Obj("Player/Sprite").transform.localScale.x < 0);
        }

        [Fact]
        public void ManholeCoverLiftsTheStandingPlayerAndSinksWhenLeft()
        {
            Running();
            // The cover lifts only when the player stands on it inside its trigger; after 1.5 s it
            // is at y 2 and the player at y 2.5, the same 0.5 above it as the start point sits
            // above y 0.
            Run("uncollide Player Floor", "collide Player ManholeCover", "trigger Player ManholeTrigger", "wait 1.5");
            Assert.True(Player.onPlatform);
            Assert.Equal(2, Obj("ManholeCover").transform.position.y);
            Near(new Vector3(0, 2.5f, 0), Obj("Player").transform.position);

            // Two taps are needed here too before jumping reads 1.
            Run("tap", "tap");
            Assert.Equal(1, Player.jumping);
            // Leaving both trigger and cover clears onPlatform, and after 1.5 s the cover is back
            // at y 0.
            Run("untrigger Player ManholeTrigger", "uncollide Player ManholeCover", "wait 1.5");
            Assert.False(Player.onPlatform);
            Assert.Equal(0, Obj("ManholeCover").transform.position.y);
        }

        [Fact]
        public void EnemySpendsALifeAndTheRunRestartsAtTheStart()
        {
            // The seeded value of 2 is checked after death to show that dying resets it to 0
            // rather than lowering it by one.
            Running(1, ("achievement_3_levels_value", 2));
            // The player is moved to x 20 first so that the later respawn at (0, 0.5, 0) shows a
            // return to the start.
            Run("move Player 20 0.5", "collide Player AngryKid");
            Assert.True(Player.dead);
            Assert.Equal("die", State("Player/Sprite"));
            // Five lives become 4 at the moment of death, and the counter shows it padded to two
            // digits as "04".
            Assert.Equal(4, Pref("lifes"));
            Assert.Equal("04", TextOf("LifeCounter"));
            // While the player is dead the enemy collider is a trigger; after the respawn it is
            // solid again.
            Assert.True(Collider("AngryKid").isTrigger);
            // The lives write is expected not to set SafePlayerPrefs' edited flag.
            Assert.False(SafePlayerPrefs.HasBeenEdited());

            // 1.8 s is the death-to-respawn time used throughout: player back at the start, Info
            // up again, both death counters at 1.
            Run("wait 1.8");
            Assert.False(Player.dead);
            Assert.Equal(new Vector3(0, 0.5f, 0), Obj("Player").transform.position);
            Assert.True(Obj("Info").activeSelf);
            Assert.False(Collider("AngryKid").isTrigger);
            Assert.Equal(1, Pref("achievement_die_100_value"));
            Assert.Equal(1, Pref("achievement_die_400_value"));
            Assert.Equal(0, Pref("achievement_3_levels_value"));
        }

        [Fact]
        public void LastLifeOpensTheNoLivesPopupWithTheVideoOffer()
        {
            // Starting with one life, one death brings lives to 0 and the no-lives popup slides in
            // within 0.6 s.
            Running(1, ("lifes", 1));
            Run("collide Player Dog", "wait 0.6");
            Assert.Equal(0, Pref("lifes"));
            Assert.True(Shown("NoLifesPopup"));
            Assert.True(Obj("NoLifesPopup/WatchVideo (1)").activeSelf);
            // With the second video button shown, WatchVideo sits at x -382; the theory below
            // shows it at 0 when that button is hidden.
            Assert.Equal(-382, Obj("NoLifesPopup/WatchVideo").GetComponent<RectTransform>().anchoredPosition.x);
        }

        // The video offer comes back two hours after the last video was watched, not before.
        [Theory]
        [InlineData(-1, false, 0)]
        [InlineData(-3, true, -382)]
        public void VideoOfferReturnsTwoHoursAfterTheLastVideo(int hours, bool offered, float x)
        {
            // The last video time is stored as the Ticks of DateTime.Now shifted by the given
            // hours, written as a string before the level loads.
            PlayerPrefs.SetString("no_lives_time", DateTime.Now.AddHours(hours).Ticks.ToString());
            Running(1, ("lifes", 1));
            Run("collide Player Dog", "wait 0.6");
            Assert.Equal(offered, Obj("NoLifesPopup/WatchVideo (1)").activeSelf);
            Assert.Equal(x, Obj("NoLifesPopup/WatchVideo").GetComponent<RectTransform>().anchoredPosition.x);
        }

        [Fact]
        public void InvincibleMakesEnemiesTriggersForFifteenSeconds()
        {
            // One invincibility in stock: using it brings the stock and its label to 0 and
            // disables the button until the effect ends.
            Running(1, ("invincible", 1));
            Run("click InvincibleButton", "wait 0.1");
            Assert.True(Player.invincible);
            Assert.Equal(0, Pref("invincible"));
            Assert.Equal("0", TextOf("InvincibleText"));
            Assert.True(Obj("Player/Invincible").activeSelf);
            Assert.False(Obj("InvincibleButton").GetComponent<Button>().enabled);
            // Enemies become triggers while invincible, so touching AngryKid does not kill; the
            // music speeds up to pitch 1.25.
            Assert.True(Collider("AngryKid").isTrigger);
            Assert.Equal(1, Pref("achievement_1_powerup"));
            Assert.Equal(1.25f, Obj("LevelMusic").GetComponent<AudioSource>().pitch);
            Run("collide Player AngryKid");
            Assert.False(Player.dead);

            // After 15 s the flag, enemy colliders and music pitch return to normal, and the
            // powerup's value counter reads 1.
            Run("wait 15");
            Assert.False(Player.invincible);
            Assert.False(Collider("AngryKid").isTrigger);
            Assert.Equal(1f, Obj("LevelMusic").GetComponent<AudioSource>().pitch);
            Assert.Equal(1, Pref("achievement_1_powerup_value"));
        }

        [Fact]
        public void SlowTimeSlowsAnimatorsBodiesAndEnemiesAndTurnsTheEffectsOn()
        {
            // The five-powerups counter is seeded at 4, so this one use brings it to 5 and sets
            // achievement_5_powerups.
            Running(1, ("slowTime", 1), ("achievement_5_powerups_value", 4));
            Run("click SlowTimeButton", "wait 0.1");
            Assert.True(Player.slowTime);
            Assert.Equal(0, Pref("slowTime"));
            // Enemy animators slow to 0.15 while the player's stays at 1, and each enemy gets its
            // own factor (Dog 5, AngryKid 0.05, JarWoman 0.1), so there is no single shared
            // multiplier.
            Assert.Equal(0.15f, Obj("AngryKid/Kid").GetComponent<Animator>().speed);
            Assert.Equal(1f, Obj("Player/Sprite").GetComponent<Animator>().speed);
            Assert.Equal(5f, Obj("Dog").GetComponent<Dog>().slowMultiply);
            Assert.Equal(0.05f, Obj("AngryKid").GetComponent<AngryKid>().slowMultiply);
            Assert.Equal(0.1f, Obj("JarWoman").GetComponent<JarWoman>().slowMultiplyJar);
            // The camera's motion blur and bloom come on and the music drops to pitch 0.75.
            Assert.True(Obj("Main Camera").GetComponent<MotionBlur>().enabled);
            Assert.True(Obj("Main Camera").GetComponent<BloomAndFlares>().enabled);
            Assert.Equal(0.75f, Obj("LevelMusic").GetComponent<AudioSource>().pitch);
            Assert.Equal(1, Pref("achievement_5_powerups"));
        }

        [Fact]
        public void ExtraLifeRespawnsAtTheDeathSpotWithAShortInvincibility()
        {
            // Seeded like the slow-time test: one extra life in stock and the five-powerups
            // counter one short of 5.
            Running(1, ("extraLife", 1), ("achievement_5_powerups_value", 4));
            Run("click ExtraLifeButton");
            Assert.True(Player.extraLife);
            Assert.True(Obj("Player/ExtraLife").activeSelf);
            Assert.Equal(0, Pref("extraLife"));
            Assert.Equal(1, Pref("achievement_1_powerup"));
            Assert.Equal(1, Pref("achievement_5_powerups"));

            // Death at (20, 0.5) with an extra life costs no life and adds no death count; the
            // player comes back at the death spot instead of the start, with the extra life used
            // up and invincibility on.
            Run("move Player 20 0.5", "collide Player AngryKid", "wait 1.8");
            Assert.Equal(5, Pref("lifes"));
            Assert.Equal(0, Pref("achievement_die_100_value"));
            Assert.Equal(new Vector3(20, 0.5f, 0), Obj("Player").transform.position);
            Assert.False(Player.extraLife);
            Assert.True(Player.invincible);
            // The short invincibility ends within 2.6 s after the run is resumed.
            Run("click PlayButton", "wait 2.6");
            Assert.False(Player.invincible);
        }

        [Fact]
        public void EmptyStockPausesAndOpensTheShop()
        {
            // No slow-time stock is seeded, so the pref reads 0 and the click pauses time and
            // loads the Shop scene instead of using a powerup.
            Running();
            Run("click SlowTimeButton");
            Assert.False(Player.slowTime);
            Assert.Equal(0, Time.timeScale);
            Assert.True(SceneManager.GetSceneByName("Shop").isLoaded);
        }

        [Fact]
        public void PowerUpPanelSlidesInAndOutAndAwayOnDeath()
        {
            Running();
            RectTransform panel = Obj("PowerUps").GetComponent<RectTransform>();
            // The panel rests at x 200 and one toggle slides it to -320 within 0.4 s; a death
            // while it is open puts it back at 200.
            Assert.Equal(new Vector2(200, 105), panel.anchoredPosition);
            Run("click PowerUpsToggle", "wait 0.4");
            Assert.Equal(new Vector2(-320, 105), panel.anchoredPosition);
            Run("click PowerUpsToggle", "wait 0.4");
            Assert.Equal(new Vector2(200, 105), panel.anchoredPosition);
            Run("click PowerUpsToggle", "wait 0.4", "collide Player Birds", "wait 0.4");
            Assert.Equal(new Vector2(200, 105), panel.anchoredPosition);
        }

        [Fact]
        public void GoldenBallLightsTheNextCounterSlotAndIsMarkedForTheRun()
        {
            Running();
            // Picking GoldenBall1 lights CounterBall0, not CounterBall1: counter slots fill in
            // pick order whatever the ball's index.
            Run("trigger Player GoldenBall1");
            Assert.True(Obj("GoldenBall1").GetComponent<GoldenBall>().picked);
            Assert.True(Obj("CounterBall0").activeSelf);
            Assert.False(Obj("CounterBall1").activeSelf);
            // 1 marks a ball picked in this run only; a stored checkpoint rewrites it as 2 and a
            // win writes 2 to the _aux key once the ball is paid.
            Assert.Equal(1, Pref("Level1goldenball_1"));
            Run("trigger Player GoldenBall2");
            Assert.True(Obj("CounterBall1").activeSelf);
        }

        [Fact]
        public void DeathGivesBackTheBallsOfTheRun()
        {
            Running();
            // Dying unpicks the ball, turns its counter slot off and writes its pref back to 0.
            Run("trigger Player GoldenBall0", "collide Player AngryKid", "wait 1.8");
            Assert.False(Obj("GoldenBall0").GetComponent<GoldenBall>().picked);
            Assert.False(Obj("CounterBall0").activeSelf);
            Assert.Equal(0, Pref("Level1goldenball_0"));
        }

        [Fact]
        public void GoalKicksTheBallAndTheVictoryPopupCountsTheReward()
        {
            // The level-streak counter is seeded at 2 so this win makes 3, and a stored checkpoint
            // 0 is seeded to show the win clears it.
            Running(1, ("achievement_3_levels_value", 2), ("Level1checkpoint_0", 1));
            // Reaching the goal wall stops the player and turns the wall into a trigger.
            Run("trigger Player GoldenBall0", "collide Player GoalWall");
            Assert.False(Player.active);
            Assert.True(Collider("GoalWall").isTrigger);
            Run("wait 1.25");
            Assert.Equal("goal_open", State("Goal/Net"));
            Assert.True(Obj("KickerBar").activeSelf);
            for (int i = 0; i < 7; i++)
            {
                Run("tap");
            }
            Assert.Equal(7, Player.kicks);
            // The kicker bar's sprite name carries the tap count, here kicker_bar_7 after 7 taps.
            Assert.Equal("kicker_bar_7", Obj("KickerBar").GetComponent<SpriteRenderer>().sprite.name);
            Run("wait 3.3");
            Assert.Equal("kick", State("Player/Sprite"));
            // The forced kick frame spawns the ball and fireworks, and the goal is moved past x
            // 50.1.
            Run("wait 1", "sprite Player/Sprite boy_kick_10", "wait 0.45");
            Assert.NotNull(Host.FindAny("BallGoal(Clone)"));
            Assert.NotNull(Host.FindAny("Fireworks(Clone)"));
            Assert.True(Obj("Goal").transform.position.x > 50.1f);

            Run("wait 3");
            // Three seconds later the win is recorded: level 2 unlocked, checkpoints cleared
            // (selected -1), the picked ball paid (_aux 2), streak and completion achievements
            // set, and coins raised from 0 to 120.
            Assert.Equal(2, Pref("unlockedLevel"));
            Assert.Equal(0, Pref("Level1checkpoint_0"));
            Assert.Equal(-1, Pref("Level1selectedCheckpoint"));
            Assert.Equal(2, Pref("Level1goldenball_0_aux"));
            Assert.Equal(1, Pref("achievement_3_levels"));
            Assert.Equal(1, Pref("achievement_complete_level"));
            Assert.Equal(120, Pref("coins"));
            // After 3.2 s more the victory popup shows the same 120, with the picked ball's icon
            // fully opaque and an unpicked one below 0.4 alpha.
            Run("wait 3.2");
            Assert.True(Shown("VictoryPopup"));
            Assert.Equal("120", TextOf("RewardedCoins"));
            Assert.Equal(1f, Obj("VictoryGoldenBall0").GetComponent<Image>().color.a);
            Assert.True(Obj("VictoryGoldenBall1").GetComponent<Image>().color.a < 0.4f);
        }

        [Fact]
        public void LaterWinsPayNeitherTheLevelBonusNorBallsAlreadyPaid()
        {
            // Level1coins 1 marks the level bonus as paid and _aux 2 marks ball 0 as paid, with 7
            // coins already owned.
            Running(1, ("Level1coins", 1), ("Level1goldenball_0_aux", 2), ("coins", 7));
            // A ball already paid starts the run picked.
            Assert.True(Obj("GoldenBall0").GetComponent<GoldenBall>().picked);
            Kick(7);
            Run("wait 4");
            // Nothing new is owed, so rewardedCoins is 0 and coins stay at 7.
            Assert.Equal(0, Pref("rewardedCoins"));
            Assert.Equal(7, Pref("coins"));
        }

        [Fact]
        public void MoreThanTenKicksScoreHideTheBallAndPayTheSecondTier()
        {
            Running();
            // Twelve kicks, more than ten, make the net play goal_score and hide the ball sprite;
            // with no balls picked the win pays 35, against 120 for seven kicks and one new ball
            // in the goal test.
            Kick(12);
            Run("wait 0.2");
            Assert.Equal("goal_score", State("Goal/Net"));
            Assert.False(Obj("BallGoal(Clone)").GetComponent<SpriteRenderer>().enabled);
            Run("wait 3.5");
            Assert.Equal(35, Pref("coins"));
        }

        [Theory]
        [InlineData(1, 2, "achievement_brazil_completed", 0)]
        [InlineData(15, 17, "achievement_brazil_completed", 1)]
        [InlineData(31, 34, "achievement_japan_completed", 1)]
        public void WinUnlocksTheNextLevelsAndMarksTheRegion(int level, int unlocked, string region, int done)
        {
            // Winning level 1 unlocks 2 without the region flag; level 15 unlocks 17 and completes
            // the first region; level 31 unlocks 34 and completes the second.
            Running(level);
            Kick(1);
            Run("wait 3.2");
            Assert.Equal(unlocked, Pref("unlockedLevel"));
            Assert.Equal(done, Pref(region));
        }

        [Fact]
        public void AllBallsOfTheFirstFifteenLevelsGiveTheCollectorAchievement()
        {
            for (int level = 2; level <= 15; level++)
            {
                // All three balls of levels 2 to 15 are seeded as paid, so picking the three of
                // level 1 completes all 45 balls of the first fifteen levels.
                Saved(("Level" + level + "goldenball_0_aux", 2), ("Level" + level + "goldenball_1_aux", 2), ("Level" + level + "goldenball_2_aux", 2));
            }
            Running();
            Run("trigger Player GoldenBall0", "trigger Player GoldenBall1", "trigger Player GoldenBall2");
            Kick(1);
            Run("wait 3.2");
            // Only the collector achievement of the first region is set; the second region's reads
            // 0.
            Assert.Equal(1, Pref("achievement_brazil_coins"));
            Assert.Equal(0, Pref("achievement_japan_coins"));
        }

        [Fact]
        public void CheckpointVideoStoresTheCheckpointAndThePickupsOfTheRun()
        {
            // Each checkpoint counter is seeded one below its goal (9, 19, 59), so a single stored
            // checkpoint sets all three achievements.
            Running(1, ("achievement_10_checkpoints_value", 9), ("achievement_20_checkpoints_value", 19), ("achievement_60_checkpoints_value", 59));
            // The bubble appears after staying 0.8 s at the checkpoint; a ball and the vuvuzela
            // are picked first so the checkpoint has pickups to store.
            Run("trigger Player GoldenBall0", "trigger Player Vuvuzela", "trigger Player Checkpoint1", "wait 0.8");
            Assert.Equal("Save checkpoint", TextOf("CheckpointBubble/Text"));
            Run("click CheckpointBubble", "wait 0.6");
            Assert.True(Shown("CheckpointPopup"));
            Run("click CheckpointPopup/WatchVideo", "wait 1");
            // A finished video shows one ad and removes the bubble.
            Assert.Equal(1, Advertisement.ShowCount);
            Assert.Null(Host.FindAny("CheckpointBubble"));
            // Checkpoint1 is stored as index 0: selectedCheckpoint 0 and checkpoint_0 set to 1,
            // while pickups of the run go from 1 to 2.
            Assert.Equal(0, Pref("Level1selectedCheckpoint"));
            Assert.Equal(1, Pref("Level1checkpoint_0"));
            Assert.Equal(2, Pref("Level1goldenball_0"));
            Assert.Equal(2, Pref("Level1birds_0"));
            Assert.Equal(1, Pref("achievement_10_checkpoints"));
            Assert.Equal(1, Pref("achievement_20_checkpoints"));
            Assert.Equal(1, Pref("achievement_60_checkpoints"));
            Assert.Equal("checkpoint_activated", State("Checkpoint1/Flag"));
            Assert.True(Shown("StoredCheckpointPopup"));
            Assert.Equal(Stored, TextOf("StoredCheckpointPopup/Text"));

            // After the Ok click a death respawns at the checkpoint (6, 0.5) instead of the start,
            // the stored ball stays picked and the birds stay off.
            Run("click StoredCheckpointPopup/Ok", "move Player 20 0.5", "collide Player AngryKid", "wait 1.8");
            Near(new Vector3(6, 0.5f, 0), Obj("Player").transform.position);
            Assert.True(Obj("GoldenBall0").GetComponent<GoldenBall>().picked);
            Assert.True(Obj("CounterBall0").activeSelf);
            Assert.False(Collider("Birds").enabled);
        }

        [Fact]
        public void FailedCheckpointVideoShowsTheErrorAndStoresNothing()
        {
            Running();
            // "ad failed" sets the result of the next video before the WatchVideo click.
            Run("trigger Player Checkpoint1", "wait 0.8", "click CheckpointBubble", "ad failed", "click CheckpointPopup/WatchVideo", "wait 1");
            Assert.Null(Host.FindAny("CheckpointBubble"));
            // Read with a default of -1 so that an absent key and a stored checkpoint 0 can be
            // told apart.
            Assert.Equal(-1, PlayerPrefs.GetInt("Level1selectedCheckpoint", -1));
            Assert.Equal(0, Pref("achievement_10_checkpoints_value"));
            Assert.True(Shown("StoredCheckpointPopup"));
            Assert.Equal(Problems, TextOf("StoredCheckpointPopup/Text"));
        }

        [Fact]
        public void SkippedCheckpointVideoLeavesItsPopupUpAndAFinishedOneFromItStores()
        {
            Running();
            // A skipped video stores nothing and leaves the checkpoint popup up, so the offer can
            // be tried again.
            Run("trigger Player Checkpoint1", "wait 0.8", "click CheckpointBubble", "wait 0.6", "ad skipped", "click CheckpointPopup/WatchVideo", "wait 1");
            Assert.Equal(-1, PlayerPrefs.GetInt("Level1selectedCheckpoint", -1));
            Assert.True(Shown("CheckpointPopup"));
            Assert.False(Shown("StoredCheckpointPopup"));
            // A finished video from the same popup then stores checkpoint 0 and shows the saved
            // text.
            Run("ad finished", "click CheckpointPopup/WatchVideo", "wait 1");
            Assert.Equal(0, Pref("Level1selectedCheckpoint"));
            Assert.Equal(Stored, TextOf("StoredCheckpointPopup/Text"));
        }

        [Fact]
        public void BubbleNeedsThePlayerToStayAndGoesWhenTheCheckpointIsLeft()
        {
            Running();
            // Leaving after 0.3 s cancels the bubble even though 0.9 s pass in total: the 0.8 s
            // stay must be unbroken.
            Run("trigger Player Checkpoint1", "wait 0.3", "untrigger Player Checkpoint1", "wait 0.6");
            Assert.Null(Host.FindAny("CheckpointBubble"));
            Run("trigger Player Checkpoint2", "wait 0.8");
            Assert.NotNull(Host.FindAny("CheckpointBubble"));
            // Leaving a checkpoint with its bubble up removes the bubble at once.
            Run("untrigger Player Checkpoint2");
            Assert.Null(Host.FindAny("CheckpointBubble"));
        }

        [Fact]
        public void StoredCheckpointStartsTheLevelThereAndIsNotOfferedAgain()
        {
            // Checkpoint index 1 belongs to Checkpoint2, stored and selected, and no opening wait
            // is run.
            Saved(("lifes", 5), ("Level1selectedCheckpoint", 1), ("Level1checkpoint_1", 1));
            Run("load Level1");
            // The Info panel is up right after load, with the player placed at the stored
            // checkpoint (30, 0.5) instead of the start.
            Assert.True(Obj("Info").activeSelf);
            Near(new Vector3(30, 0.5f, 0), Obj("Player").transform.position);
            Assert.True(Obj("Checkpoint2").GetComponent<Checkpoints>().activated);
            // An already stored checkpoint offers no bubble even after the 0.8 s stay.
            Run("click PlayButton", "trigger Player Checkpoint2", "wait 0.8");
            Assert.Null(Host.FindAny("CheckpointBubble"));
        }

        [Fact]
        public void KidKicksRedBallsAndJarWomanThrowsJarsThatBreakOnWhatTheyHit()
        {
            Running();
            // Kick frames 7 and 8 together spawn exactly one RedBall, moving at (-300, 0).
            Run("sprite AngryKid/Kid angry_kid_kick_7", "sprite AngryKid/Kid angry_kid_kick_8");
            Assert.Single(Host.SceneObjects(), g => g.name == "RedBall(Clone)");
            Assert.Equal(new Vector2(-300, 0), Obj("RedBall(Clone)").GetComponent<Rigidbody2D>().velocity);
            // The ball passes through AngryKid and is destroyed only by the Wall.
            Run("collide RedBall(Clone) AngryKid");
            Assert.NotNull(Host.FindAny("RedBall(Clone)"));
            Run("collide RedBall(Clone) Wall");
            Assert.Null(Host.FindAny("RedBall(Clone)"));

            // Frame jar_woman_21 spawns a jar at (24.35, 2.3, -0.5); it ignores the woman's own
            // collider and breaks on the floor.
            Run("sprite JarWoman/Woman jar_woman_21");
            Near(new Vector3(24.35f, 2.3f, -0.5f), Obj("RedJar(Clone)").transform.position);
            Run("collide RedJar(Clone) JarWomanCollider");
            Assert.NotNull(Host.FindAny("RedJar(Clone)"));
            Run("collide RedJar(Clone) Floor");
            Assert.Null(Host.FindAny("RedJar(Clone)"));

            // The woman's collider follows her frames: frame 7 moves it to local x -1.1 and frame
            // 1 returns it to 0.
            Run("sprite JarWoman/Woman jar_woman_7", "wait 0.2");
            Assert.Equal(-1.1f, Obj("JarWomanCollider").transform.localPosition.x);
            Run("sprite JarWoman/Woman jar_woman_1", "wait 0.2");
            Assert.Equal(0, Obj("JarWomanCollider").transform.localPosition.x);
        }

        [Fact]
        public void DogRunsBetweenItsBoundsFromItsTriggerAndStopsOnTheNext()
        {
            Running();
            // The first trigger starts the run; after 3 s the dog has reached x 38.
            Run("trigger Player DogTrigger");
            Assert.Equal("dog_run", State("Dog/Body"));
            Run("wait 3");
            Assert.InRange(Obj("Dog").transform.position.x, 37.9f, 38);
            // A second trigger sends it back to x 32 within 3.2 s, idle, and it stays there.
            Run("trigger Player DogTrigger", "wait 3.2");
            Assert.Equal(32, Obj("Dog").transform.position.x);
            Assert.Equal("dog_idle", State("Dog/Body"));
            Run("wait 1");
            Assert.Equal(32, Obj("Dog").transform.position.x);
        }

        [Fact]
        public void DeathPutsARunningDogBackToWaitForItsTrigger()
        {
            Running();
            // Dying 1.5 s into the dog's run puts it at x 34, idle; the next trigger starts it
            // again towards 38.
            Run("trigger Player DogTrigger", "wait 1.5", "collide Player AngryKid", "wait 3");
            Assert.Equal(34, Obj("Dog").transform.position.x);
            Assert.Equal("dog_idle", State("Dog/Body"));
            Run("trigger Player DogTrigger", "wait 3");
            Assert.InRange(Obj("Dog").transform.position.x, 37.9f, 38);
        }

        [Fact]
        public void ElectricWireZoneFollowsItsFrames()
        {
            Running();
            // The wire collider follows the frames: on from 1_8 at y 1, off at 1_11, moved to y
            // 2.5 by 3_1, on at 3_3 and off at 3_6.
            Run("sprite ElectricWire/Wire electric_wire_1_8", "wait 0.5");
            Assert.True(Collider("WireCollider").enabled);
            Assert.Equal(new Vector3(40, 1, 0), Obj("WireCollider").transform.position);
            Run("sprite ElectricWire/Wire electric_wire_1_11");
            Assert.False(Collider("WireCollider").enabled);
            Run("sprite ElectricWire/Wire electric_wire_3_1", "wait 0.5");
            Assert.Equal(new Vector3(40, 2.5f, 0), Obj("WireCollider").transform.position);
            Run("sprite ElectricWire/Wire electric_wire_3_3");
            Assert.True(Collider("WireCollider").enabled);
            Run("sprite ElectricWire/Wire electric_wire_3_6");
            Assert.False(Collider("WireCollider").enabled);
        }

        [Fact]
        public void DroneCirclesItsCentre()
        {
            // No run is started; the drone moves from the opening, with its local x near -2 at
            // 1.375 s and near +2 after 1.375 s more, opposite sides of a circle of radius about
            // 2.
            Run("load Level1", "wait 1.375");
            Assert.InRange(Obj("Drone").transform.localPosition.x, -2, -1.9f);
            Run("wait 1.375");
            Assert.InRange(Obj("Drone").transform.localPosition.x, 1.9f, 2);
        }

        [Fact]
        public void VuvuzelaScaresTheBirdsAwayForTheRun()
        {
            Running();
            // Picking the vuvuzela writes 1, the run-only value, disables its own collider and the
            // birds', and hides the birds.
            Run("trigger Player Vuvuzela");
            Assert.Equal(1, Pref("Level1vuvuzela_0"));
            Assert.False(Collider("Vuvuzela").enabled);
            Assert.False(Collider("Birds").enabled);
            Assert.Equal("birds_hidden", State("Birds/Bird (1)"));
            // A death brings back the birds and the vuvuzela because nothing was stored; a stored
            // checkpoint keeps them off instead.
            Run("collide Player AngryKid", "wait 1.8");
            Assert.True(Collider("Birds").enabled);
            Assert.Equal("birds_idle", State("Birds/Bird (1)"));
            Assert.True(Collider("Vuvuzela").enabled);
        }

        [Fact]
        public void NoLivesVideoGivesThreeLives()
        {
            Running(1, ("lifes", 1));
            // Watching the video from the no-lives popup sets lives to 3 (counter "03") and closes
            // the popup within 0.3 s.
            Run("collide Player Dog", "wait 0.6", "click NoLifesPopup/WatchVideo (1)", "wait 0.3");
            Assert.Equal(3, Pref("lifes"));
            Assert.Equal("03", TextOf("LifeCounter"));
            Assert.False(Shown("NoLifesPopup"));
        }

        [Theory]
        [InlineData("skipped")]
        [InlineData("failed")]
        public void UnfinishedNoLivesVideoShowsTheConnectionProblem(string result)
        {
            Running(1, ("lifes", 1));
            // A skipped or failed video adds no life and shows the connection problem in the
            // stored-checkpoint popup; its Ok button then leaves for the Menu scene.
            Run("collide Player Dog", "wait 0.6", "ad " + result, "click NoLifesPopup/WatchVideo (1)", "wait 1");
            Assert.Equal(0, Pref("lifes"));
            Assert.True(Shown("StoredCheckpointPopup"));
            Assert.Equal(Problems, TextOf("StoredCheckpointPopup/Text"));
            Run("click StoredCheckpointPopup/Ok");
            Assert.Equal("Menu", Scene());
        }

        [Fact]
        public void PauseHoldsTheGameAndResumeOrEscapeLeave()
        {
            Running();
            // Pausing sets timeScale to 0 and also sets the moving platform's own pause flag;
            // Resume clears both.
            Run("click Pause", "wait 0.6");
            Assert.Equal(0, Time.timeScale);
            Assert.True(Shown("PausePopup"));
            Assert.True(Obj("ManholeCover").GetComponent<Platform>().pause);
            Run("click PausePopup/Resume", "wait 0.3");
            Assert.Equal(1, Time.timeScale);
            Assert.False(Shown("PausePopup"));
            Assert.False(Obj("ManholeCover").GetComponent<Platform>().pause);

            // The first Escape pauses; the second leaves for the Menu and puts timeScale back to
            // 1, so the menu does not open frozen.
            Run("key Escape");
            Assert.Equal(0, Time.timeScale);
            Run("key Escape");
            Assert.Equal("Menu", Scene());
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void RestartClearsTheCheckpointsAndPickupsOfTheLevel()
        {
            // Every kind of stored run state is seeded: a selected checkpoint, a checkpoint, a
            // stored ball and a stored vuvuzela.
            Running(1, ("Level1selectedCheckpoint", 0), ("Level1checkpoint_0", 1), ("Level1goldenball_1", 2), ("Level1vuvuzela_0", 2));
            // Restart puts time back to 1, writes -1 or 0 to each of these keys, and starts the
            // level again without the Info panel and with the ball unpicked.
            Run("click Pause", "click PausePopup/Restart");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(-1, Pref("Level1selectedCheckpoint"));
            Assert.Equal(0, Pref("Level1checkpoint_0"));
            Assert.Equal(0, Pref("Level1goldenball_1"));
            Assert.Equal(0, Pref("Level1vuvuzela_0"));
            Assert.False(Obj("Info").activeSelf);
            Assert.False(Obj("GoldenBall1").GetComponent<GoldenBall>().picked);
        }

        [Theory]
        [InlineData("PausePopup/ToMap (1)", "Menu", 3)]
        [InlineData("VictoryPopup/NextStage", "Level4", 4)]
        [InlineData("VictoryPopup/Redo", "Level3", 3)]
        public void LeavingTheLevelSavesTheCurrentLevel(string button, string scene, int current)
        {
            // currentLevel is seeded at 9 to show that leaving overwrites it: 3 for the map or a
            // redo, 4 for the next stage.
            Running(3, ("currentLevel", 9));
            Run("click " + button);
            Assert.Equal(scene, Scene());
            Assert.Equal(current, Pref("currentLevel"));
        }

        [Fact]
        public void StageWonGoesToTheMapWithTheCelebration()
        {
            // Winning the stage opens the Menu with the runner celebrating and afterTutorial set
            // to 1.
            Running(3, ("unlockedLevel", 4));
            Run("click VictoryPopup/StageWon");
            Assert.Equal("Menu", Scene());
            Assert.Equal("celebrate", State("Runner"));
            Assert.Equal(1, Pref("afterTutorial"));
        }

        [Fact]
        public void ScreenshotIsSharedWithItsText()
        {
            // Share works straight after load; it sends one item with the level number in its text
            // and a PNG screenshot.
            Run("load Level2", "click VictoryPopup/Share", "wait 0.1");
            NativeShare.Item shared = Assert.Single(NativeShare.Shared);
            Assert.Equal("Look at my goal in level 2!", shared.Body);
            Assert.EndsWith("screenshot.png", shared.FilePath);
            Assert.Equal("image/png", shared.MimeType);
        }

        [Fact]
        public void LevelIsSharedOnFacebookAfterALogin()
        {
            // A signed-in user is set up before the first share link click.
            FacebookGraph.User = new FacebookUser("100", "Ana Ruiz");
            Run("load Level2", "click VictoryPopup/ShareLink");
            SentRequest share = Assert.Single(FacebookGraph.Sent);
            Assert.Equal("FeedShare", share.Kind);
            Assert.EndsWith("/facebook/oSX0iFxxfp.png", share.Data);
            // The first click logs in, sends one feed share and stores the user id.
            Assert.Equal("100", PlayerPrefs.GetString("fb_id"));
            // A second click sends another share, while the profile query stays at one, so the
            // login is not repeated.
            Run("click VictoryPopup/ShareLink");
            Assert.Equal(2, FacebookGraph.Sent.Count);
            Assert.Single(FacebookGraph.Queries, q => q.Contains("me?fields"));
        }

        [Fact]
        public void RivalHoodBoxAcceptsOnlyANumber()
        {
            // Text that is not a number keeps the player in Level1 and leaves rivalHood empty;
            // "12" loads the RivalHood scene and is stored as a string.
            Run("load Level1", "type RivalHoodInput abc", "click GoRivalHood");
            Assert.Equal("Level1", Scene());
            Assert.Equal("", PlayerPrefs.GetString("rivalHood"));
            Run("type RivalHoodInput 12", "click GoRivalHood");
            Assert.Equal("RivalHood", Scene());
            Assert.Equal("12", PlayerPrefs.GetString("rivalHood"));
        }
    }
}
