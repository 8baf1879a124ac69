/*
 * Shows the signed-in Facebook player's first name, profile picture and score for this app, each
 * fetched by its own Graph API call. The picture can be written to a JPG under the app's
 * persistent data folder and read back later by LoadDPifExists, so it can show before a new
 * download. The name request also keeps the user id and first name in PlayerPrefs.
 */
namespace ZenvoFen
{
    using UnityEngine;
    using UnityEngine.UI;
    using Facebook.Unity;
    using System.Collections.Generic;
    using System.Collections;
    using System.IO;
    using System;

    public class FBUserInfo : MonoBehaviour
    {
        public Text playerName;
        public Text playerScore;
        public Image playerDp;

        /// <summary>
        /// Asks for the picture field at a height of 256.
        /// </summary>
        private string getUserPicString = "me?fields=picture.height(256)";
        private string getNameString = "me?fields=first_name";
        private string FILE_NAME = "userpic.jpg";
        /// <summary>
        /// Returns the user's scores across apps; GetFBScore picks the one for this app.
        /// </summary>
        private string getAllScoresString = "me/scores?fields=application,score";

        /// <summary>
        /// Always puts the texture on playerDp; only with needToSave is it also encoded as JPG and
        /// written over the stored file.
        /// </summary>
        void LoadOrSavePicture(Texture2D tex, bool needToSave)
        {
            playerDp.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f));
            if (needToSave)
            {
                byte[] bytes = tex.EncodeToJPG();
                File.WriteAllBytes(GetPath(FILE_NAME), bytes);
            }
        }

        /// <summary>
        /// Yields until the download finishes before the texture is used. A failed download
        /// leaves the picture shown and the one kept on the device as they are.
        /// </summary>
        IEnumerator GetProfilePicRoutine(string url, bool needToSave = false)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
                LoadOrSavePicture(www.texture, needToSave);
            // Disposed after use whether or not the download failed.
            www.Dispose();
        }

        public void LoadPlayerName()
        {
            // The id read below is taken from the same response.
            FB.API(
                getNameString,
                HttpMethod.GET,
                delegate(IGraphResult result) {
                    // On error or cancel the shown name and stored values are left unchanged.
                    if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                    {
                        PlayerPrefs.SetString("fb_id", result.ResultDictionary["id"] as string);
                        PlayerPrefs.SetString("fb_name", result.ResultDictionary["first_name"] as string);
                        playerName.text = result.ResultDictionary["first_name"] as string;
                        Debug.Log(result.ResultDictionary.ToString());
                        EasyFBMaster.Instance.PrintLog("Name Loaded !");
                    }
                    else
                    {
                        EasyFBMaster.Instance.PrintLog("Failed! Try Again!");
                    }
                }
            );
        }

        string GetPath(string fileName)
        {
            // Files live under Application.persistentDataPath, which is kept between runs.
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        /// <summary>
        /// With needToSave true, the downloaded picture also replaces the stored file.
        /// </summary>
        public void LoadPlayerPic(bool needToSave = false)
        {
            FB.API(
                getUserPicString,
                HttpMethod.GET,
                delegate(IGraphResult result) {
                    // The URL sits at picture.data.url in the response; it is downloaded in a
                    // coroutine, and the raw result is logged either way.
                    if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                    {
                        IDictionary picsDict = result.ResultDictionary["picture"] as IDictionary;
                        IDictionary pictDict = picsDict["data"] as IDictionary;
                        string url = pictDict["url"] as string;
                        StartCoroutine(GetProfilePicRoutine(url, needToSave));
                    }
                    EasyFBMaster.Instance.PrintLog(result.RawResult);
                }
            );
        }

        /// <summary>
        /// The 2x2 size is a placeholder; LoadImage resizes the texture to the stored image.
        /// The stored file is only read, not written back.
        /// </summary>
        public void LoadDPifExists()
        {
            // Checks for the file written by LoadOrSavePicture; otherwise it only logs.
            if (File.Exists(GetPath(FILE_NAME)))
            {
                byte[] bytes = File.ReadAllBytes(GetPath(FILE_NAME));
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                LoadOrSavePicture(tex, false);
                EasyFBMaster.Instance.PrintLog("Dp Loaded From Local Storage! Address => " + GetPath(FILE_NAME));
            }
            else
            {
                EasyFBMaster.Instance.PrintLog("Nothing Stored Locally Yet!");
            }
        }

        public void GetFBScore()
        {
            FB.API(
               getAllScoresString,
               HttpMethod.GET,
               delegate(IGraphResult result) {
                   if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                   {
                       // Each entry pairs an application object with its score.
                       List<object> listResults =
                         result.ResultDictionary["data"] as List<object>;
                       for (int i = 0; i < listResults.Count; i++)
                       {
                           Dictionary<string, object> app =
                            ((Dictionary<string, object>)listResults[i])["application"] as Dictionary<string, object>;

                           string id = Convert.ToString(
                           app["id"]);

                           // Scores of other apps are skipped; the first entry for this app ID
                           // sets the label and ends the search. If none matches, the label keeps
                           // its text.
                           if (id == FB.AppId)
                           {
                               string score = Convert.ToString(
                           ((Dictionary<string, object>)listResults[i])["score"]);
                               EasyFBMaster.Instance.PrintLog(string.Format(
                                   "Current Player Score is {0} For Current AppID {1}", score, FB.AppId
                                   ));
                               playerScore.text = "Score " + score;
                               break;
                           }
                       }
                   }
                   else {
                       EasyFBMaster.Instance.PrintLog("Failed to Get Current App Score! You can try again!");
                   }
               }
            );
        }
    }
}
