/*
 * A row in the invite list holding the friend's toggle; any toggle change makes the parent
 * FBInvite recompute its select-all state, and search shows or hides the row.
 */
namespace ZenvoFen
{
    using UnityEngine;
    using UnityEngine.UI;

    public class InviteItemData : UserDataItem
    {
        public Toggle tglBtn;

        void Start()
        {
            tglBtn.onValueChanged.AddListener(ToggleClicked);
        }

        public void AssignValues(string id, string playerName, string url)
        {
            fID = id;
            txtName.text = playerName;
            picURL = url;
        }

        void ToggleClicked(bool state)
        {
            // Looks up the nearest FBInvite above this row each time.
            GetComponentInParent<FBInvite>().ChangeToggleState(ToggleState.Partial);
        }

        public void SetObjectState(bool state)
        {
            this.gameObject.SetActive(state);
        }
    }
}
