/*
 * Drives the theme preview screen and its round trips to Android activities. Android sends
 * '?'-separated strings to public methods such as GetThemeData, PlayPreviewAnimation,
 * ReturnImagePath and ReturnTextResponce. These methods store values on StackHandler.Instance and
 * restart the preview through PlayThemeAnimation, which clears PreviewParent and runs
 * PreviewAnimationStart. That coroutine loads the theme prefab from an asset bundle once, caches
 * it, instantiates it, and fills its text fields from Android's edited text or from today's date.
 * Other methods open Android activities for images, text and music, and CallHomeFromAndroid resets
 * state before going home.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;


public class PreviewHandler : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Start by the first handler; StackHandler.WaitForLoadMusic reaches
    /// this handler through it.
    /// </summary>
    public static PreviewHandler Instance;
    public Transform PreviewParent;
    public Transform LoadingParent;
    /// <summary>
    /// Sprites built from the files the user picked. PhotosSelectedByUser destroys and replaces
    /// them, and GoingToArrangeImage and BackToUnity treat a non-empty list as meaning images are
    /// selected.
    /// </summary>
    public List<Sprite> SelectedImage = new List<Sprite>();

    public bool IsImageSelect;
    /// <summary>
    /// Last theme instance created by PreviewAnimationStart; it lives under PreviewParent, so
    /// ClearParent removes it.
    /// </summary>
    private GameObject Birthday;

    /// <summary>
    /// Indexed by DateTime.Month - 1 to turn the month number into its English name.
    /// </summary>
    private string[] MonthList = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

    void Start()
    {
        // The window is set to 1280x720, and the screen is kept awake while the preview runs.
        Screen.SetResolution(1280, 720, false);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Only the first handler claims Instance; a later one keeps running but cannot be reached
        // through it.
        if (Instance == null) { Instance = this; }
        // The progress bar stays until a preview coroutine destroys it, once the theme has been
        // instantiated.
        StackHandler.Instance.CreateProgressbar(LoadingParent, "Loading", "Loading...");

    }

    public void DirectPlayAnimation(string Status)
    {
        StartCoroutine(AnimationStart(Status));
    }

    // Using For Testing ThemeAnimation Directly
    IEnumerator AnimationStart(string Status)
    {
        StackHandler.Instance.DestoyProgressbar();
        // Status is 'bundlePath?prefabName'; with fewer than two parts, Temp[1] throws. Unlike
        // PreviewAnimationStart, this path plays no audio, fills no text and caches nothing.
        string[] Temp = Status.Split('?');
        AssetBundleCreateRequest Request = AssetBundle.LoadFromFileAsync(Temp[0]);
        // Reading assetBundle before the request finishes makes Unity complete the load
        // synchronously.
        var bundle = Request.assetBundle;
        AssetBundleRequest bundleRequest = bundle.LoadAssetAsync(Temp[1], typeof(GameObject));
        yield return bundleRequest;
        GameObject obj = bundleRequest.asset as GameObject;
        // Kept in a local rather than the Birthday field; because it is parented to PreviewParent,
        // ClearParent still removes it.
        GameObject Birthday = Instantiate(obj, new Vector3(0, 0, 0), Quaternion.identity);
        Birthday.transform.SetParent(PreviewParent, false);
        // It is placed first among PreviewParent's children, which in a UI layout draws it behind
        // the rest.
        Birthday.transform.SetAsFirstSibling();
        // Unload(false) frees the bundle but keeps the assets already loaded from it, so the new
        // instance stays intact.
        bundle.Unload(false);
    }

    public void FFMpegStatus(string Status)
    {
        // Only the exact status 'ok' records the library as loaded; any other status leaves the
        // stored flag unchanged.
        if (Status == "ok")
        {
            PlayerPrefs.SetString("IsLibLoaded", "1");
        }
    }

    // Play Theme Animation 
    public void PlayPreviewAnimation(string Status)
    {
        // Status is 'bundlePath?prefabName?audioPath'; with fewer than three parts, this throws
        // before the coroutine starts.
        string[] temp = Status.Split('?');
        StackHandler.Instance.AnimationURl = temp[0];
        StackHandler.Instance.PrefabName = temp[1];
        StackHandler.Instance.AudioPath = temp[2];
        // PreviewAnimationStart uses these values only while ThemeObject is null. Once a prefab is
        // cached, new values are ignored until CallHomeFromAndroid or SoundAdded clears it.
        StartCoroutine(PreviewAnimationStart());
    }

    /// <summary>
    /// Status is "width?height?imageCount?videoType?minutes?seconds", e.g. "1280?720?10?3D?1?30";
    /// the first three must parse as ints or int.Parse throws. The theme's length is kept as sent.
    /// </summary>
    public void GetThemeData(string Status)
    {
        string[] temp = Status.Split('?');
        StackHandler.Instance.Width = int.Parse(temp[0]);
        StackHandler.Instance.Hight = int.Parse(temp[1]);
        StackHandler.Instance.TotalImage = int.Parse(temp[2]);
        // '3D' makes the preview fill CardImageLoop text fields; any other value uses
        // VideoImageLoop.
        StackHandler.Instance.VideoType = temp[3];
        StackHandler.Instance.TotalThemeMinite = temp[4];
        StackHandler.Instance.TotalThemeTime = temp[5];
    }

    // Using For Theme Animation
    IEnumerator PreviewAnimationStart()
    {
        GameObject obj = null;
        AssetBundle bundle = null;
        // A cached prefab skips the bundle load. The first run after ThemeObject is cleared loads
        // from AnimationURl and plays the file at AudioPath.
        if (StackHandler.Instance.ThemeObject == null)
        {
            AssetBundleCreateRequest Request = AssetBundle.LoadFromFileAsync(StackHandler.Instance.AnimationURl);
            bundle = Request.assetBundle;
            AssetBundleRequest bundleRequest = bundle.LoadAssetAsync(StackHandler.Instance.PrefabName, typeof(GameObject));
            yield return bundleRequest;
            // AudioPlay loads the clip in its own coroutine, so the music may start after the
            // theme appears.
            StackHandler.Instance.AudioPlay(StackHandler.Instance.AudioPath);
            obj = bundleRequest.asset as GameObject;

        }
        else
        {
            // The clip stored by the last AudioPlay or ReturnAudio is replayed from the start.
            StackHandler.Instance.PlayDefaultAudio();
            obj = StackHandler.Instance.ThemeObject;
        }
        StackHandler.Instance.DestoyProgressbar();
        Birthday = Instantiate(obj, new Vector3(0, 0, 0), Quaternion.identity);
        Birthday.transform.SetParent(PreviewParent, false);
        Birthday.transform.SetAsFirstSibling();
        // Caching the prefab lets later restarts (new images, text or music) rebuild the preview
        // without reopening the bundle.
        StackHandler.Instance.ThemeObject = obj;
        // EditText becomes true once Android returns edited text and stays true until
        // CallHomeFromAndroid; until then, the text fields get today's date.
        if (StackHandler.Instance.EditText)
        {
            GetAllData();
        }
        else
        {
            CurrentDateAndMonth();
        }
        // Only a bundle opened in this run is unloaded; with a cached prefab, bundle stays null.
        if (bundle != null) { bundle.Unload(false); }

        // The 'Hint' preference shows the guide panel only on the first preview: it is set to 1
        // before the panel appears and stays set while the stored preferences persist.
        if (PlayerPrefs.GetInt("Hint", 0) == 0)
        {
            PlayerPrefs.SetInt("Hint", 1);
            ShowHintMessage();
        }
    }

    private void ShowHintMessage()
    {
        // The 'Guide Panel' prefab goes under LoadingParent, not PreviewParent, so ClearParent
        // leaves it in place.
        GameObject Option = Instantiate((GameObject)Resources.Load("Guide Panel"), new Vector3(0, 0, 0), Quaternion.identity);
        Option.transform.SetParent(LoadingParent, false);
        Option.name = "GuideObject";
    }

    // Set Automatic Current Day And Month 
    private void CurrentDateAndMonth()
    {
        Debug.Log(System.DateTime.Now.Day + " " + System.DateTime.Now.Month);
        // The matching CardImageLoop or VideoImageLoop instance must exist when this runs, or its
        // field access throws.
        if (StackHandler.Instance.VideoType == "3D")
        {
            for (int i = 0; i < CardImageLoop.instance.Date_Bday.Length; i++)
            {
                // The day is written without padding; for example, the 5th gives '5'.
                CardImageLoop.instance.Date_Bday[i].text = System.DateTime.Now.Day.ToString();
            }

            for (int i = 0; i < CardImageLoop.instance.Month_Bday.Length; i++)
            {
                // Month runs from 1 to 12, so March (3) reads MonthList[2], which is 'March'.
                CardImageLoop.instance.Month_Bday[i].text = MonthList[System.DateTime.Now.Month - 1];
            }
            for (int i = 0; i < CardImageLoop.instance.YourName_BDay_video.Length; i++)
            {
                // Only name fields whose text exactly matches one of the listed strings are
                // replaced with the fixed string; other names stay as the theme set them.
                if (CardImageLoop.instance.YourName_BDay_video[i].text == "MidaVio" ||
                    CardImageLoop.instance.YourName_BDay_video[i].text == "MidaVios" ||
                    CardImageLoop.instance.YourName_BDay_video[i].text == "MidaVio" ||
                    CardImageLoop.instance.YourName_BDay_video[i].text == "MidaVios")
                {
                    CardImageLoop.instance.YourName_BDay_video[i].text = "GalveTo";
                }
            }
        }
        else
        {
            // Same steps as the 3D branch, applied to VideoImageLoop's date, month and name
            // fields.
            for (int i = 0; i < VideoImageLoop.instance.Date_Bday_video.Length; i++)
            {
                VideoImageLoop.instance.Date_Bday_video[i].text = System.DateTime.Now.Day.ToString();
            }

            for (int i = 0; i < VideoImageLoop.instance.Month_Bday_video.Length; i++)
            {
                VideoImageLoop.instance.Month_Bday_video[i].text = MonthList[System.DateTime.Now.Month - 1];
            }
            for (int i = 0; i < VideoImageLoop.instance.YourName_Slideshow_video.Length; i++)
            {
                if (VideoImageLoop.instance.YourName_Slideshow_video[i].text == "MidaVio" ||
                    VideoImageLoop.instance.YourName_Slideshow_video[i].text == "MidaVios" ||
                    VideoImageLoop.instance.YourName_Slideshow_video[i].text == "MidaVio" ||
                    VideoImageLoop.instance.YourName_Slideshow_video[i].text == "MidaVios")
                {
                    VideoImageLoop.instance.YourName_Slideshow_video[i].text = "GalveTo";
                }
            }
        }

    }

    // Redirect To Image Selection
    public void GoingToChangeImage()
    {
        try
        {
            // The bridge call passes the current activity plus the size and image count stored by
            // GetThemeData; any exception is swallowed, so a failed call does nothing visible.
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass javacls = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
            javacls.CallStatic("SelectImage", currentActivity, StackHandler.Instance.Width, StackHandler.Instance.Hight, StackHandler.Instance.TotalImage);
        }
        catch (Exception)
        {
        }

    }

    // Redirect To Image Arrangment
    public void GoingToArrangeImage()
    {
        // Arranging needs at least one sprite in SelectedImage; otherwise a toast asks the user to
        // select images.
        if (SelectedImage.Count > 0)
        {
            try
            {
                AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass javacls = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
                javacls.CallStatic("SwapImageActivity", currentActivity, 1);
            }
            catch (Exception)
            {
            }
        }
        else
        {
            ShowToast.instance.showToastOnUiThread("Please Select Images");
        }
    }

    // Getting Images From Android
    public void ReturnImagePath(string imgPath)
    {
        StackHandler.Instance.Card_splitPath = null;
        // Android joins the chosen file paths with '?'; for example, 'a.jpg?b.jpg' gives two paths
        // and later two sprites.
        StackHandler.Instance.Card_splitPath = imgPath.Split('?');
        // SelectedImage is filled before the flags are set and PlayThemeAnimation runs.
        PhotosSelectedByUser();
        StackHandler.Instance.DefaultPreview = true;
        IsImageSelect = true;
        PlayThemeAnimation();

    }

    // Getting Image From Android When Not Selected Any Images
    public void BackToUnity()
    {
        // Coming back without a new pick keeps the previous selection: both flags follow whether
        // SelectedImage still holds sprites.
        if (SelectedImage.Count > 0)
        {
            StackHandler.Instance.DefaultPreview = true;
            IsImageSelect = true;
        }
        else
        {
            StackHandler.Instance.DefaultPreview = false;
            IsImageSelect = false;
        }
        PlayThemeAnimation();
    }

    // Redirect To Text Editing 
    public void GoingToChangeText()
    {
        try
        {
            string Json = string.Empty;
            try
            {
                if (StackHandler.Instance.VideoType == "3D")
                {
                    // data is rebuilt from the preview's current texts, one entry per name field,
                    // and then serialized for the Android editor.
                    StackHandler.Instance.data.data = new string[CardImageLoop.instance.YourName_BDay_video.Length];
                    for (int i = 0; i < CardImageLoop.instance.YourName_BDay_video.Length; i++)
                    {
                        StackHandler.Instance.data.data[i] = CardImageLoop.instance.YourName_BDay_video[i].text.ToString();
                    }
                    // Bdate starts as the field count, and each loop pass overwrites it, so it
                    // ends as the last date field's text; with no date fields it stays the count,
                    // '0'.
                    StackHandler.Instance.data.Bdate = CardImageLoop.instance.Date_Bday.Length.ToString();
                    for (int i = 0; i < CardImageLoop.instance.Date_Bday.Length; i++)
                    {
                        StackHandler.Instance.data.Bdate = CardImageLoop.instance.Date_Bday[i].text.ToString();
                    }
                    // Bmonth follows the same rule, using the month fields.
                    StackHandler.Instance.data.Bmonth = CardImageLoop.instance.Month_Bday.Length.ToString();
                    for (int i = 0; i < CardImageLoop.instance.Month_Bday.Length; i++)
                    {
                        StackHandler.Instance.data.Bmonth = CardImageLoop.instance.Month_Bday[i].text.ToString();
                    }

                }
                else
                {
                    StackHandler.Instance.data.data = new string[VideoImageLoop.instance.YourName_Slideshow_video.Length];
                    for (int i = 0; i < VideoImageLoop.instance.YourName_Slideshow_video.Length; i++)
                    {
                        StackHandler.Instance.data.data[i] = VideoImageLoop.instance.YourName_Slideshow_video[i].text.ToString();
                    }
                    StackHandler.Instance.data.Bdate = VideoImageLoop.instance.Date_Bday_video.Length.ToString();
                    for (int i = 0; i < VideoImageLoop.instance.Date_Bday_video.Length; i++)
                    {
                        StackHandler.Instance.data.Bdate = VideoImageLoop.instance.Date_Bday_video[i].text.ToString();
                    }
                    StackHandler.Instance.data.Bmonth = VideoImageLoop.instance.Month_Bday_video.Length.ToString();
                    for (int i = 0; i < VideoImageLoop.instance.Month_Bday_video.Length; i++)
                    {
                        StackHandler.Instance.data.Bmonth = VideoImageLoop.instance.Month_Bday_video[i].text.ToString();
                    }

                }
                // GetAllData reads the edited result back from Android with
                // JsonUtility.FromJson<TextData>.
                Json = JsonUtility.ToJson(StackHandler.Instance.data);
            }
            catch (Exception e)
            {
                // A failure here is reported, and the Android call below still runs with whatever
                // Json holds.
                ShowToast.instance.ToAndroidClipBoard("E1 : " + e.Message);
            }
            try
            {
                AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass javacls = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
                javacls.CallStatic("TextEditActivity", currentActivity, Json);
            }
            catch (Exception e)
            {
                ShowToast.instance.ToAndroidClipBoard("E1 : " + e.Message);
            }
        }
        catch (Exception e)
        {
            ShowToast.instance.ToAndroidClipBoard("TextEdit" + e.Message);

        }

    }

    //Getting Response From Android When Length Of Text Is Fixed 
    public void ReturnTextResponce(string Data)
    {
        // EditText stays true until CallHomeFromAndroid, so every later restart reapplies this
        // JSON through GetAllData.
        StackHandler.Instance.EditText = true;
        StackHandler.Instance.TextResponce = Data;
        PlayThemeAnimation();
    }

    // Redirect To Music Selection Activty 
    public void GoingToChangeMusic()
    {
        try
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass javacls = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
            javacls.CallStatic("SongSelectActivity", currentActivity);
        }
        catch (Exception)
        {
        }
    }

    // Loading Theme Animation 
    public void PlayThemeAnimation()
    {
        // Clearing first means each restart replaces the old theme instance instead of adding
        // another beside it.
        ClearParent();
        StartCoroutine(PreviewAnimationStart());
    }

    // Loading Selected Image In List
    public void PhotosSelectedByUser()
    {
        // The previous selection's sprites and textures are released before the new photos load.
        foreach (Sprite old in SelectedImage)
        {
            // The texture is read from the sprite before the sprite is destroyed, so both objects
            // made by the last load are freed.
            Destroy(old.texture);
            Destroy(old);
        }
        SelectedImage.Clear();
        try
        {
            for (int i = 0; i < StackHandler.Instance.Card_splitPath.Length; i++)
            {
                // The 2x2 size is only a start; LoadImage resizes the texture to the decoded
                // image's dimensions.
                Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                byte[] fileData = File.ReadAllBytes(StackHandler.Instance.Card_splitPath[i]);
                tex.LoadImage(fileData);
                tex.Apply();
                // The sprite covers the whole texture and has its pivot at the centre.
                SelectedImage.Add(Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f)));

            }

        }
        catch (Exception e)
        {
            // A failing path stops the loop: sprites made before it stay in the list, later paths
            // are skipped, and the message goes to ToAndroidClipBoard.
            ShowToast.instance.ToAndroidClipBoard("loading" + e.Message);
        }
    }

    // Redirect To Video Exporing 
    public void SaveVideo()
    {
        // Exported is set before the scene change; SoundAdded sets it back to false.
        StackHandler.Instance.Exported = true;
        StartCoroutine(LoadYourAsyncScene());
    }

    IEnumerator LoadYourAsyncScene()
    {
        // Loads the scene at build index 2; the coroutine only waits for the load to finish and
        // does nothing after it.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(2);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    // Unpacking Data From Android Activity (Edited Text Array)
    private void GetAllData()
    {
        // TextResponce must hold TextData JSON. data.data needs at least as many entries as there
        // are name fields, or indexing throws.
        StackHandler.Instance.data = JsonUtility.FromJson<TextData>(StackHandler.Instance.TextResponce);
        if (StackHandler.Instance.VideoType == "3D")
        {
            for (int i = 0; i < CardImageLoop.instance.YourName_BDay_video.Length; i++)
            {
                CardImageLoop.instance.YourName_BDay_video[i].text = StackHandler.Instance.data.data[i];
            }
            // The JSON is parsed again before each group, so the date and month values come from
            // the received text.
            StackHandler.Instance.data = JsonUtility.FromJson<TextData>(StackHandler.Instance.TextResponce);
            for (int i = 0; i < CardImageLoop.instance.Date_Bday.Length; i++)
            {
                CardImageLoop.instance.Date_Bday[i].text = StackHandler.Instance.data.Bdate;
            }
            StackHandler.Instance.data = JsonUtility.FromJson<TextData>(StackHandler.Instance.TextResponce);
            for (int i = 0; i < CardImageLoop.instance.Month_Bday.Length; i++)
            {
                CardImageLoop.instance.Month_Bday[i].text = StackHandler.Instance.data.Bmonth;
            }

        }
        else
        {
            // Names in this branch use the data parsed at the top of the method.
            for (int i = 0; i < VideoImageLoop.instance.YourName_Slideshow_video.Length; i++)
            {
                VideoImageLoop.instance.YourName_Slideshow_video[i].text = StackHandler.Instance.data.data[i];
            }
            StackHandler.Instance.data = JsonUtility.FromJson<TextData>(StackHandler.Instance.TextResponce);

            for (int i = 0; i < VideoImageLoop.instance.Date_Bday_video.Length; i++)
            {
                VideoImageLoop.instance.Date_Bday_video[i].text = StackHandler.Instance.data.Bdate;
            }
            StackHandler.Instance.data = JsonUtility.FromJson<TextData>(StackHandler.Instance.TextResponce);

            for (int i = 0; i < VideoImageLoop.instance.Month_Bday_video.Length; i++)
            {
                VideoImageLoop.instance.Month_Bday_video[i].text = StackHandler.Instance.data.Bmonth;
            }
        }

    }

    public void AskForConfirmation()
    {

    }
    // Clearing Theme Object
    void ClearParent()
    {
        // The child named 'Loading' is the progress bar from CreateProgressbar and is kept.
        // Destroy takes effect at frame end, so the loop still visits every child.
        foreach (Transform child in PreviewParent.transform)
        {
            if (child.gameObject.name != "Loading")
            { Destroy(child.gameObject); }
        }
    }

    // Check Back Button / Escape Button Pressed 
    void Update()
    {
        // On Android, the back button arrives as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonPress();
        }

    }

    // Back Button Press To Unity 
    public void BackButtonPress()
    {
        // Only an empty stack leads home; with items on the stack, the press does nothing here.
        if (StackHandler.Instance.stack.Count > 0)
        {
        }
        else
        {
            CallHomeFromAndroid(false);
            Debug.Log("Quit Application");
        }
    }


    void ClearPreviousData()
    {
        // The progress bar goes under PreviewParent and is named 'Loading', so ClearParent keeps
        // it until the next preview destroys it.
        StackHandler.Instance.CreateProgressbar(PreviewParent, "Loading", "Loading...");
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass javacls = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
        javacls.CallStatic("AllChangeClear", currentActivity);
    }


    // Redirect To Home Layout With All New Category
    public void CallHomeFromAndroid(bool IsFrom)
    {
        // Clearing EditText and ThemeObject makes the next preview reload the bundle and fill in
        // today's date instead of edited text.
        StackHandler.Instance.EditText = false;
        StackHandler.Instance.ThemeObject = null;
        StackHandler.Instance.gameObject.GetComponent<AudioSource>().Stop();
        ResetData();
        // Android is asked to open home before the progress bar is created and before Android is
        // told to clear all changes.
        CallToAndroid(IsFrom);
        ClearPreviousData();

    }

    void CallToAndroid(bool IsFrom)
    {
        try
        {

            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass javacls = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
            // IsFrom and the three URLs are passed through unchanged; exceptions from the bridge
            // are swallowed.
            javacls.CallStatic("HomeActivity", currentActivity, IsFrom, StackHandler.Instance.CategoryURL, StackHandler.Instance.DataURL, StackHandler.Instance.DownloadURL);

        }
        catch (Exception)
        {
        }
    }
    // Default Re-Initialization 
    void ResetData()
    {
        // Removes every theme instance under PreviewParent except the Loading child.
        ClearParent();
    }
}
