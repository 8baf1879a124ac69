/*
 * Shows the app's Facebook scores as ranked rows and loads each player's picture. Enabling the
 * panel clears the rows and requests the scores again; the callback adds a row per entry, ranked
 * by its position in the response, and starts a separate picture-URL request for it. The row index
 * ties every later callback to its row in listLeaderboard. The search field hides rows whose names
 * don't start with the typed text.
 */
namespace ZenvoFen
{
    using UnityEngine;
    using UnityEngine.UI;
    using Facebook.Unity;
    using System.Collections.Generic;
    using System;

    public class FBLeaderboard : MonoBehaviour
    {
        public InputField inpLeadSearcher;
        public LeaderItemData itemLeaderPref;

        List<LeaderItemData> listLeaderboard = new List<LeaderItemData>();

        GameObject leaderParent;
        GameObject loadingBar;

        /// <summary>
        /// Graph path for the scores of this app.
        /// </summary>
        private string getLeaderboardString = "app/scores";

        void OnEnable()
        {
            // Each enable rebuilds the list from a fresh request.
            LoadLeaderboard();
        }

        public void LoadLeaderboard()
        {
            ClearLeaderboard();
            FB.API(
               getLeaderboardString,
               HttpMethod.GET,
               CallBackLoadLeaderboard
            );
        }

        void CallBackLoadLeaderboard(IGraphResult result)
        {
            // On error or cancel no rows are built; the loading bar still closes below.
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                List<object> listResults =
                    result.ResultDictionary["data"] as List<object>;
                for (int i = 0; i < listResults.Count; i++)
                {
                    string score;
                    // An entry whose score can't be read is logged and shown as "0" rather than
                    // dropping the row.
                    try
                    {
                        score = Convert.ToString(
                            ((Dictionary<string, object>)listResults[i])["score"]
                            );
                    }
                    catch (Exception exc)
                    {
                        Debug.Log(exc.StackTrace);
                        score = "0";
                    }
                    Dictionary<string, object> user = ((Dictionary<string, object>)listResults[i])["user"] as Dictionary<string, object>;

                    string fName = Convert.ToString(
                        user["name"]);

                    string fId = Convert.ToString(
                        user["id"]);
                    // Rank is the entry's place in the response, starting at 1, so the first entry
                    // shows rank 1.
                    CreateListItemLeaderboard(fId, fName, score, (i + 1));
                    // Called right after the row is added, so index i is that row's place in
                    // listLeaderboard.
                    LoadFriendsAvatar(i);
                }
            }
            loadingBar.SetActive(false);
            inpLeadSearcher.text = string.Empty;
        }

        public void OnValueChangeLeaderSeacher()
        {
            string query = inpLeadSearcher.text;
            if (!string.IsNullOrEmpty(query))
            {
                foreach (LeaderItemData leaderItem in listLeaderboard)
                {
                    string leaderItemName = leaderItem.txtName.text;
                    // Case-insensitive prefix match; the length check keeps Substring inside the
                    // name.
                    if (query.Length <= leaderItemName.Length && string.Equals(query, leaderItemName.Substring(0, query.Length), StringComparison.OrdinalIgnoreCase))
                    {
                        leaderItem.SetObjectState(true);
                    }
                    else
                    {
                        leaderItem.SetObjectState(false);
                    }
                }
            }
            else
            {
                EasyFBMaster.Instance.PrintLog("No query It's blank !");
                foreach (LeaderItemData item in listLeaderboard)
                {
                    item.SetObjectState(true);
                }
            }
        }

        void ClearLeaderboard()
        {
            listLeaderboard.Clear();
            loadingBar.SetActive(true);
            // Destroy takes effect at the end of the frame, so childCount holds steady through the
            // loop.
            for (int i = 0; i < leaderParent.transform.childCount; i++)
            {
                Destroy(leaderParent.transform.GetChild(i).gameObject);
            }
        }
        void CreateListItemLeaderboard(string id, string fName, string fScore = "", int rank = 0)
        {
            LeaderItemData newLeader = Instantiate(itemLeaderPref);
            newLeader.AssignValues(id, fName, fScore, rank.ToString());
            newLeader.transform.SetParent(leaderParent.transform, false);
            listLeaderboard.Add(newLeader);
        }

        void LoadFriendsAvatar(int index)
        {

            // Asks the Graph API for the picture URL of this row's user, stores it on the row,
            // then downloads it; on error the row keeps its default image.
            FB.API(Constants.GetPictureURL(listLeaderboard[index].fID),
                HttpMethod.GET,
                delegate(IGraphResult result) {
                    if (result.Error != null)
                    {
                        EasyFBMaster.Instance.PrintLog(result.Error);
                        return;
                    }
                    listLeaderboard[index].picURL = Constants.DeserializePictureURLString(result.RawResult);
                    StartCoroutine(Constants.LoadPicCoroutine(listLeaderboard[index].picURL, PicCallBackLeaderboard, index));
                }
            );
        }
        /// <summary>
        /// A null texture restarts the load for the same URL and row, up to Constants.PicRetries
        /// times; then the row keeps its default image.
        /// </summary>
        void PicCallBackLeaderboard(Texture2D texture, int index)
        {
            if (texture == null)
            {
                // The post-increment tests the count before adding one, so with PicRetries of 2
                // there are two retries after the first failure.
                if (listLeaderboard[index].picTries++ < Constants.PicRetries)
                {
                    StartCoroutine(
                        Constants.LoadPicCoroutine(listLeaderboard[index].picURL, PicCallBackLeaderboard, index)
                        );
                }
                return;
            }
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
            listLeaderboard[index].imgPic.sprite = sprite;
        }
    }
}
