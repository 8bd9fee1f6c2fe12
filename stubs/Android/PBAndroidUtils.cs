// Stand-in for the studio's Android utility plugin (Java: com.valranix.unity.PBAndroidUtils): package
// and installer names, the share sheet, the analytics tracker and toasts, each printed.
using System;
using System.IO;
using UnityEngine;

namespace com.valranix.unity
{
    public static class PBAndroidUtils
    {
        public static void PBInitAndroidUtils(AndroidJavaObject activity, bool testing) { }

        public static string PBgetPackageName(AndroidJavaObject activity) { return com.unity3d.player.UnityPlayer.packageName; }

        /// <summary>Installed from the Play Store.</summary>
        public static string PBgetInstallerString(string packageName) { return "com.android.vending"; }

        public static void PBshareScreenShot(string path, string extraText, string subject, bool forceFacebook)
        {
            if (path != null && !File.Exists(path))
                throw new FileNotFoundException("share: no file " + path);
            Console.WriteLine("share sheet: file=" + path + " text=" + extraText + " subject=" + subject + (forceFacebook ? " (facebook)" : ""));
        }

        public static void reportEventToTracker(string trackerID, string category, string action, string label, long value)
        {
            Console.WriteLine("tracker " + trackerID + " event: " + category + "/" + action + "/" + label + "/" + value);
        }

        public static void reportToTracker(string trackerID, string screenName)
        {
            Console.WriteLine("tracker " + trackerID + ": " + screenName);
        }

        public static void PBShowToast(string message) { Console.WriteLine("toast: " + message); }
    }
}
