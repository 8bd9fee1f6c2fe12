// Stand-in for the Android side of the Unity player (Java: com.unity3d.player.UnityPlayer), reached
// through AndroidJavaClass. UnitySendMessage delivers on the next frame, the way every plugin answers.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>The package the host installs the game under.</summary>
        public static string packageName = "com.unity3d.player";

        public static AndroidJavaObject currentActivity { get { return new AndroidJavaObject(packageName + ".UnityPlayerActivity"); } }

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(gameObjectName);
                if (go == null)
                    Debug.LogError("UnitySendMessage: no object " + gameObjectName);
                else
                    go.SendMessage(methodName, message);
            });
        }
    }
}
