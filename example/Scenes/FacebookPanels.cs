// The host's part: the map's Facebook panels, built under the Menu scene's canvas: the invite panel
// (FBInvite: invitable friends' rows, select-all, search, send, native invite), the leaderboard
// (FBLeaderboard: ranked rows, search) and the user panel (FBUserInfo: first name, picture, score),
// each hidden until its map button opens it. The scene file's search boxes call their search on a
// value change; here a search button beside each box stands for that event.
using UnityEngine;
using UnityEngine.UI;
using ZenvoFen;

namespace Example
{
    public static class FacebookPanels
    {
        // The Facebook invite, leaderboard and user panels of the map, under its canvas.
        public static void Build(GameObject canvas)
        {
            GameObject invitePanel = B.Image("FBInvitePanel", canvas, false);
            FBInvite invite = invitePanel.Add<FBInvite>();
            GameObject inviteList = B.Ui("InviteList", invitePanel);
            GameObject inviteLoading = B.Text("InviteLoading", invitePanel, "Loading...");
            GameObject selectAll = B.Button("SelectAll", invitePanel);
            GameObject inviteSearcher = B.Image("InviteSearcher", invitePanel);
            invite.inpInvSearcher = inviteSearcher.Add<InputField>();
            B.Button("InviteSearch", invitePanel, invite.OnValueChangeInvSearcher, "SEARCH");
            B.Button("SendInvites", invitePanel, invite.SendInvites, "SEND");
            B.Button("NativeInvite", invitePanel, invite.NativeInviteFriendsFB, "INVITE");
            B.Button("InviteClose", invitePanel, () => invitePanel.SetActive(false), "X");
            invite.imgSelectAll = selectAll.GetComponent<Image>();
            invite.stateSprites = new[] { Host.MakeSprite("select_none"), Host.MakeSprite("select_some"), Host.MakeSprite("select_all") };
            invite.itemInvitePref = InviteRow();
            invite.Set("inviteParent", inviteList).Set("loadingBar", inviteLoading);

            GameObject leaderPanel = B.Image("FBLeaderboardPanel", canvas, false);
            FBLeaderboard leaderboard = leaderPanel.Add<FBLeaderboard>();
            GameObject leaderList = B.Ui("LeaderList", leaderPanel);
            GameObject leaderLoading = B.Text("LeaderLoading", leaderPanel, "Loading...");
            leaderboard.inpLeadSearcher = B.Image("LeaderSearcher", leaderPanel).Add<InputField>();
            B.Button("LeaderSearch", leaderPanel, leaderboard.OnValueChangeLeaderSeacher, "SEARCH");
            B.Button("LeaderClose", leaderPanel, () => leaderPanel.SetActive(false), "X");
            leaderboard.itemLeaderPref = LeaderRow();
            leaderboard.Set("leaderParent", leaderList).Set("loadingBar", leaderLoading);

            // Opening the user panel shows the picture kept on the device, then asks Facebook for
            // the first name, the picture (kept again) and this app's score.
            GameObject userPanel = B.Image("FBUserPanel", canvas, false);
            FBUserInfo user = userPanel.Add<FBUserInfo>();
            user.playerName = B.Text("PlayerName", userPanel).GetComponent<Text>();
            user.playerScore = B.Text("PlayerScore", userPanel).GetComponent<Text>();
            user.playerDp = B.Image("PlayerPicture", userPanel).GetComponent<Image>();
            B.Button("UserClose", userPanel, () => userPanel.SetActive(false), "X");

            B.Button("FBInviteButton", canvas, () => invitePanel.SetActive(true), "INVITE FRIENDS");
            B.Button("FBLeaderboardButton", canvas, () => leaderPanel.SetActive(true), "LEADERBOARD");
            B.Button("FBUserButton", canvas, () =>
            {
                userPanel.SetActive(true);
                user.LoadDPifExists();
                user.LoadPlayerName();
                user.LoadPlayerPic(true);
                user.GetFBScore();
            }, "ME");
        }

        static InviteItemData InviteRow()
        {
            GameObject row = B.Prefab("InviteItem", true);
            InviteItemData item = row.Add<InviteItemData>();
            item.imgPic = B.Image("InvitePic", row).GetComponent<Image>();
            item.txtName = B.Text("InviteName", row).GetComponent<Text>();
            item.tglBtn = B.Image("InviteToggle", row).Add<Toggle>();
            return item;
        }

        static LeaderItemData LeaderRow()
        {
            GameObject row = B.Prefab("LeaderItem", true);
            LeaderItemData item = row.Add<LeaderItemData>();
            item.txtRank = B.Text("Rank", row).GetComponent<Text>();
            item.imgPic = B.Image("Pic", row).GetComponent<Image>();
            item.txtName = B.Text("Name", row).GetComponent<Text>();
            item.txtScore = B.Text("Score", row).GetComponent<Text>();
            return item;
        }
    }
}
