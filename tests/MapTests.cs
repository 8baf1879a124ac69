// The world map (scene Menu): one test for each thing a player does there, then the rules those rest on.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from the fresh boot and data folder that Play sets up, seeds PlayerPrefs,
    /// drives the Menu scene with text commands, then reads positions, texts and flags off the
    /// scene objects. PlayerPrefs and the host are shared statics, which is why the assembly turns
    /// off parallel test runs.
    /// </summary>
    public class MapTests : Play
    {
        // One step of the runner between neighbouring nodes: 0.35 s a unit of distance.
        const string Step = "wait 85";

        // A player who has seen the intro and today's rewards.
        static void Visited(params (string key, int value)[] values)
        {
            // DateTime.Today has a zero time part, so the stored value is today's date followed by
            // 00:00:00, and the invariant culture keeps that layout the same on any machine. It is
            // written before Saved, so it is already in PlayerPrefs when SafePlayerPrefs.Save
            // runs.
            PlayerPrefs.SetString("rewardsLatestDayShown", DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            // The intro flag is appended after the caller's pairs, and Saved writes the pairs in
            // order, so it wins over any introManagerShown a caller passes. With no arguments,
            // only the flag and the reward date are stored.
            Saved(values.Append(("introManagerShown", 1)).ToArray());
        }

        /// <summary>
        /// A popup counts as shown only when its anchored y is exactly 0, so one still sliding in
        /// or out reads as hidden; the tests wait 0.7 s or more after the trigger before asking.
        /// </summary>
        static bool OnScreen(string popup)
        {
            return Obj(popup).GetComponent<RectTransform>().anchoredPosition.y == 0;
        }

        /// <summary>
        /// World-space x of the object. Tests compare it exactly, so the runner has to stop
        /// precisely on a node's x to pass.
        /// </summary>
        static float X(string name)
        {
            return Obj(name).transform.position.x;
        }

        /// <summary>
        /// Counts the active children at indices 2, 3 and 4 of NodeN, so the result runs from 0 to
        /// 3; the children at indices 0 and 1 are never looked at.
        /// </summary>
        static int Markers(int node)
        {
            return Enumerable.Range(2, 3).Count(i => Obj("Node" + node).transform.GetChild(i).gameObject.activeSelf);
        }

        [Fact]
        public void MapOpensOnTheSavedProgress()
        {
            // currentLevel 2 puts the runner on Node2, unlockedLevel 3 is the last open node, and
            // celebrate 1 calls for the celebrate animation on arrival.
            Visited(("unlockedLevel", 3), ("currentLevel", 2), ("lifes", 7), ("coins", 12), ("celebrate", 1));
            Run("load Menu");
            // Counts are shown with two digits: 7 lives read 07, while 12 coins read 12.
            Assert.Equal("07", TextOf("LifesText"));
            Assert.Equal("12", TextOf("CoinsText"));
            Assert.Equal(X("Node2"), X("Runner"));
            Assert.Equal("celebrate", Obj("Runner").GetComponent<Animator>().CurrentState);
            // The celebrate flag is cleared to 0 once the animation has been started.
            Assert.Equal(0, PlayerPrefs.GetInt("celebrate"));
            // The bubble marks the current node, not the nodes already passed.
            Assert.True(Obj("Node2/Bubble").activeSelf);
            Assert.False(Obj("Node1/Bubble").activeSelf);
            // Node3, equal to unlockedLevel, can still be tapped; Node4, one past it, cannot, is
            // drawn at alpha 144/255 and has every label shadow turned off.
            Assert.True(Obj("Node3").GetComponent<Button>().interactable);
            Assert.False(Obj("Node4").GetComponent<Button>().interactable);
            Assert.Equal(144f / 255f, Obj("Node4").GetComponent<Image>().color.a);
            Assert.All(Obj("Node4/Label").GetComponents<Shadow>(), s => Assert.False(s.enabled));
            // A click on a non-interactable button comes back as text beginning with cannot click.
            // Run only fails on ERROR, so this output does not fail the test.
            Assert.StartsWith("cannot click", Run("click Node4"));
        }

        [Fact]
        public void MarkersCountTheCollectedBallsOfTheNodesLevel()
        {
            // Keys follow the pattern Level{n}goldenball_{i}_aux with i from 0 to 2; any non-zero
            // value counts, as Level3's value of 2 shows.
            Visited(("unlockedLevel", 35), ("englandUnlocked", 1), ("lastPopupShown", 1),
                ("Level2goldenball_1_aux", 1), ("Level3goldenball_0_aux", 1), ("Level3goldenball_2_aux", 2),
                ("Level4goldenball_0_aux", 1), ("Level4goldenball_1_aux", 1), ("Level4goldenball_2_aux", 1),
                ("Level16goldenball_2_aux", 1), ("Level31goldenball_0_aux", 1), ("Level31goldenball_1_aux", 1));
            Run("load Menu");
            // Nodes 1 to 4 show their own level's count: Level2 has one ball, Level3 two and
            // Level4 three.
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { 1, 2, 3, 4 }.Select(Markers));
            // Further on, the node numbers run ahead of the levels: Node17 shows Level16's single
            // ball and Node33 shows Level31's two, while Node16 and Node32 show none.
            Assert.Equal(new[] { 0, 1, 0, 2 }, new[] { 16, 17, 32, 33 }.Select(Markers));
        }

        [Fact]
        public void SaveEditedOutsideTheGameSendsThePlayerToCover()
        {
            Saved(("lifes", 5));
            // The prefs command changes coins after Saved has run SafePlayerPrefs.Save, so the
            // stored values no longer match the last save; loading the map then ends on Cover
            // instead of Menu.
            Run("prefs coins 999", "load Menu");
            Assert.Equal("Cover", Scene());
        }

        [Fact]
        public void RunnerWalksNodeByNodeThenOpensTheLevel()
        {
            Visited(("unlockedLevel", 3), ("currentLevel", 1), ("lifes", 5));
            // From Node1 the runner has two nodes to cover. One Step leaves it between Node2 and
            // Node3 with currentLevel already raised to 2, so progress is saved node by node.
            // InRange also needs Node2 to lie left of Node3.
            Run("load Menu", "click Node3", Step);
            Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
            Assert.InRange(X("Runner"), X("Node2"), X("Node3"));
            Run(Step);
            Assert.Equal(3, PlayerPrefs.GetInt("currentLevel"));
            // After the second Step the runner stands exactly on Node3, back in idle_map, and the
            // bubble has moved there.
            Assert.Equal(X("Node3"), X("Runner"));
            Assert.Equal("idle_map", Obj("Runner").GetComponent<Animator>().CurrentState);
            Assert.True(Obj("Node3/Bubble").activeSelf);
            // A tap on the node the runner stands on starts the level: the loading panel appears
            // first, and the Level3 scene follows after 0.6 s.
            Run("click Node3");
            Assert.True(Obj("LoadingPanel").activeSelf);
            Run("wait 0.6");
            Assert.Equal("Level3", Scene());
        }

        [Fact]
        public void WithoutLivesTheNodeShowsTheNoLivesPopup()
        {
            // Same node as before, but with 0 lives the tap opens NoLifesPopup; neither the
            // loading panel nor a scene change follows.
            Visited(("unlockedLevel", 3), ("currentLevel", 2), ("lifes", 0));
            Run("load Menu", "click Node2", "wait 0.7");
            Assert.True(OnScreen("NoLifesPopup"));
            Assert.False(Obj("LoadingPanel").activeSelf);
            Assert.Equal("Menu", Scene());
        }

        [Fact]
        public void AfterTheNoLivesVideoATapOnAnotherNodeRunsTheRunnerThere()
        {
            Visited(("unlockedLevel", 3), ("currentLevel", 2), ("lifes", 0));
            // ad finished is sent before WatchVideo is tapped, and after the one-second wait the 0
            // lives have become 3.
            Run("load Menu", "click Node2", "wait 0.7", "ad finished", "click WatchVideo", "wait 1");
            Assert.Equal(3, PlayerPrefs.GetInt("lifes"));
            // The popup left behind does not swallow the next map tap: one Step from Node2 reaches
            // the neighbouring Node3.
            Run("click Node3", Step);
            Assert.Equal(3, PlayerPrefs.GetInt("currentLevel"));
        }

        [Fact]
        public void TeleportPutsTheRunnerOnTheNodeThatOpensItsLevel()
        {
            Visited(("unlockedLevel", 34), ("currentLevel", 5), ("lifes", 5), ("japanUnlocked", 1), ("englandUnlocked", 1));
            // With currentLevel 5 the runner starts on Node5; within a second of the Brazil button
            // it stands on Node1, and a tap there opens Level1.
            Run("load Menu", "click Brazil", "wait 1");
            Assert.Equal(X("Node1"), X("Runner"));
            Run("click Node1", "wait 0.6");
            Assert.Equal("Level1", Scene());
        }

        [Fact]
        public void FirstVisitStepsThroughTheIntroThenTheTutorial()
        {
            // With nothing saved, the intro is open and the runner's sorting order is 0.
            Run("load Menu");
            Assert.True(Obj("IntroPanel").activeSelf);
            Assert.Equal(0, Obj("Runner").GetComponent<SpriteRenderer>().sortingOrder);
            // Each intro line is read after a wait; SkipIntro, and then taps on the panel itself,
            // move to the next line.
            Run("wait 1.6");
            Assert.Equal("The street football league is in town!", TextOf("IntroText"));
            Run("click SkipIntro", "wait 1");
            Assert.Equal("Run, jump and dodge your way through Brazil, Japan, London and Barcelona.", TextOf("IntroText"));
            Run("click IntroPanel", "wait 1");
            Assert.Equal("Pick up the golden balls, reach the goal and score!", TextOf("IntroText"));
            // The tap after the third line closes the intro and opens the tutorial.
            Run("click IntroPanel");
            Assert.False(Obj("IntroPanel").activeSelf);
            Assert.True(Obj("TutorialPanel").activeSelf);
            Assert.Equal("Tap a level on the map to play it.", TextOf("TutorialText"));
            Run("click TutorialPanel/Skip");
            Assert.False(Obj("TutorialPanel").activeSelf);
            // Skipping the tutorial raises the runner to sorting order 1, with Clouds1 at 2.
            Assert.Equal(1, Obj("Runner").GetComponent<SpriteRenderer>().sortingOrder);
            Assert.Equal(2, Obj("Clouds1").GetComponent<SpriteRenderer>().sortingOrder);
            // A second load skips the intro, because having finished it is remembered.
            Run("load Menu");
            Assert.False(Obj("IntroPanel").activeSelf);
        }

        [Fact]
        public void PendingAchievementsShowOneAfterAnother()
        {
            // A _show value of 1 marks an achievement as waiting; once its popup is closed the
            // value becomes 2, as the last asserts check.
            Visited(("achievement_brazil_completed_show", 1), ("achievement_3_levels_show", 1));
            Run("load Menu", "wait 0.7");
            Assert.True(OnScreen("AchievementPopup"));
            // The Brazil achievement comes first, and the 3-levels one, titled Survivor, follows
            // only after Close and a one-second wait.
            Assert.Equal("Brazil Winner", TextOf("AchievementPopup/Title"));
            Run("click AchievementPopup/Close", "wait 1");
            Assert.True(OnScreen("AchievementPopup"));
            Assert.Equal("Survivor", TextOf("AchievementPopup/Title"));
            Run("click AchievementPopup/Close", "wait 1");
            Assert.False(OnScreen("AchievementPopup"));
            Assert.Equal(2, PlayerPrefs.GetInt("achievement_brazil_completed_show"));
            Assert.Equal(2, PlayerPrefs.GetInt("achievement_3_levels_show"));
        }

        [Fact]
        public void JapanPopupThenTheRunnerCrossesToNode16()
        {
            // unlockedLevel 17 with the runner on Node15 raises the Japan popup on load.
            Visited(("unlockedLevel", 17), ("currentLevel", 15));
            Run("load Menu", "wait 0.7");
            Assert.True(OnScreen("JapanPopup"));
            // Continue closes the popup, and the runner crosses to Node16 within one Step, ending
            // in idle_map.
            Run("click JapanPopup/Continue", Step);
            Assert.False(OnScreen("JapanPopup"));
            Assert.Equal(X("Node16"), X("Runner"));
            Assert.Equal("idle_map", Obj("Runner").GetComponent<Animator>().CurrentState);
            // A second load does not raise the popup again.
            Run("load Menu", "wait 0.7");
            Assert.False(OnScreen("JapanPopup"));
        }

        [Fact]
        public void EnglandThenLastPopupEachOnceAndAchievementsWait()
        {
            // With unlockedLevel 35 and Japan already unlocked, each load shows one thing in turn:
            // the England popup, then the last popup, then the pending 5-levels achievement,
            // titled Untouchable.
            Visited(("unlockedLevel", 35), ("japanUnlocked", 1), ("achievement_5_levels_show", 1));
            Run("load Menu", "wait 0.7");
            Assert.True(OnScreen("EnglandPopup"));
            Assert.False(OnScreen("LastPopup"));
            // While the England popup is up, neither the last popup nor the waiting achievement
            // appears.
            Assert.False(OnScreen("AchievementPopup"));
            Run("load Menu", "wait 0.7");
            Assert.False(OnScreen("EnglandPopup"));
            Assert.True(OnScreen("LastPopup"));
            Run("load Menu", "wait 0.7");
            Assert.False(OnScreen("LastPopup"));
            Assert.Equal("Untouchable", TextOf("AchievementPopup/Title"));
        }

        [Fact]
        public void BackToCoverKeepsTheMusicPlaying()
        {
            // Cover's music object is still there in Menu; after Back it is the very same object
            // and the only one tagged Music.
            Run("load Cover", "click Play");
            Assert.Equal("Menu", Scene());
            GameObject music = Obj("CoverBackgroundMusic");
            Run("wait 0.1", "click Back", "wait 0.1");
            Assert.Equal("Cover", Scene());
            Assert.Same(music, GameObject.FindGameObjectsWithTag("Music").Single());
        }

        [Fact]
        public void EscapeGoesToCoverAndTrophiesLeavesTheMusic()
        {
            Visited();
            // Escape on the map acts like Back. Leaving for Trophies does not carry the map music
            // along: no MapBackgroundMusic object is left.
            Run("load Menu", "key Escape");
            Assert.Equal("Cover", Scene());
            Run("load Menu", "click Trophies", "wait 0.1");
            Assert.Equal("TrophyRoom", Scene());
            Assert.Null(GameObject.Find("MapBackgroundMusic"));
        }

        [Fact]
        public void ScrollingMovesTheBigCloudsWithinBoundsAndUpdatesTheScenery()
        {
            Visited();
            Run("load Menu");
            // The camera colour and Water's x at the start are kept, to compare against after
            // scrolling away and back.
            Color green = Camera.main.backgroundColor;
            float water = X("Water");
            // Drags add up: -5000, then -1500, then -2000 take BigClouds to 1650, 2900 and 3380.
            // The last drag is the longest but moves the clouds least (+480 against +1250), which
            // shows the bound.
            Run("drag ScrollView -5000");
            Assert.Equal(1650, Obj("BigClouds").GetComponent<RectTransform>().anchoredPosition.x);
            Assert.NotEqual(green, Camera.main.backgroundColor);
            Run("drag ScrollView -1500");
            Assert.Equal(2900, Obj("BigClouds").GetComponent<RectTransform>().anchoredPosition.x);
            Run("drag ScrollView -2000");
            Assert.Equal(3380, Obj("BigClouds").GetComponent<RectTransform>().anchoredPosition.x);
            // +8500 undoes the three drags; the colour is back, but Water has ended further right
            // than where it began.
            Run("drag ScrollView 8500");
            Assert.Equal(green, Camera.main.backgroundColor);
            Assert.True(X("Water") > water);
        }

        [Fact]
        public void DragStopsTheMapFollowingTheRunner()
        {
            Visited(("unlockedLevel", 10), ("currentLevel", 1));
            // A tap on Node9 from Node1 starts a long walk, and within a second the content has
            // scrolled past -240 to follow the runner.
            Run("load Menu", "click Node9", "wait 1");
            RectTransform content = Obj("Content").GetComponent<RectTransform>();
            Assert.True(content.anchoredPosition.x < -240);
            // After a drag the content stays where it was put, through ten seconds and another
            // Step, even though the runner keeps walking and reaches Node2.
            Run("drag ScrollView -3000");
            float dragged = content.anchoredPosition.x;
            Run("wait 10");
            Assert.Equal(dragged, content.anchoredPosition.x);
            Run(Step);
            Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
            Assert.Equal(dragged, content.anchoredPosition.x);
        }

        [Fact]
        public void LivesComeBackWhileAwayAndTheDeveloperButtonAddsTen()
        {
            // lives_time holds DateTime ticks as a decimal string in local time. Set 25 minutes in
            // the past with 3 lives, the map loads with 6 lives and a countdown of 09:59.
            Saved(("lifes", 3));
            PlayerPrefs.SetString("lives_time", DateTime.Now.AddMinutes(-25).Ticks.ToString());
            Run("load Menu", "wait 0.1");
            Assert.Equal("06", TextOf("LifesText"));
            Assert.Equal("09:59", TextOf("LifeCounterTime"));
            // AddLives adds ten on top of the refilled count and saves the result: 6 becomes 16.
            Run("click AddLives");
            Assert.Equal("16", TextOf("LifesText"));
            Assert.Equal(16, PlayerPrefs.GetInt("lifes"));
        }

        /// <summary>
        /// A lives_time in the past adds lives but never past 50: 49 stops at 50 and 50 stays at
        /// 50, both shown as MAX. A lives_time 5 minutes ahead adds none and shows 04:59.
        /// </summary>
        [Theory]
        [InlineData(49, -25, 50, "MAX.")]
        [InlineData(50, -25, 50, "MAX.")]
        [InlineData(10, 5, 10, "04:59")]
        public void LivesStopAtFiftyAndCountDownUntilDue(int lifes, int dueInMinutes, int expected, string shown)
        {
            Saved(("lifes", lifes));
            PlayerPrefs.SetString("lives_time", DateTime.Now.AddMinutes(dueInMinutes).Ticks.ToString());
            Run("load Menu", "wait 0.5");
            Assert.Equal(expected, PlayerPrefs.GetInt("lifes"));
            Assert.Equal(shown, TextOf("LifeCounterTime"));
        }

        // Full for an hour, then a life is spent: it comes back a whole period later, not at once.
        [Fact]
        public void ALifeSpentAfterTimeAtTheCapTakesAFullPeriod()
        {
            Saved(("lifes", 50));
            PlayerPrefs.SetString("lives_time", DateTime.Now.AddMinutes(-60).Ticks.ToString());
            Run("load Menu", "wait 0.5");
            // Written while the map keeps running, with no reload.
            Saved(("lifes", 49));
            Run("wait 0.5");
            Assert.Equal(49, PlayerPrefs.GetInt("lifes"));
            Assert.Equal("09:59", TextOf("LifeCounterTime"));
        }

        [Fact]
        public void OneMusicObjectPlaysAtTheSettingsVolume()
        {
            Visited();
            // The map's music plays at volume 0.03.
            Run("load Menu", "wait 0.1");
            AudioSource music = Obj("MapBackgroundMusic").GetComponent<AudioSource>();
            Assert.Equal(0.03f, music.volume);
            Assert.True(music.isPlaying);
            // musicOff is set directly; after Back, the map's music object is the one kept into
            // Cover, and its volume is now 0.
            PlayerPrefs.SetInt("musicOff", 1);
            Run("click Back", "wait 0.1");
            Assert.Equal("Cover", Scene());
            Assert.Same(music.gameObject, GameObject.FindGameObjectsWithTag("Music").Single());
            Assert.Equal(0f, music.volume);
        }

        [Theory]
        [InlineData("en-US", "coming_soon_en")]
        [InlineData("ja-JP", "coming_soon_ja")]
        public void ComingSoonImageFollowsTheLanguage(string culture, string sprite)
        {
            // Both the current UI culture and TranslationEngine's private static instance are
            // reset in finally, so no later test sees the changed language or an engine built
            // under it.
            CultureInfo was = CultureInfo.CurrentUICulture;
            FieldInfo instance = typeof(TranslationEngine).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo(culture);
                // Nulling the static instance drops any engine built under an earlier culture
                // before the map loads.
                instance.SetValue(null, null);
                Visited();
                Run("load Menu");
                Assert.Equal(sprite, Obj("ComingSoon").GetComponent<Image>().sprite.name);
            }
            finally
            {
                CultureInfo.CurrentUICulture = was;
                instance.SetValue(null, null);
            }
        }
    }
}
