// Stand-in for the NativeShare plugin (the device's share sheet): records each share in
// NativeShare.Shared, for the host to read, and logs it. Nothing is shown.
using System.Collections.Generic;
using UnityEngine;

public static class NativeShare
{
    public class Item
    {
        public string Body, FilePath, MimeType;
    }

    public static readonly List<Item> Shared = new List<Item>();

    static NativeShare()
    {
        Host.Resetting += () => Shared.Clear();
    }

    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        Shared.Add(new Item { Body = body, FilePath = filePath, MimeType = mimeType });
        Debug.Log("NativeShare: shared \"" + body + "\" with " + filePath + " (" + mimeType + ")");
    }
}
