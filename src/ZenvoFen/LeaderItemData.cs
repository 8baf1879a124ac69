/*
 * A leaderboard row that shows a player's name, score and rank; search activates or deactivates
 * the whole row object.
 */
namespace ZenvoFen
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LeaderItemData : UserDataItem
    {
        public Text txtRank;
        public Text txtScore;

        public void AssignValues(string fId, string playerName, string score, string rank)
        {
            // picURL is not set here; FBLeaderboard fills it in once the picture URL arrives.
            fID = fId;
            this.txtName.text = playerName;
            this.txtScore.text = score;
            this.txtRank.text = rank;
        }

        public void SetObjectState(bool state)
        {
            this.gameObject.SetActive(state);
        }
    }
}
