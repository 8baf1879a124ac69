/*
 * Drives the online match scenes LevelMultiplayer1 to 3 through the same text commands as the map
 * tests. Matchmaker.OpenRivalMatch lists a rival's room before the player looks for one, and the
 * rival, rival send and rival leave commands stand for the other player; with no room listed, the
 * player hosts. Level fills GameData with the room name and password before a match scene loads,
 * and Race builds on it by letting the rival in, waiting out the opening and tapping start.
 * Friends matches go through FacebookGraph, whose user and friend list are set before the map
 * opens.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Networking.Match;
using Xunit;

namespace Game.Tests
{
    public class MultiplayerTests : Play
    {
        /// <summary>
        /// The same password goes into the player's GameData and into the rivals' rooms, so a
        /// listed room accepts the join unless a test opens it with another one.
        /// </summary>
        const string Pass = "<MATCH_PASSWORD>";

        // A match scene as the map's random match leaves GameData (UIPopups.lookForMatch).
        static string Level(int n)
        {
            GameData.MultiPlayerRoom = "SLF";
            GameData.MultiPlayerPass = Pass;
            GameData.MultiPlayerName = string.Empty;
            GameData.MultiPlayerRivalName = string.Empty;
            return Run("load LevelMultiplayer" + n, "wait 0.7");
        }

        static SimpleMatchMaker MatchMaker()
        {
            // isHost and hasWon are read off this component.
            return Obj("NetworkManager").GetComponent<SimpleMatchMaker>();
        }

        static NetworkNewPlayer Runner(bool local)
        {
            // Single throws unless exactly one Player-tagged object has the requested
            // isLocalPlayer value, so this is only called once both runners exist.
            return GameObject.FindGameObjectsWithTag("Player").Select(g => g.GetComponent<NetworkNewPlayer>()).Single(p => p.isLocalPlayer == local);
        }

        static bool OnScreen(string popup)
        {
            return Obj(popup).GetComponent<RectTransform>().anchoredPosition.y == 0;
        }

        static int Named(string name)
        {
            // The match is on the exact name, so spawned copies are counted by their (Clone)
            // names.
            return Host.SceneObjects().Count(g => g.name == name);
        }

        // Both players in, the camera opening over and the start tapped: the race is on.
        static void Race(int n)
        {
            Level(n);
            // The rival joins, 0.8 s covers the camera opening, and then the start button begins
            // the race.
            Run("rival", "wait 0.8", "click StartButton");
        }

        [Fact]
        public void RandomMatchFromTheMapTakesTheListedMatchsLevel()
        {
            // The rival's listed room carries level 3. Random joins it as a client, and the room
            // then holds two players.
            Matchmaker.OpenRivalMatch("SLF", Pass, 3);
            Run("load Menu", "click Multiplayer", "wait 0.7", "click Random");
            Assert.Equal("LevelMultiplayer3", Scene());
            Assert.False(MatchMaker().isHost);
            Assert.Equal(2, Matchmaker.Matches.Single().Players);
        }

        [Fact]
        public void AListedMatchOfLevelZeroTakesTheFirstLevel()
        {
            // A listed level of 0 is read as the first level.
            Matchmaker.OpenRivalMatch("SLF", Pass, 0);
            Run("load Menu", "click Multiplayer", "wait 0.7", "click Random");
            Assert.Equal("LevelMultiplayer1", Scene());
        }

        [Fact]
        public void WithNoMatchListedARandomLevelHostsAMatchCarryingItsNumber()
        {
            Run("load Menu", "click Multiplayer", "wait 0.7", "click Random");
            // With no room listed, the player hosts a new one on a level from 1 to 3, and the
            // room's Elo field carries that level number.
            Assert.Matches("^LevelMultiplayer[123]$", Scene());
            Matchmaker.Room room = Matchmaker.Matches.Single();
            Assert.Equal(Scene(), "LevelMultiplayer" + room.Elo);
            Assert.Equal(("SLF", Pass), (room.Name, room.Password));
            Assert.True(MatchMaker().isHost);
        }

        [Fact]
        public void HostWaitsForTheRivalThenTheMatchUiGoesAndTheOpeningRuns()
        {
            Level(1);
            Assert.True(OnScreen("WaitingPopup"));
            Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
            // Once the rival joins, MatchUI and Info are hidden at first; 0.7 s later the waiting
            // popup is gone and Info is back.
            Run("rival", "wait 0.1");
            Assert.False(Obj("MatchUI").activeSelf);
            Assert.False(Obj("Info").activeSelf);
            Run("wait 0.7");
            Assert.False(OnScreen("WaitingPopup"));
            Assert.True(Obj("Info").activeSelf);
        }

        [Theory]
        [InlineData(1, 3, 1)]
        [InlineData(2, 2, 0)]
        [InlineData(3, 1, 1)]
        public void TheHostSpawnsTheLevelsEnemies(int level, int kids, int vuvuzelas)
        {
            // Per level: level 1 spawns 3 kids and one vuvuzela, level 2 spawns 2 kids and none,
            // level 3 spawns 1 kid and one. In each case the birds match the vuvuzelas in number.
            Level(level);
            Assert.Equal(kids, Named("AngryKid(Clone)"));
            Assert.Equal(vuvuzelas, Named("Vuvuzela(Clone)"));
            Assert.Equal(vuvuzelas, Named("Birds(Clone)"));
        }

        [Theory]
        [InlineData(Pass, true)]
        [InlineData("other", false)]
        public void AListedMatchIsJoinedOnlyWithTheRoomsPassword(string password, bool joined)
        {
            Matchmaker.OpenRivalMatch("SLF", password, 2);
            Level(2);
            // Either way the player is not host; a wrong password leaves no players, MatchUI still
            // up and the join error in the log.
            Run("wait 0.4");
            Assert.False(MatchMaker().isHost);
            // Joined, the match's host (the rival) comes with us and the match UI goes.
            Assert.Equal(joined ? 2 : 0, GameObject.FindGameObjectsWithTag("Player").Length);
            Assert.Equal(!joined, Obj("MatchUI").activeSelf);
            Assert.Equal(joined, !Host.Log.Contains("Error: Join match failed"));
        }

        [Fact]
        public void ReachingTheGoalWallFirstWinsAndTheVictoryGivesALifeNotCoins()
        {
            Saved(("lifes", 5), ("coins", 40));
            Race(1);
            NetworkNewPlayer me = Runner(true);
            Assert.Equal("run", me.animator.CurrentState);
            // Two taps take the runner from run into jump.
            Run("tap", "tap");
            Assert.Equal("jump", me.animator.CurrentState);
            // The goal wall sets hasWon to 1. The kick animation follows after 4.6 s, and once its
            // boy_kick_10 frame is shown, the victory popup appears 3.9 s later.
            Run("collide Player(Clone) GoalWall");
            Assert.Equal(1, MatchMaker().hasWon);
            Run("wait 4.6");
            Assert.Equal("kick", me.animator.CurrentState);
            Run("sprite Player(Clone)/Sprite boy_kick_10", "wait 3.9");
            Assert.True(OnScreen("VictoryPopup"));
            // A win adds one life (5 becomes 6) and leaves the coins at 40.
            Assert.Equal(6, PlayerPrefs.GetInt("lifes"));
            Assert.Equal(40, PlayerPrefs.GetInt("coins"));
        }

        [Fact]
        public void HittingAnEnemyKillsTheRunnerWhoRestartsFromTheStart()
        {
            Race(1);
            NetworkNewPlayer me = Runner(true);
            Vector3 start = me.initialPosition;
            // The runner is moved off the start first, so its return to initialPosition is a real
            // move; only x and y are compared.
            Run("move Player(Clone) 5 9", "collide Player(Clone) AngryKid(Clone)");
            Assert.True(me.dead);
            Assert.Equal("die", me.animator.CurrentState);
            // After 1.9 s the runner is alive again, back at the x and y of its start, with Info
            // shown.
            Run("wait 1.9");
            Assert.False(me.dead);
            Assert.Equal((start.x, start.y), (me.transform.position.x, me.transform.position.y));
            Assert.True(Obj("Info").activeSelf);
        }

        [Fact]
        public void TheRivalsCommandsMirrorOnItsRunnerAndItsGoalShowsTheLostPopup()
        {
            Race(2);
            // Commands sent by the rival play on its own runner, the one whose isLocalPlayer is
            // false.
            Run("rival send Cmd_Animate jump");
            Assert.Equal("jump", Runner(false).animator.CurrentState);
            // Cmd_Lost from the rival sets hasWon to -1 and brings up LostPopup; when the rival
            // leaves after that, no DisconnectPopup opens.
            Run("rival send Cmd_Lost false", "wait 0.7");
            Assert.True(OnScreen("LostPopup"));
            Assert.Equal(-1, MatchMaker().hasWon);
            Run("wait 2", "rival leave", "wait 1");
            Assert.False(OnScreen("DisconnectPopup"));
        }

        [Fact]
        public void EscapeInARacePausesAndASecondEscapeLeavesTheMatch()
        {
            Race(1);
            // The first Escape pauses without leaving the level; a second Escape goes to the map.
            Run("key Escape", "wait 0.7");
            Assert.True(OnScreen("PausePopup"));
            Assert.Equal("LevelMultiplayer1", Scene());
            Run("key Escape");
            Assert.Equal("Menu", Scene());
        }

        [Fact]
        public void TheRivalLeavingBeforeTheEndOpensTheDisconnectPopupAndTheMapFollows()
        {
            Race(1);
            // The rival leaving mid-race opens DisconnectPopup and leaves no room listed.
            Run("wait 2", "rival leave", "wait 0.7");
            Assert.True(OnScreen("DisconnectPopup"));
            Assert.Empty(Matchmaker.Matches);
            Run("click DisconnectToMap");
            Assert.Equal("Menu", Scene());
        }

        [Theory]
        [InlineData(true, 0)]
        [InlineData(false, 1)]
        public void LeavingEndsTheMatchForTheHostAndDropsItForAClient(bool host, int roomsLeft)
        {
            // A client needs a listed room to join, while a host gets its rival through the rival
            // command.
            if (!host)
            {
                Matchmaker.OpenRivalMatch("SLF", Pass, 1);
            }
            Level(1);
            if (host)
            {
                Run("rival");
            }
            Run("wait 0.1", "click Pause", "wait 0.7", "click ToMap (1)");
            Assert.Equal("Menu", Scene());
            // A host leaving removes its room, leaving 0; a client leaving keeps the room listed,
            // with only its host in it.
            Assert.Equal(roomsLeft, Matchmaker.Matches.Count);
            if (!host)
            {
                Assert.Equal(1, Matchmaker.Matches.Single().Players);
            }
        }

        static void Friends()
        {
            // The user's id is 100 and the two friends' ids are 101 and 102; the map then opens
            // the friends popup.
            FacebookGraph.User = new FacebookUser("100", "Ana Ruiz");
            FacebookGraph.Friends.Add(new FacebookUser("101", "Bo Li"));
            FacebookGraph.Friends.Add(new FacebookUser("102", "Cy Moss"));
            Run("load Menu", "click Multiplayer", "wait 0.7", "click Friends", "wait 0.7");
        }

        [Fact]
        public void AFriendsMatchWithNoOneWaitingChallengesTheFriendAndHostsTheirRoom()
        {
            Friends();
            // The signed-in user's id is stored as fb_id.
            Assert.Equal("100", PlayerPrefs.GetString("fb_id"));
            Assert.True(OnScreen("FriendsPopup"));
            Assert.Equal("Bo Li", TextOf("FriendsCell(Clone)/FCName"));
            // With nothing waiting, play sends an AppRequest to the friend and hosts a room named
            // by the player's id, with the friend's id as its password.
            Run("click FCPlayButton", "wait 0.1");
            SentRequest challenge = FacebookGraph.Sent.Single();
            Assert.Equal(("AppRequest", "101"), (challenge.Kind, challenge.To.Single()));
            Assert.StartsWith("LevelMultiplayer", Scene());
            Matchmaker.Room room = Matchmaker.Matches.Single();
            Assert.Equal(("100", "101"), (room.Name, room.Password));
            // Each name label shows only the first word of the full name, and the rival's picture
            // is set.
            Assert.Equal(("Ana", "Bo"), (TextOf("User1Text"), TextOf("User2Text")));
            Assert.Equal("Waiting for Bo", TextOf("WaitingText"));
            Assert.NotNull(Obj("User2Image").GetComponent<UnityEngine.UI.Image>().sprite);
        }

        [Fact]
        public void AFriendWhoChallengedIsJoinedInTheirRoomWithoutAChallenge()
        {
            // A room named by the friend's id, with the player's id as its password, counts as the
            // friend's challenge: play joins it on level 2, sends no request, and the room then
            // holds two players.
            Matchmaker.OpenRivalMatch("101", "100", 2);
            Friends();
            Run("click FCPlayButton", "wait 0.1");
            Assert.Equal("LevelMultiplayer2", Scene());
            Assert.Empty(FacebookGraph.Sent);
            Assert.False(MatchMaker().isHost);
            Assert.Equal(2, Matchmaker.Matches.Single().Players);
        }
    }
}
