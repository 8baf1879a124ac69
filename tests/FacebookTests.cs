/*
 * Drives the Menu scene through Run commands against a scripted Facebook graph and the shared
 * score store, checking what the game saves, shows and sends. Graph fills FacebookGraph with a
 * player whose id the test picks, three friends and a chosen number of invitable friends, with
 * every id built from the player's. LoggedIn also holds a token before loading the Menu. OnScreen,
 * Rows, Picture and Bubbles then read the scene: popup positions, list rows, sprite bytes and
 * friend bubbles on map nodes. The tests cover connecting, disconnecting, inviting, the
 * leaderboard, the user panel and failed picture downloads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FacebookTests : Play
    {
        // The graph of the player who logs in (their id unique to the test: the score server keeps
        // its players across tests).
        static string Graph(string me, int invitable = 4)
        {
            // The player scores 120 and the first two friends score 300 and 80; the third friend
            // has no score.
            FacebookGraph.User = new FacebookUser(me, "Ana Ruiz", score: 120);
            FacebookGraph.Friends.Add(new FacebookUser(me + "1", "Bo Li", score: 300));
            FacebookGraph.Friends.Add(new FacebookUser(me + "2", "Cy Moss", score: 80));
            FacebookGraph.Friends.Add(new FacebookUser(me + "3", "Dee Park"));
            string[] names = { "Eva Stone", "Eli Grant", "Finn Hale", "Gus Ward" };
            // Invitable ids run me+i0, me+i1 and so on, while the names repeat every four, so with
            // 120 invitable friends the ids stay distinct though the names do not.
            for (int i = 0; i < invitable; i++)
            {
                FacebookGraph.InvitableFriends.Add(new FacebookUser(me + "i" + i, names[i % 4]));
            }
            return me;
        }

        static string LoggedIn(string me, int invitable = 4)
        {
            Graph(me, invitable);
            // TokenHeld is set before the Menu loads, so the scene starts with a session instead
            // of going through Connect.
            FacebookGraph.TokenHeld = true;
            Run("load Menu", "wait 0.1");
            return me;
        }

        static bool OnScreen(string popup)
        {
            // Only a y of exactly 0 counts as shown, so a popup still on its way fails the check.
            return Obj(popup).GetComponent<RectTransform>().anchoredPosition.y == 0;
        }

        static List<T> Rows<T>(string list) where T : Component
        {
            // Each direct child of the named object, in sibling order, is mapped to its T
            // component.
            return Obj(list).transform.Cast<Transform>().Select(t => t.GetComponent<T>()).ToList();
        }

        static byte[] Picture(Image image)
        {
            return image.sprite.texture.EncodeToJPG();
        }

        static int Bubbles(int node)
        {
            // This counts the children named FacebookGlobe(Clone), the bubbles instantiated under
            // map node Node<node>.
            return Obj("Node" + node).transform.Cast<Transform>().Count(t => t.name == "FacebookGlobe(Clone)");
        }

        [Fact]
        public void ConnectingFromTheMapLogsInSavesTheIdAndNameAndShowsFriendsOnTheirLevels()
        {
            string me = Graph("fb-connect");
            // Friends 1 and 2 stand at levels 5 and 2 and friend 3 has no level, so after
            // connecting, nodes 5, 2 and 3 hold one, one and no bubble.
            Example.Game.Scores.Set(me + "1", 5);
            Example.Game.Scores.Set(me + "2", 2);
            Saved(("unlockedLevel", 3));
            Run("load Menu", "click Facebook", "wait 0.7");
            Assert.True(OnScreen("FacebookPopup"));
            Run("click Connect", "wait 0.1");
            // Only the first name of the two-word display name is saved.
            Assert.Equal((me, "Ana"), (PlayerPrefs.GetString("fb_id"), PlayerPrefs.GetString("fb_name")));
            Assert.Equal((1, 1, 0), (Bubbles(5), Bubbles(2), Bubbles(3)));
            // Connecting also posts the unlocked level 3 as the player's own level.
            Assert.Equal(3, Example.Game.Scores.Level(me));
        }

        [Fact]
        public void EachMapVisitPostsTheLevelOfAPlayerAlreadyKnown()
        {
            // No login happens here: a saved fb_id alone is enough for the visit to post level 7.
            Saved(("unlockedLevel", 7));
            PlayerPrefs.SetString("fb_id", "fb-visit");
            Run("load Menu", "wait 0.1");
            Assert.Equal(7, Example.Game.Scores.Level("fb-visit"));
        }

        [Fact]
        public void ALoginTheServiceRefusesSavesNothing()
        {
            Graph("fb-refused");
            // The fake service refuses the login, so neither an id nor a session may remain.
            FacebookGraph.AcceptsLogin = false;
            Run("load Menu", "click Facebook", "click Connect", "wait 0.1");
            Assert.Equal(string.Empty, PlayerPrefs.GetString("fb_id", string.Empty));
            Assert.False(FB.IsLoggedIn);
        }

        [Fact]
        public void TheDisconnectPopupLogsOutAndInvitesFriends()
        {
            LoggedIn("fb-out");
            Run("click Facebook", "wait 0.7");
            Assert.True(OnScreen("FacebookDisconnectPopup"));
            Run("click Invite");
            // Single also asserts that exactly one request went out, an app invite.
            Assert.Equal("AppInvite", FacebookGraph.Sent.Single().Kind);
            Run("click Disconnect");
            Assert.False(FB.IsLoggedIn);
            Assert.Equal((string.Empty, string.Empty), (PlayerPrefs.GetString("fb_id"), PlayerPrefs.GetString("fb_name")));
        }

        [Fact]
        public void TheInvitePanelListsSelectsSearchesAndSends()
        {
            LoggedIn("fb-invite");
            Run("click FBInviteButton", "wait 0.1");
            List<ZenvoFen.InviteItemData> rows = Rows<ZenvoFen.InviteItemData>("InviteList");
            // Rows follow the graph's order and each shows the default picture's bytes; the
            // loading indicator is hidden once the list is built.
            Assert.Equal(new[] { "Eva Stone", "Eli Grant", "Finn Hale", "Gus Ward" }, rows.Select(r => r.txtName.text));
            byte[] picture = File.ReadAllBytes(new System.Uri(FacebookGraph.DefaultPicture).LocalPath);
            Assert.All(rows, r => Assert.Equal(picture, Picture(r.imgPic)));
            Assert.False(Obj("InviteLoading").activeSelf);
            Image selectAll = Obj("SelectAll").GetComponent<Image>();
            // The select-all icon goes from none to all, to some after one row is toggled off, and
            // from some back to all, then none; every click flips all the rows.
            Assert.Equal("select_none", selectAll.sprite.name);
            Run("click SelectAll");
            Assert.Equal("select_all", selectAll.sprite.name);
            Assert.All(rows, r => Assert.True(r.tglBtn.isOn));
            Run("click InviteToggle");
            Assert.Equal("select_some", selectAll.sprite.name);
            Run("click SelectAll");
            Assert.Equal("select_all", selectAll.sprite.name);
            Run("click SelectAll");
            Assert.Equal("select_none", selectAll.sprite.name);
            Assert.All(rows, r => Assert.False(r.tglBtn.isOn));
            // With one row toggled back on, searching e keeps the two names that start with E and
            // hides the third, although its surname holds an e, so matching is not a plain
            // substring test. A query longer than any name hides every row.
            Run("click InviteToggle", "type InviteSearcher e", "click InviteSearch");
            Assert.Equal(new[] { true, true, false, false }, rows.Select(r => r.gameObject.activeSelf));
            Run("type InviteSearcher finn hale and more", "click InviteSearch");
            Assert.All(rows, r => Assert.False(r.gameObject.activeSelf));
            Run("type InviteSearcher", "click InviteSearch", "click SendInvites", "click NativeInvite");
            Assert.All(rows, r => Assert.True(r.gameObject.activeSelf));
            // After an empty search shows every row again, only the toggled row was invited;
            // NativeInvite then records an AppRequest with no recipients.
            Assert.Equal(new[] { "fb-invitei0" }, FacebookGraph.Sent[0].To);
            Assert.Equal(("AppRequest", 0), (FacebookGraph.Sent[1].Kind, FacebookGraph.Sent[1].To.Count));
        }

        [Fact]
        public void InvitesGoInBatchesOfAtMostFifty()
        {
            LoggedIn("fb-batch", 120);
            Run("click FBInviteButton", "wait 0.1", "click SelectAll", "click SendInvites");
            // 120 selected ids leave in batches of 50, 50 and 20, with none lost or sent twice.
            Assert.Equal(new[] { 50, 50, 20 }, FacebookGraph.Sent.Select(s => s.To.Count));
            Assert.Equal(120, FacebookGraph.Sent.SelectMany(s => s.To).Distinct().Count());
        }

        [Fact]
        public void TheLeaderboardRanksTheScoresInTheOrderReturnedWithAvatarsAndFilters()
        {
            LoggedIn("fb-leader");
            Run("click FBLeaderboardButton", "wait 0.1");
            List<ZenvoFen.LeaderItemData> rows = Rows<ZenvoFen.LeaderItemData>("LeaderList");
            // There are three rows, the players holding a score, ranked 300, 120 and 80; the
            // friend with no score is not listed.
            Assert.Equal(new[] { "1 Bo Li 300", "2 Ana Ruiz 120", "3 Cy Moss 80" }, rows.Select(r => r.txtRank.text + " " + r.txtName.text + " " + r.txtScore.text));
            Assert.All(rows, r => Assert.NotNull(r.imgPic.sprite));
            // The uppercase query still finds the first friend, so the search ignores case.
            Run("type LeaderSearcher BO", "click LeaderSearch");
            Assert.Equal(new[] { true, false, false }, rows.Select(r => r.gameObject.activeSelf));
            Run("click LeaderClose", "click FBLeaderboardButton", "wait 0.1");
            // Reopening gives three rows, not six, so the list is rebuilt and not appended to.
            Assert.Equal(3, Rows<ZenvoFen.LeaderItemData>("LeaderList").Count);
        }

        [Fact]
        public void TheUserPanelShowsTheFirstNameThePictureKeptOnTheDeviceAndTheScore()
        {
            LoggedIn("fb-user");
            // A stale name saved after login is replaced by the first name once the panel opens.
            PlayerPrefs.SetString("fb_name", "old");
            Run("click FBUserButton", "wait 0.1");
            Assert.Equal(("Ana", "Ana"), (TextOf("PlayerName"), PlayerPrefs.GetString("fb_name")));
            Assert.Equal("Score 120", TextOf("PlayerScore"));
            byte[] picture = File.ReadAllBytes(new System.Uri(FacebookGraph.DefaultPicture).LocalPath);
            // The downloaded picture is kept on the device as userpic.jpg, byte for byte, and also
            // shown.
            Assert.Equal(picture, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "userpic.jpg")));
            Assert.Equal(picture, Picture(Obj("PlayerPicture").GetComponent<Image>()));
        }

        [Fact]
        public void BrokenPicturesAreAskedForTwiceMoreAndLeaveThePictureKeptOnTheDevice()
        {
            byte[] kept = { 1, 2, 3, 4 };
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "userpic.jpg"), kept);
            Graph("fb-broken");
            // The player's picture and the first friend's picture both point at a file that does
            // not exist.
            FacebookGraph.User.Picture = FacebookGraph.Friends[0].Picture = new System.Uri(Path.Combine(Path.GetTempPath(), "no-such-picture.png")).AbsoluteUri;
            FacebookGraph.TokenHeld = true;
            Run("load Menu", "wait 0.1", "click FBLeaderboardButton", "wait 1", "click FBUserButton", "wait 0.1");
            // The leaderboard and the user panel together log six failed downloads.
            Assert.Equal(6, Host.Log.Count(line => line.StartsWith("Picture download failed")));
            // The failures leave the kept file untouched, and that file is shown instead.
            Assert.Equal(kept, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "userpic.jpg")));
            Assert.Equal(kept, Picture(Obj("PlayerPicture").GetComponent<Image>()));
        }

        [Fact]
        public void AFailedInviteListHidesTheLoadingAndListsNoOne()
        {
            // No graph is set up and no one is logged in, so loading ends hidden and the list gets
            // no rows.
            Run("load Menu", "click FBInviteButton", "wait 0.1");
            Assert.False(Obj("InviteLoading").activeSelf);
            Assert.Empty(Rows<ZenvoFen.InviteItemData>("InviteList"));
        }

        [Fact]
        public void OfflineTheUserPanelShowsTheKeptPicture()
        {
            byte[] kept = { 1, 2, 3, 4 };
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "userpic.jpg"), kept);
            Run("load Menu", "click FBUserButton", "wait 0.1");
            // Offline, the kept file is shown and the name stays empty.
            Assert.Equal(kept, Picture(Obj("PlayerPicture").GetComponent<Image>()));
            Assert.Equal(string.Empty, TextOf("PlayerName"));
        }
    }
}
