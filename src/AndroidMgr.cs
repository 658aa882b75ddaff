/*
 * Shows a long Android toast on the UI thread, or just logs the text elsewhere, and calls
 * parameterless methods on the current Unity activity by name.
 */
using UnityEngine;

public class AndroidMgr
{
    public static void ShowAndroidMessage(string message)
    {
        // Outside Android the message only goes to the Unity log.
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log(message);
            return;
        }
        var mainActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        var toast = new AndroidJavaClass("android.widget.Toast");
        var context = mainActivity.Call<AndroidJavaObject>("getApplicationContext");

        //在主线程中Toast
        mainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            toast.CallStatic<AndroidJavaObject>("makeText", context, message, toast.GetStatic<int>("LENGTH_LONG")).Call("show");
        }));
    }

        //调用Android方法
        public static void CallAndroidMethod(string methodName)
        {
            var mainActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            // Any return value of the Java method is discarded.
            mainActivity.Call(methodName);
        }
    }
