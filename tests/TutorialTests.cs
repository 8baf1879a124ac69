// The tutorials (Tutorial1..Tutorial3, from the cover's tutorial button): one test for a whole run,
// then the rules it rests on, driven by the commands a player types.
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : Play
    {
        /// <summary>
        /// The running script on the scene's Player; its active flag tells whether the runner
        /// moves.
        /// </summary>
        static NewPlayer Player => Obj("Player").GetComponent<NewPlayer>();

        /// <summary>
        /// A popup is on screen when its anchored y is exactly 0.
        /// </summary>
        static bool Shown(string popup) => Obj(popup).GetComponent<RectTransform>().anchoredPosition.y == 0;

        /// <summary>
        /// Position of the tutorial text panel: (-80, 50) by default, (-80, 600) after the wall
        /// step.
        /// </summary>
        static Vector2 Panel => Obj("Tutorial").GetComponent<RectTransform>().anchoredPosition;

        // Frozen until the first tap, the steps as the player passes them, the popup at the
        // end and on to the next tutorial.
        [Fact]
        public void TutorialFreezesUntilTheTapShowsItsStepsAndLeadsToTheNext()
        {
            Saved(("lifes", 5));
            Run("load Cover", "click Tutorial", "wait 3");
            Assert.Equal("Tutorial1", Scene());
            Assert.False(Player.active);
            Assert.Equal(Vector3.one, Obj("VignetteMask").transform.localScale);
            Assert.Equal(new Vector2(-80, 50), Panel);
            Assert.Equal("Tap the screen to start running.", TextOf("TutorialText"));
            Assert.False(Obj("PlayButton").activeSelf);

            Run("click TutorialButton");
            Assert.True(Player.active);
            Assert.False(Obj("TutorialButton").activeSelf);
            Run("wait 0.7", "trigger Player TutorialStep1", "wait 0.5");
            Assert.Equal("Tap to jump!", TextOf("TutorialText"));
            Assert.Equal(new Vector2(-80, 50), Panel);
            Run("trigger Player TutorialStep2", "wait 1.3");
            Assert.True(Shown("TutorialPopup"));

            Run("click TutorialPopup/NextTutorial");
            // The canvas hides at once, and the next scene loads after the 0.8 s wait.
            Assert.False(Obj("Canvas").activeSelf);
            Run("wait 0.8");
            Assert.Equal("Tutorial2", Scene());
            Assert.False(Player.active);
            // Moving between tutorials leaves lives untouched.
            Assert.Equal(5, PlayerPrefs.GetInt("lifes"));
        }

        [Theory]
        [InlineData(1, 1, "Tap the screen to start running.")]
        [InlineData(3, 6, "Tap the screen to start running. Mind the obstacles ahead!")]
        public void DeathSpendsNoLifeAndStartsTheTutorialAgain(int level, int step, string first)
        {
            Saved(("lifes", 5));
            // The collision with AngryKid kills the player right after the step text changes.
            Run("load Tutorial" + level, "wait 1", "click TutorialButton", "trigger Player TutorialStep" + step, "collide Player AngryKid");
            // The death replaces the opening text, so the later check shows it really was reset.
            Assert.NotEqual(first, TextOf("TutorialText"));
            Assert.False(Player.active);
            Assert.True(Obj("TutorialButton").activeSelf);
            Run("wait 3");
            // Three seconds after the death the tutorial has restarted, with lives still at 5 and
            // the runner frozen until the next tap.
            Assert.Equal(5, PlayerPrefs.GetInt("lifes"));
            Assert.Equal(first, TextOf("TutorialText"));
            Assert.Equal(new Vector2(-80, 50), Panel);
            Assert.False(Obj("PlayButton").activeSelf);
            Assert.False(Player.active);
            Run("click TutorialButton");
            Assert.True(Player.active);
        }

        [Fact]
        public void SecondTutorialTeachesTheWallOnceAndLeadsToTheThird()
        {
            Run("load Tutorial2", "wait 1", "click TutorialButton", "trigger Player TutorialStep4", "wait 0.5");
            Assert.Equal("Jump at the wall, then tap again to leap off it.", TextOf("TutorialText"));
            // Each step trigger is removed once passed, so it can fire only once.
            Assert.Null(GameObject.Find("TutorialStep4"));
            Run("trigger Player TutorialStep3", "wait 0.7");
            // The wall step moves the panel up from y 50 to y 600.
            Assert.Equal(new Vector2(-80, 600), Panel);
            Assert.Null(GameObject.Find("TutorialStep3"));
            Run("trigger Player TutorialStep2", "wait 1.3", "click TutorialPopup/NextTutorial", "wait 0.8");
            Assert.Equal("Tutorial3", Scene());
            Assert.Equal("Tap the screen to start running. Mind the obstacles ahead!", TextOf("TutorialText"));
        }

        // The checkpoint step stores the checkpoint without an ad; a death after it resumes there.
        [Fact]
        public void ThirdTutorialStoresItsCheckpointWithoutAnAd()
        {
            Saved(("lifes", 5));
            Run("load Tutorial3", "wait 1", "click TutorialButton", "trigger Player TutorialStep6", "wait 0.5");
            Assert.Equal("Save a checkpoint to start again from here if you fall.", TextOf("TutorialText"));
            Run("trigger Player Checkpoint1", "wait 0.8", "click CheckpointBubble", "wait 0.6", "click CheckpointPopup/WatchVideo", "wait 1");
            // The checkpoint is stored without any ad being shown.
            Assert.Equal(0, Advertisement.ShowCount);
            // The default of −1 separates no stored checkpoint from checkpoint index 0.
            Assert.Equal(0, PlayerPrefs.GetInt("Tutorial3selectedCheckpoint", -1));
            Assert.True(Shown("StoredCheckpointPopup"));
            // The bubble is removed once its checkpoint is stored.
            Assert.Null(Host.FindAny("CheckpointBubble"));

            Run("click StoredCheckpointPopup/Ok", "trigger Player TutorialStep7", "trigger Player TutorialStep8", "wait 0.7");
            Assert.Equal("Tap as fast as you can to kick the ball into the goal!", TextOf("TutorialText"));
            Run("move Player 20 0.5", "collide Player AngryKid", "wait 1.8");
            Assert.False(Obj("TutorialButton").activeSelf);
            // After a checkpoint, a death offers PlayButton instead of TutorialButton.
            Assert.True(Obj("PlayButton").activeSelf);
            // The player is placed back at the checkpoint, within 0.01 of (6, 0.5, 0).
            Assert.True(Vector3.Distance(new Vector3(6, 0.5f, 0), Obj("Player").transform.position) < 0.01f);
            Run("click PlayButton");
            Assert.True(Player.active);
        }
    }
}
