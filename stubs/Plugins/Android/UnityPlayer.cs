// Stand-in for the phone's Unity player class: its current activity, and UnitySendMessage by which the plug-ins answer.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();

        /// <summary>Calls the method on the named GameObject with the text, on the main thread in the next frame.</summary>
        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            Engine.RunOnMainThread(() =>
            {
                var go = GameObject.Find(gameObject);
                if (go == null) Debug.Log("UnitySendMessage: object " + gameObject + " not found");
                else go.SendMessage(methodName, message);
            });
        }
    }

    public class Activity
    {
        public void runOnUiThread(AndroidJavaRunnable action) => action();
    }
}
