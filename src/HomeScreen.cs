/*
 * Keeps a static handle to the first HomeScreen and opens Android screens by calling static Java
 * methods with the current Unity activity. Failures are silently discarded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeScreen : MonoBehaviour
{
    public static HomeScreen Instance;

    private void Start()
    {
        // Later instances leave the first one registered.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void CallToAndroid()
    {
        try
        {
            // Scene index 1 is loaded first, so the load is still requested even if the Java call
            // below throws.
            SceneManager.LoadScene(1);

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass ja = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
            // Passes the activity, a false flag, and the category, data and download URLs held by
            // StackHandler.
            ja.CallStatic("HomeActivity", jo, false, StackHandler.Instance.CategoryURL, StackHandler.Instance.DataURL, StackHandler.Instance.DownloadURL);
        }
        catch (System.Exception ex)
        {
        }
    }
    public void VideoCreation()
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass ja = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
            // Only the current activity is passed.
            ja.CallStatic("MyVideoCreation", jo);
        }
        catch (System.Exception ex)
        {
        }
    }
    public void MenuActivity()
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass ja = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
            // Only the current activity is passed.
            ja.CallStatic("MenuActivity", jo);
        }
        catch (System.Exception ex)
        {
        }
    }
}
