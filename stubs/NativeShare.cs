// Stand-in for the phone's share sheet: keeps what was last shared.
using UnityEngine;

public static class NativeShare
{
    public static string lastText, lastUrl;

    public static void Share(string text, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        lastText = text;
        lastUrl = url;
        Debug.Log("Share: " + text + " " + url);
    }
}
