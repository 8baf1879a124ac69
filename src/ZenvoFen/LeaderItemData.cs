namespace ZenvoFen
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LeaderItemData : UserDataItem
    {
        public Text txtRank;
        public Text txtScore;

        /// <summary>
        /// Parameters txtName and txtScore shadow the fields, so the fields are reached through
        /// this.
        /// </summary>
        public void AssignValues(string fId, string txtName, string txtScore, string rank)
        {
            fID = fId;
            this.txtName.text = txtName;
            this.txtScore.text = txtScore;
            this.txtRank.text = rank;
        }

        public void SetObjectState(bool state)
        {
            this.gameObject.SetActive(state);
        }
    }
}
