/*
 * Lists the Facebook friends who can be invited, each as a row with a toggle, name and picture,
 * and sends app requests to the ticked ones. Enabling the panel clears the rows and requests the
 * list again; the callback builds one row per friend and loads its picture by row index. A
 * select-all control shows the rows as unchecked, partial or checked, and each row toggle reports
 * back through ChangeToggleState. The search field hides rows whose names don't start with the
 * typed text.
 */
namespace ZenvoFen
{
    using UnityEngine;
    using UnityEngine.UI;
    using Facebook.Unity;
    using System;
    using System.Collections.Generic;


    public class FBInvite : MonoBehaviour
    {

        /// <summary>
        /// Select-all images by state: index 0 is unchecked, 1 is partial and 2 is checked.
        /// </summary>
        public Sprite[] stateSprites;
        public InviteItemData itemInvitePref;
        public InputField inpInvSearcher;
        public Image imgSelectAll;
        [HideInInspector]
        public ToggleState tglStateSlctAll;

        /// <summary>
        /// Rows in the order they were created; picture callbacks and select-all walk this list by
        /// index.
        /// </summary>
        List<InviteItemData> listInvites = new List<InviteItemData>();

        GameObject inviteParent;
        GameObject loadingBar;

        /// <summary>
        /// Graph path for invitable friends, at most 150 per request.
        /// </summary>
        private string getInvitableFriendsString = "me/invitable_friends?limit=150";

        void Awake()
        {
            // The select-all image is clicked through its Button, which is wired once here.
            imgSelectAll.GetComponent<Button>().onClick.AddListener(() =>
            {
                TglSelectAllClickHandler();
            });
        }

        void OnEnable()
        {
            // Each enable rebuilds the list from a fresh request.
            LoadInviteFriends();
        }

        public void TglSelectAllClickHandler()
        {
            // Unchecked and Partial both tick every row; Checked clears every row.
            switch (tglStateSlctAll)
            {
                case ToggleState.Unchecked:
                case ToggleState.Partial:
                    foreach (InviteItemData item in listInvites)
                    {
                        // Setting isOn fires each row's toggle listener, which calls
                        // ChangeToggleState(Partial) while the loop runs; the final
                        // ChangeToggleState call below sets the state that remains.
                        item.tglBtn.isOn = true;
                    }
                    tglStateSlctAll = ToggleState.Checked;
                    ChangeToggleState(ToggleState.Checked);
                    break;
                case ToggleState.Checked:
                    foreach (InviteItemData item in listInvites)
                    {
                        item.tglBtn.isOn = false;
                    }
                    ChangeToggleState(ToggleState.Unchecked);
                    break;
            }

        }

        public void ChangeToggleState(ToggleState state)
        {
            // Partial is a request to recompute: it scans the rows and settles on partial, checked
            // or unchecked.
            switch (state)
            {
                case ToggleState.Unchecked:
                    tglStateSlctAll = state;
                    imgSelectAll.sprite = stateSprites[0];
                    break;
                case ToggleState.Partial:
                    bool isCheckFound = false;
                    bool isUnCheckFound = false;
                    foreach (InviteItemData listItem in listInvites)
                    {
                        if (listItem.tglBtn.isOn)
                        {
                            isCheckFound = true;
                        }
                        else
                        {
                            isUnCheckFound = true;
                        }
                    }
                    // Mixed rows show the partial image; all ticked becomes Checked, and all clear
                    // becomes Unchecked. With no rows neither flag is set and nothing changes.
                    if (isCheckFound && isUnCheckFound)
                    {
                        tglStateSlctAll = state;
                        imgSelectAll.sprite = stateSprites[1];
                    }
                    else if (isCheckFound && !isUnCheckFound)
                    {
                        ChangeToggleState(ToggleState.Checked);
                    }
                    else if (!isCheckFound && isUnCheckFound)
                    {
                        ChangeToggleState(ToggleState.Unchecked);
                    }
                    break;
                case ToggleState.Checked:
                    tglStateSlctAll = state;
                    imgSelectAll.sprite = stateSprites[2];
                    break;
            }
        }

        public void SendInvites()
        {
            List<string> lstToSend = new List<string>();
            foreach (InviteItemData item in listInvites)
            {
                if (item.tglBtn.isOn)
                {
                    lstToSend.Add(item.fID);
                }
            }
            // Requests go out in batches of 50: for 120 ticked friends, 120 / 50 = 2.4, rounded up
            // to 3 dialogs. With none ticked the count is 0 and no dialog opens.
            int dialogCount = (int)Mathf.Ceil(lstToSend.Count / 50f);
            CallInvites(lstToSend, dialogCount);
        }

        /// <summary>
        /// Sends the first batch from lstToSend and removes it, so the list holds only unsent IDs;
        /// the next batch starts only from this dialog's callback, one dialog at a time.
        /// </summary>
        void CallInvites(List<string> lstToSend, int dialogCount)
        {
            if (dialogCount > 0)
            {
                string[] resultIDs;
                // A batch holds 50 IDs, or all that remain when fewer are left.
                if (lstToSend.Count >= 50)
                {
                    resultIDs = new string[50];
                }
                else
                {
                    resultIDs = new string[lstToSend.Count];
                }
                for (int i = 0; i < resultIDs.Length; i++)
                {
                    try
                    {
                        if (lstToSend[i] != null)
                        {
                            resultIDs[i] = lstToSend[i];
                        }
                    }
                    catch (Exception exc)
                    {
                        Debug.Log(exc.Message);
                    }
                }
                // Dropping the sent IDs lets the next call start at index 0 again. For 120: 50 are
                // sent and 70 left; then 50, with 20 left; then 20.
                lstToSend.RemoveRange(0, resultIDs.Length);
                FB.AppRequest(
                    Constants.invMessage,
                    resultIDs,
                    null,
                    null,
                    null,
                    null,
                    Constants.invTitle, delegate(IAppRequestResult result) {
                        // dialogCount is this call's own copy, counting down the dialogs still to
                        // open; at 0 the chain ends.
                        dialogCount--;
                        if (dialogCount > 0)
                        {
                            CallInvites(lstToSend, dialogCount);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Resets select-all to unchecked and empties the list before the request, so old rows never
        /// mix with new ones.
        /// </summary>
        public void LoadInviteFriends()
        {
            ChangeToggleState(ToggleState.Unchecked);
            ClearInvite();
            FB.API(
                getInvitableFriendsString,
                HttpMethod.GET,
                CallBackLoadInvitableFriends
            );
        }

        /// <summary>
        /// Each data entry is read for id, name and picture; the picture load for row i carries i
        /// back to the callback. On error or cancel no rows are built, and the loading bar is still
        /// hidden.
        /// </summary>
        void CallBackLoadInvitableFriends(IGraphResult result)
        {
            List<object> listResults = string.IsNullOrEmpty(result.Error) && !result.Cancelled ?
                result.ResultDictionary["data"] as List<object> : new List<object>();
            for (int i = 0; i < listResults.Count; i++)
            {
                string id = Convert.ToString(
                            ((Dictionary<string, object>)listResults[i])["id"]
                            );
                string fName = Convert.ToString(
                            ((Dictionary<string, object>)listResults[i])["name"]
                            );
                Dictionary<string, object> picObj = ((Dictionary<string, object>)listResults[i])["picture"] as Dictionary<string, object>;
                string picUrl = Constants.DeserializePictureURLObject(picObj);

                // Each entry adds one row just before its picture load starts, so the index i
                // passed with the load is that row's place in listInvites.
                CreateListItemInvite(id, fName, picUrl);
                StartCoroutine(
                  Constants.LoadPicCoroutine(picUrl,
                 PicCallBackInvitable, i
                ));
            }
            EasyFBMaster.Instance.PrintLog(result.RawResult);
            // Closes the loading bar that ClearInvite turned on.
            loadingBar.SetActive(false);
            inpInvSearcher.text = string.Empty;
        }

        void CreateListItemInvite(string id, string fName, string url)
        {
            InviteItemData newInvite = Instantiate(itemInvitePref);
            newInvite.AssignValues(id, fName, url);
            // Passing false keeps the prefab's local layout under the parent instead of preserving
            // its world position.
            newInvite.transform.SetParent(inviteParent.transform, false);
            listInvites.Add(newInvite);
        }

        /// <summary>
        /// A null texture starts another load of the same URL for the same row, up to
        /// Constants.PicRetries times; then the row keeps its default image.
        /// </summary>
        private void PicCallBackInvitable(Texture2D texture, int index)
        {
            if (texture == null)
            {
                // The post-increment compares the count before adding one, so with PicRetries of 2
                // the picture is retried twice after the first failure and picTries ends at 3.
                if (listInvites[index].picTries++ < Constants.PicRetries)
                {
                    StartCoroutine(
                        Constants.LoadPicCoroutine(listInvites[index].picURL, PicCallBackInvitable, index)
                        );
                }
                return;
            }
            // The sprite covers the whole texture with its pivot centred.
            listInvites[index].imgPic.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
        }

        /// <summary>
        /// Called when the search text changes; matching is a case-insensitive prefix test on the
        /// shown name.
        /// </summary>
        public void OnValueChangeInvSearcher()
        {
            string query = inpInvSearcher.text;
            EasyFBMaster.Instance.PrintLog("Friend's Name is " + query);
            if (!string.IsNullOrEmpty(query))
            {
                foreach (InviteItemData inviteItem in listInvites)
                {
                    string inviteItemName = inviteItem.txtName.text;
                    // The length check keeps Substring from going past the name's end; "jo" shows
                    // "John" and "JOE" but hides "Ajo".
                    if (query.Length <= inviteItemName.Length && string.Equals(query, inviteItemName.Substring(0, query.Length), StringComparison.OrdinalIgnoreCase))
                    {
                        inviteItem.SetObjectState(true);
                    }
                    else
                    {
                        inviteItem.SetObjectState(false);
                    }
                }
            }
            else
            {
                EasyFBMaster.Instance.PrintLog("No query It's blank !");
                // An empty query shows every row again.
                foreach (InviteItemData item in listInvites)
                {
                    item.SetObjectState(true);
                }
            }
        }

        void ClearInvite()
        {
            listInvites.Clear();
            loadingBar.SetActive(true);
            // Destroy takes effect at the end of the frame, so childCount stays fixed while the
            // loop indexes the children.
            for (int i = 0; i < inviteParent.transform.childCount; i++)
            {
                Destroy(inviteParent.transform.GetChild(i).gameObject);
            }
        }

        public void NativeInviteFriendsFB()
        {
            // Opens the request dialog with fixed text and no recipient list, and logs only the
            // raw result.
            FB.AppRequest(
                "Play with me on Street League!",
                null,
                null,
                null,
                null,
                null,
                "Invite friends to Street League",
                delegate(IAppRequestResult result){
                Debug.Log("INVITE START");
                Debug.Log(result.RawResult);
                Debug.Log("INVITE END");
            }
            );
        }
    }
}
