// Stands in for NativeShare, the plugin that opens the device's share sheet: nothing opens; each
// share is recorded in Shares.
using System.Collections.Generic;

public static class NativeShare
{
    public class Shared
    {
        public string text;
        public string filePath;
        public string url;
        public string subject;
    }

    /// <summary>Every share asked for, oldest first.</summary>
    public static readonly List<Shared> Shares = new List<Shared>();

    public static void Share(string text, string filePath, string url, string subject)
    {
        Shares.Add(new Shared { text = text, filePath = filePath, url = url, subject = subject });
    }
}
