namespace ZenvoFen
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;

    /// <summary>
    /// Texts of the invite dialog and the helpers that find and download friends' pictures.
    /// </summary>
    public static class Constants
    {
        public static string invMessage = "Come and play with me! Can you beat my score?";
        public static string invTitle = "Invite friends to play";
        // How often a friend's picture that failed to download is asked for again.
        public const int PicRetries = 2;

        /// <summary>
        /// Graph path of a user's square picture, answered as {"data":{"url":..}}.
        /// </summary>
        public static string GetPictureURL(string fbId)
        {
            return fbId + "/picture?type=square&redirect=false";
        }

        /// <summary>
        /// The picture url of a raw graph answer, either the picture itself ({"data":{"url":..}})
        /// or a user holding it ({"picture":{"data":{"url":..}}}); empty when there is none.
        /// </summary>
        public static string DeserializePictureURLString(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return string.Empty;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(response))
                {
                    JsonElement root = document.RootElement;
                    JsonElement picture;
                    if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("picture", out picture))
                    {
                        root = picture;
                    }
                    JsonElement data, url;
                    if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("data", out data)
                        && data.ValueKind == JsonValueKind.Object && data.TryGetProperty("url", out url)
                        && url.ValueKind == JsonValueKind.String)
                    {
                        return url.GetString();
                    }
                }
            }
            catch (JsonException)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// The url of a picture dictionary as the SDK gives it ({"data":{"url":..}}); empty when
        /// there is none.
        /// </summary>
        public static string DeserializePictureURLObject(IDictionary<string, object> picture)
        {
            object data, url;
            if (picture != null && picture.TryGetValue("data", out data)
                && data is IDictionary<string, object> && ((IDictionary<string, object>)data).TryGetValue("url", out url))
            {
                return url as string ?? string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Downloads a picture and calls back with it and the given index; the texture is null when
        /// the download failed. An empty url has nothing to download and calls nothing back.
        /// </summary>
        public static IEnumerator LoadPicCoroutine(string url, Action<Texture2D, int> callback, int index)
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.Log("No picture url for item " + index);
                yield break;
            }
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Picture download failed: " + www.error);
                callback(null, index);
            }
            else
            {
                callback(www.texture, index);
            }
        }
    }
}
