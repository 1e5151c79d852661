/*
 * Keeps one persistent object holding the state shared by the preview scene, other scenes and
 * Android callbacks: theme paths, size and type, edited texts, the cached theme prefab and the
 * current audio clip. PreviewHandler writes most of these fields and reads them back when it
 * rebuilds the preview. Audio is loaded from local files through WWW coroutines and played on this
 * object's AudioSource, which must be attached. The object also creates and destroys a tracked
 * progress bar and wraps a Stack of GameObjects with empty-safe Pop and Peek.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class StackHandler : MonoBehaviour
{

    public static StackHandler Instance;
    /// <summary>
    /// JSON text from the Android editor, parsed by PreviewHandler.GetAllData while EditText is
    /// true.
    /// </summary>
    [HideInInspector]
    public string TextResponce;
    [HideInInspector]
    public string SDCardorDefalt = "0";
    [HideInInspector]
    public bool EditText;

    [HideInInspector]
    public string Name;
    [HideInInspector]
    public int Date;
    [HideInInspector]
    public int Month;

    [HideInInspector]
    public string AnimationURl;
    [HideInInspector]
    public string PrefabName;


    /// <summary>
    /// Image file paths from the last Android pick, in the order they were sent.
    /// </summary>
    public string[] Card_splitPath;

    [HideInInspector]
    public string VideoType;
    [HideInInspector]
    public int Width;
    [HideInInspector]
    public int Hight;
    [HideInInspector]
    public int TotalImage;
    [HideInInspector]
    public string AudioPath;
    [HideInInspector]
    public string TotalThemeMinite;
    [HideInInspector]
    public string TotalThemeTime;

    /// <summary>
    /// Cached theme prefab; null makes PreviewHandler reload it from AnimationURl.
    /// </summary>
    [HideInInspector]
    public GameObject ThemeObject;

    /// <summary>
    /// Last clip loaded by AudioPlay or ReturnAudio; PlayDefaultAudio replays it.
    /// </summary>
    [HideInInspector]
    public AudioClip audioClip;

    [HideInInspector]
    public bool Exported = false;

    [HideInInspector]
    public bool DefaultPreview = false;

    [HideInInspector]
    public bool From;

    public string CategoryURL, DataURL, DownloadURL;
    private GameObject Loading;

    public Stack<GameObject> stack = new Stack<GameObject>();
    public TextData data;

    void Awake()
    {
        // Only the first instance claims Instance and is kept across scene loads.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    // Play Music 
    public void ReturnAudio(string musicPath)
    {
        this.gameObject.GetComponent<AudioSource>().Stop();
        SDCardorDefalt = "1";
        AudioPath = musicPath;
        // Unlike AudioPlay, this does not call Play. The theme restart in WaitForLoadMusic plays
        // the clip, through PlayDefaultAudio when a prefab is cached or through AudioPlay with the
        // path just set.
        StartCoroutine(WaitForLoadMusic(musicPath));
    }

    IEnumerator WaitForLoadMusic(string musicDir)
    {
        var audioLoader = new WWW("file://" + musicDir);
        while (!audioLoader.isDone)
        {
            yield return null;
        }
        try
        {
            // An exception here skips the rest of the block, including the theme restart.
            audioClip = audioLoader.GetAudioClip(false);
            gameObject.GetComponent<AudioSource>().clip = audioClip;
            PreviewHandler.Instance.PlayThemeAnimation();
        }
        catch (Exception)
        {
        }

    }

    // Play Music 
    public void AudioPlay(string musicPath)
    {
        this.gameObject.GetComponent<AudioSource>().Stop();
        SDCardorDefalt = "1";
        AudioPath = musicPath;
        StartCoroutine(DownloadPlaylist(musicPath));
    }

    IEnumerator DownloadPlaylist(string musicDir)
    {
        var audioLoader = new WWW("file://" + musicDir);
        while (!audioLoader.isDone)
        {
            yield return null;
        }
        try
        {
            audioClip = audioLoader.GetAudioClip(false);
            gameObject.GetComponent<AudioSource>().clip = audioClip;
            // Unlike WaitForLoadMusic, this plays the clip at once and does not restart the theme.
            gameObject.GetComponent<AudioSource>().Play();
        }
        catch (Exception)
        {
        }

    }
    public void PlayDefaultAudio()
    {
        this.gameObject.GetComponent<AudioSource>().Stop();
        gameObject.GetComponent<AudioSource>().clip = audioClip;
        gameObject.GetComponent<AudioSource>().Play();
    }

    //Song Selection Status
    public void SoundAdded(string Status)
    {
        // Only the exact status 'NiceAudio' acts; clearing ThemeObject forces the theme to reload
        // from its bundle next time.
        if (Status == "NiceAudio")
        {
            ThemeObject = null;
            Exported = false;
            From = true;
            GoToHome();
            // The coroutine keeps running through the scene load because this object is
            // DontDestroyOnLoad.
            StartCoroutine(PlayTheme());
        }
    }

    // Redirect To Home Layout From Start Exporting Frame Sequence 
    void GoToHome()
    {
        SceneManager.LoadScene(1);
    }

    // Play Theme In Video Scene From Android Activity (Unity Issue)
    IEnumerator PlayTheme()
    {
        // Waiting zero seconds resumes on a later frame, after the scene load requested just
        // before.
        yield return new WaitForSeconds(0);
        try
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass javacls = new AndroidJavaClass("com.example.selrara.CallFromAndroid");
            javacls.CallStatic("VideoPlayActivity", currentActivity);
        }
        catch (Exception)
        {
        }
    }


    // Create Progressbar Instance
    public void CreateProgressbar(Transform Parent, string Name, string Status)
    {
        // Loads the prefab named Name from Resources and names the instance 'Loading', which
        // ClearParent skips; only the latest bar is tracked, so an earlier one loses its
        // reference.
        Loading = Instantiate((GameObject)Resources.Load(Name), new Vector3(0, 0, 0), Quaternion.identity);
        Loading.transform.SetParent(Parent, false);
        Loading.name = "Loading";

    }

    // Destroy progressbar instance
    public void DestoyProgressbar()
    {
        // The null check makes a second call do nothing.
        if (Loading != null) { Destroy(Loading); }
    }

    public void Push(GameObject obj)//  To add item on the top of stack.  
    {
        stack.Push(obj);
    }

    public GameObject Pop() //  To remove the item on the top of stack.  
    {
        GameObject item = null;
        // An empty stack logs a message and returns null instead of letting Stack.Pop throw.
        if (stack.Count == 0)
            Debug.Log("Stack Is Empty");
        else
            item = stack.Pop();
        return item;

    }
    public GameObject Peek() // To see the item on the top of stack.  
    {
        GameObject item = null;
        // Handles an empty stack the same way as Pop.
        if (stack.Count == 0)
            Debug.Log("Stack Is Empty");
        else
            item = stack.Peek();
        return item;
    }
}
