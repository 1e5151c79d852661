// The start: a console host that plays Unity's and the Android side's part for the scripts. It builds
// the preview scene, its prefabs and two theme bundles in code, runs one frame, then takes one command
// a line from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the preview scene, the Resources prefabs and the theme bundles hold.
/// </summary>
public static class PreviewScene
{
    public const string SlideshowBundle = "themes/slideshow", CardBundle = "themes/card3d";
    public static readonly List<GameObject> Roots = new List<GameObject>();

    public static void Build()
    {
        Engine.Reset();
        Roots.Clear();
        // Assets sit under an inactive object: their scripts wake only in the copies.
        var assets = new GameObject("Assets");
        assets.SetActive(false);
        GameObject loading = Child(assets, "Loading");
        loading.AddComponent<Image>();
        Resources.Add("Loading", loading);
        GameObject guide = Child(assets, "Guide Panel");
        guide.AddComponent<DestroyGuide>();
        Resources.Add("Guide Panel", guide);
        AssetBundle.Add(SlideshowBundle, Slideshow(Child(assets, "Slideshow")));
        AssetBundle.Add(CardBundle, Card(Child(assets, "Card3D")));

        StackHandler stack = Root("StackHandler").AddComponent<StackHandler>();
        stack.gameObject.AddComponent<AudioSource>();
        stack.CategoryURL = "http://localhost/category";
        stack.DataURL = "http://localhost/data";
        stack.DownloadURL = "http://localhost/download";
        Root("ShowToast").AddComponent<ShowToast>();
        GameObject preview = Root("PreviewHandler");
        PreviewHandler handler = preview.AddComponent<PreviewHandler>();
        handler.PreviewParent = Child(preview, "PreviewParent").transform;
        handler.LoadingParent = Child(preview, "LoadingParent").transform;
        GameObject camera = Root("Main Camera");
        ScreenResolution resolution = camera.AddComponent<ScreenResolution>();
        resolution.MainCamera = camera.AddComponent<Camera>();
        camera.AddComponent<Capture>();
        resolution.PreviewProjector = Child(camera, "Preview").AddComponent<RawImage>();
        Root("HomeScreen").AddComponent<HomeScreen>();
        // Loading the scene wakes what it holds.
        foreach (GameObject root in Roots) root.SetActive(true);
    }

    static GameObject Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        Roots.Add(root);
        return root;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    // A text with a TextMeshPro label that follows it.
    static Text[] Label(GameObject parent, string name, string text)
    {
        Text simple = Child(parent, name).AddComponent<Text>();
        simple.text = text;
        GameObject label = Child(simple.gameObject, name + "Label");
        label.AddComponent<TextMeshProUGUI>();
        label.AddComponent<CopyTextMesh>().simpleText = simple;
        return new[] { simple };
    }

    static GameObject Slideshow(GameObject theme)
    {
        VideoImageLoop loop = theme.AddComponent<VideoImageLoop>();
        loop.MainpreviewAnim = theme.AddComponent<Animator>();
        theme.AddComponent<Anim_event>();
        loop.bgImage = Child(theme, "Background").AddComponent<Image>();
        loop.fadeImg = Child(theme, "Fade").AddComponent<Image>();
        loop.VideoImg = new Image[4];
        for (int i = 0; i < loop.VideoImg.Length; i++)
        {
            loop.VideoImg[i] = Child(theme, "Photo" + (i + 1)).AddComponent<Image>();
            Child(loop.VideoImg[i].gameObject, "Frame").AddComponent<Image>();
        }
        loop.YourName_Slideshow_video = Label(theme, "Name", "MidaVio");
        loop.Date_Bday_video = Label(theme, "Date", "1");
        loop.Month_Bday_video = Label(theme, "Month", "January");
        return theme;
    }

    static GameObject Card(GameObject theme)
    {
        CardImageLoop loop = theme.AddComponent<CardImageLoop>();
        loop.YourName_BDay_video = Label(theme, "Name", "MidaVios");
        loop.Date_Bday = Label(theme, "Date", "1");
        loop.Month_Bday = Label(theme, "Month", "January");
        return theme;
    }
}

public static class Program
{
    static int seen;

    public static void Main()
    {
        Console.Write(Start());
        string line;
        while ((line = Console.ReadLine()) != null) Console.Write(Run(line));
    }

    // Builds the scene and runs its first frame, so that every Start has run.
    public static string Start()
    {
        PreviewScene.Build();
        seen = 0;
        return Run("frames 1");
    }

    /// <summary>
    /// Does one command, runs one frame (or N for "frames N") and answers what it printed with the
    /// Java calls made since the command before.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ');
        var output = new StringBuilder();
        int frames = 1;
        if (words[0] == "frames") frames = int.Parse(words[1]);
        else if (words[0] == "key") Input.Press(Enum.Parse<KeyCode>(words[1]));
        else if (words[0] == "screen") output.Append(Show());
        else if (!Send(line)) output.AppendLine("no such object: " + line);
        for (; frames > 0; frames--) Engine.Frame();
        foreach (string call in Java.Log.Skip(seen)) output.AppendLine(call);
        seen = Java.Log.Count;
        return output.ToString();
    }

    // "OBJECT METHOD [ARGUMENT]": the object's name may hold spaces, the argument too.
    static bool Send(string line)
    {
        for (int i = line.IndexOf(' '); i > 0; i = line.IndexOf(' ', i + 1))
        {
            GameObject target = GameObject.Find(line.Substring(0, i));
            if (target == null) continue;
            string[] message = line.Substring(i + 1).Split(' ', 2);
            if (message.Length == 1) target.SendMessage(message[0]);
            else target.SendMessage(message[0], message[1]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The scene tree: each object with its texts, image and texture sizes, Animator flags set and
    /// song.
    /// </summary>
    public static string Show()
    {
        var tree = new StringBuilder("scene " + SceneManager.GetActiveScene().buildIndex + "\n");
        void Add(GameObject o, string indent)
        {
            tree.Append(indent + o.name);
            if (o.GetComponent<Text>() is Text text) tree.Append(" text \"" + text.text + "\"");
            if (o.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI label) tree.Append(" label \"" + label.text + "\"");
            if (o.GetComponent<Image>()?.sprite is Sprite sprite) tree.Append(" image " + sprite.rect.width + "x" + sprite.rect.height);
            if (o.GetComponent<RawImage>()?.texture is Texture texture) tree.Append(" texture " + texture.width + "x" + texture.height);
            if (o.GetComponent<Animator>() is Animator animator)
                foreach (string flag in new[] { "isLoop", "isFade", "isFinish" }.Where(animator.GetBool)) tree.Append(" " + flag);
            if (o.GetComponent<AudioSource>() is AudioSource audio)
                tree.Append(" song " + (audio.clip == null ? "none" : audio.clip.name) + (audio.isPlaying ? " playing" : " stopped"));
            tree.Append('\n');
            foreach (Transform child in o.transform) Add(child.gameObject, indent + "  ");
        }
        foreach (GameObject root in PreviewScene.Roots.Where(r => r != null)) Add(root, "");
        return tree.ToString();
    }
}
