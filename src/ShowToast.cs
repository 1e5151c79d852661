/*
 * Reaches the Android activity through Unity's Java bridge for two actions: a short toast and a
 * plain-text clipboard entry. Awake publishes the component as a static instance, so callers need
 * no reference to it. Each method wraps all of its Java calls in a try block whose catch is empty,
 * so a failed call leaves no trace.
 */
using UnityEngine;
using System;

/// <summary>
/// Shows messages through the Android side: a toast for the user, the clipboard for error details.
/// </summary>
public class ShowToast : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the last ShowToast that woke, and null until one has.
    /// </summary>
    public static ShowToast instance;

    void Awake()
    {
        instance = this;
    }

    public void showToastOnUiThread(string toastString)
    {
        try
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // A toast is made on the activity's UI thread, not on Unity's.
            currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
                // LENGTH_SHORT is read from the Toast class, not written in as a number.
                AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject>("makeText", currentActivity, toastString, Toast.GetStatic<int>("LENGTH_SHORT"));
                toast.Call("show");
            }));
        }
        catch (Exception)
        {
        }
    }

    public void ToAndroidClipBoard(string text)
    {
        try
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject clipboard = currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
            AndroidJavaClass ClipData = new AndroidJavaClass("android.content.ClipData");
            // In newPlainText, the first argument "text" is only the clip's label, and the second
            // is the copied content.
            AndroidJavaObject clip = ClipData.CallStatic<AndroidJavaObject>("newPlainText", "text", text);
            clipboard.Call("setPrimaryClip", clip);
        }
        catch (Exception)
        {
        }
    }
}
