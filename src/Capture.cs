/*
 * Records the camera's rendered frames into an MP4 through a Java capturing class called over JNI,
 * then asks Java helpers to trim the audio and merge it in. Awake looks up the method IDs and
 * creates the Java object. StartCapturing initializes it, names the files and starts recording.
 * OnRenderImage feeds frames while isRunning is set. StopCapturing stops the encoder and, one
 * second later, requests the merge. If a lookup fails, capturingObject stays zero and most calls
 * return early.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using System;

[RequireComponent (typeof(Camera))]
public class Capture : MonoBehaviour
{
	public static Capture _instance;
    public int SCREEN_WIDTH;
    public int SCREEN_HEIGTH;

    public int videoFrameRate=30;
    public int videoBitRate=3000;

    public string videoDir;
    public string fileName = "mute_capturing_";

    public string fullFileName;
    public string videopath;
    public string videopathFinal;

    private AndroidJavaObject playerActivityContext;

    public bool isRunning { get; private set;}

    /// <summary>
    /// JNI method IDs are resolved once in Awake and reused for every call.
    /// </summary>
    static private System.IntPtr constructorMethodID = System.IntPtr.Zero;
    static private System.IntPtr initCapturingMethodID = System.IntPtr.Zero;
    static private System.IntPtr deleteFileMethodID = System.IntPtr.Zero;
    static private System.IntPtr startCapturingMethodID = System.IntPtr.Zero;
    static private System.IntPtr captureFrameMethodID = System.IntPtr.Zero;
    static private System.IntPtr stopCapturingMethodID = System.IntPtr.Zero;
    static private System.IntPtr getDirectoryDCIMMethodID = System.IntPtr.Zero;

    /// <summary>
    /// A global reference to the Java capturing object, so it outlives the frame in which it was
    /// created.
    /// </summary>
    private System.IntPtr capturingObject = System.IntPtr.Zero;

    private float startTime;                    
    private float nextCaptureTime; 

    void Awake() {
		_instance = this;
		SCREEN_WIDTH = 1280;
		SCREEN_HEIGTH= 720;
        // Forces a 1280x720 windowed resolution before Screen.width and Screen.height are passed
        // to the Java constructor.
        Screen.SetResolution(SCREEN_WIDTH, SCREEN_HEIGTH, false);
        try{
            if (!Application.isEditor)
            {
                using (var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    playerActivityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                }

                IntPtr classID = AndroidJNI.FindClass("com/example/selrara/AppSupport/Capturing"); // provide name of class in which you are making native call.
                // The signature takes a Context and two ints, matching the activity and the screen
                // width and height passed below.
                constructorMethodID = AndroidJNI.GetMethodID(classID, "<init>", "(Landroid/content/Context;II)V");
                if (constructorMethodID == System.IntPtr.Zero)
                {
                    Debug.LogError("Can't find Capturing constructor.");
                    return;
                }

                initCapturingMethodID = AndroidJNI.GetMethodID(classID, "initCapturing", "(IIII)V");
                if (initCapturingMethodID == System.IntPtr.Zero)
                {
                    Debug.LogError("Can't find initCapturing() method.");
                    return;
                }
                deleteFileMethodID = AndroidJNI.GetMethodID(classID, "deleteFile", "(Ljava/lang/String;)V");
                if (deleteFileMethodID == System.IntPtr.Zero)
                {
                    Debug.LogError("Can't find initCapturing() method.");
                    return;
                }

                startCapturingMethodID = AndroidJNI.GetMethodID(classID, "startCapturing", "(Ljava/lang/String;)V");
                if (startCapturingMethodID == System.IntPtr.Zero)
                {
                    Debug.LogError("Can't find startCapturing() method.");
                    return;
                }

                captureFrameMethodID = AndroidJNI.GetMethodID(classID, "captureFrame", "(I)V");
                if (captureFrameMethodID == System.IntPtr.Zero)
                {
                    Debug.LogError("Can't find captureFrame() method.");
                    return;
                }

                stopCapturingMethodID = AndroidJNI.GetMethodID(classID, "stopCapturing", "()V");
                if (stopCapturingMethodID == System.IntPtr.Zero)
                {
                    Debug.LogError("Can't find stopCapturingMethodID() method.");
                    return;
                }

                // This static lookup's result is not checked; its value becomes the directory
                // prefix for every video path.
                getDirectoryDCIMMethodID = AndroidJNI.GetStaticMethodID(classID, "getDirectoryDCIM", "()Ljava/lang/String;");

                jvalue[] tmpParam = new jvalue[0];
                videoDir = AndroidJNI.CallStaticStringMethod(classID, getDirectoryDCIMMethodID, tmpParam);

                jvalue[] parameters = AndroidJNIHelper.CreateJNIArgArray(new object[]{playerActivityContext, Screen.width, Screen.height});
                System.IntPtr instance = AndroidJNI.NewObject(classID, constructorMethodID, parameters);
                if (instance== System.IntPtr.Zero)
                {
                    Debug.LogError("--- Can't create Capturing object.");
                    return;
                }

                // The local reference is dropped only after the global one exists.
                capturingObject = AndroidJNI.NewGlobalRef(instance);
                AndroidJNI.DeleteLocalRef(instance);

                AndroidJNI.DeleteLocalRef(classID);
            }
            isRunning = false;
        }
        catch(System.Exception ex)
        {
            Debug.Log("Err : " + ex.Message);
            ShowToast.instance.ToAndroidClipBoard("Int : " + ex.Message);
        }
    }
	void Start () {
	}

	void OnRenderImage (RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit (src, dest);

		if (isRunning) {
			// Each render compares elapsed time against the next capture slot. At 30 fps a slot is
			// 1/30 s, so with rendering at 60 fps roughly every other frame is sent. The first
			// frame goes out at t=0.
			float t = Time.time - startTime;
			if (t >= nextCaptureTime) {
				CaptureFrame (src.GetNativeTexturePtr ().ToInt32 ());
				// Advances by one slot per captured frame, so at most one frame is captured per
				// render even when capture lags behind.
				nextCaptureTime+=(1f/videoFrameRate);
			}
		}
	}
	public void deletecap(){
		try
		{
			if (capturingObject==System.IntPtr.Zero) {               
				return;
			}
			jvalue[] parameters = new jvalue[1];
			// Deletes videoDir plus fullFileName, which after StartCapturing holds the final
			// merged name rather than the raw capture.
			parameters [0].l = AndroidJNI.NewStringUTF (videoDir + fullFileName);
			AndroidJNI.CallVoidMethod (capturingObject, deleteFileMethodID, parameters);
		}
		catch(System.Exception ex){
			ShowToast.instance.ToAndroidClipBoard ("Start : " + ex.Message);
		}
	}
    public void StartCapturing()
    {
        try
        {
            if (capturingObject == System.IntPtr.Zero)
            {
                return;
            }
            // The order of width, height, frame rate and bit rate must match the initCapturing
            // signature of four ints.
            jvalue[] parameters = new jvalue[4];
            parameters[0].i = SCREEN_WIDTH;
            parameters[1].i = SCREEN_HEIGTH;
            parameters[2].i = videoFrameRate;
            parameters[3].i = videoBitRate;
            AndroidJNI.CallVoidMethod(capturingObject, initCapturingMethodID, parameters);
            System.DateTime date = System.DateTime.Now;


            // Both names share one timestamp in ddMMyy_HHmmss form: videopath is the raw silent
            // capture and videopathFinal is the merged output. fullFileName ends up holding the
            // final name.
            fullFileName = fileName + "_" + date.ToString("ddMMyy_HHmmss") + ".mp4";
            videopath = fullFileName;
            fullFileName = "GalveTo_" + date.ToString("ddMMyy_HHmmss") + ".mp4";
            videopathFinal = fullFileName;
            // Runs in its own try, so a failed audio trim, such as a time string that does not
            // parse, still lets recording start.
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass ja = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
                ja.CallStatic("SongCrop", jo, string.Empty+GetTotalTimeInSecond(), videopath, StackHandler.Instance.SDCardorDefalt, StackHandler.Instance.AudioPath, videopathFinal);
            }
            catch (Exception ex)
            {
                ShowToast.instance.ToAndroidClipBoard("AudioProcess : " + ex.Message);
            }

            jvalue[] strings = new jvalue[1];
            strings[0].l = AndroidJNI.NewStringUTF(videoDir + videopath);
            AndroidJNI.CallVoidMethod(capturingObject, startCapturingMethodID, strings);
            // The capture clock restarts so OnRenderImage measures from this moment.
            startTime = Time.time;
            nextCaptureTime = 0;

            isRunning = true;
        }
        catch(System.Exception ex)
        {
            ShowToast.instance.ToAndroidClipBoard("Start : "+ex.Message);
        }
    }
    private float GetTotalTimeInSecond()
    {
        // Adds the parsed minutes and seconds: "2" and "15" give 135. Text that is not a number
        // throws FormatException.
        float m = float.Parse(StackHandler.Instance.TotalThemeMinite);
        float s = float.Parse(StackHandler.Instance.TotalThemeTime);
        return (m * 60f) + s;
    }
    void CaptureFrame (int textureID)
    {
        try
        {
            if (capturingObject == System.IntPtr.Zero)
            {
                return;
            }
            jvalue[] parameters = new jvalue[1];
            // The native texture pointer is narrowed to an int before being handed to Java.
            parameters[0].i = textureID;
            AndroidJNI.CallVoidMethod(capturingObject, captureFrameMethodID, parameters);
        }
        catch(System.Exception ex)
        {
            ShowToast.instance.ToAndroidClipBoard("Frame : " + ex.Message);
        }
    }
    public void AddAdudio()
    {
        // Stops the playing theme audio before the merge starts.
        StackHandler.Instance.GetComponent<AudioSource>().Stop();
        videoCreate();
    }
    void videoCreate()
    {
        // The merge runs only when the stored IsLibLoaded value is "1"; otherwise a message is
        // shown instead.
        if (UnityEngine.PlayerPrefs.GetString("IsLibLoaded").Equals("1"))
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass ja = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
                
                ja.CallStatic("AudioVideoMearge", jo, videopath, StackHandler.Instance.SDCardorDefalt, StackHandler.Instance.AudioPath, videopathFinal);
            }
            catch (Exception ex)
            {
                ShowToast.instance.ToAndroidClipBoard("E1 : " + ex.Message);
            }
        }
        else
        {
            ShowToast.instance.ToAndroidClipBoard("Oops Audio Not Added, Because Lib Not Load");
        }
    }
    public void StopCapturing()
    {
        StopCaturingAfterWaterMark ();
    }
    public void StopCaturingAfterWaterMark()
    {
        try
        {
            // Cleared first so OnRenderImage stops sending frames even if the Java object is
            // missing.
            isRunning = false;
            if (capturingObject == System.IntPtr.Zero)
            {
                return;
            }
            jvalue[] tmpParam = new jvalue[0];
            AndroidJNI.CallVoidMethod(capturingObject, stopCapturingMethodID, tmpParam);
            // The merge is delayed one second, presumably to give the encoder time to finish the
            // file.
            Invoke("AddAdudio", 1f);
        }
        catch(System.Exception ex)
        {
            ShowToast.instance.ToAndroidClipBoard("Stop : "+ex.Message);
        }
    }

}
