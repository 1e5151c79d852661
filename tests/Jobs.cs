/*
 * Exercises the example's preview, photo, text, music, export, capture and home flows end to end
 * through Program's command line. Session rebuilds state per test: xUnit makes a new instance for
 * each test, whose constructor calls Program.Start and whose Dir holds the files that test writes.
 * Commands such as "PreviewHandler GetThemeData ..." name an object, a method and '?'-separated
 * arguments, and the text Run returns is matched for the java calls the scripts made. Photos are
 * built so that a sprite's width equals the photo's number, which lets Shown tell which photo sits
 * in which slot.
 */
using System;
using System.Buffers.Binary;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts keep their state in statics, as Unity's do: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene afresh for each test. Photo n is an n x n PNG header, all that the
/// size takes; a song is any readable file.
/// </summary>
public abstract class Session
{
    /// <summary>
    /// A fresh temporary directory per instance, so files from one test never collide with
    /// another's.
    /// </summary>
    protected readonly string Dir = Directory.CreateTempSubdirectory().FullName;

    protected Session() => Program.Start();

    protected static string Run(string line) => Program.Run(line);

    /// <summary>
    /// Writes the bytes under Dir and returns the full path, which tests pass straight into
    /// commands.
    /// </summary>
    protected string File(string name, byte[] bytes)
    {
        string path = Path.Combine(Dir, name);
        System.IO.File.WriteAllBytes(path, bytes);
        return path;
    }

    /// <summary>
    /// Joins the paths with '?', the argument separator; Photos(3) gives
    /// ".../1.png?.../2.png?.../3.png".
    /// </summary>
    protected string Photos(int count) => string.Join("?", Enumerable.Range(1, count).Select(n =>
    {
        var png = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
        // Width and height go big-endian at offsets 16 and 20, where the PNG IHDR chunk keeps
        // them, so photo n reads as n by n pixels.
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), n);
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(20), n);
        return File(n + ".png", png);
    }));

    protected string Song(string name = "song.wav") => File(name, new byte[] { 1, 2, 3 });

    /// <summary>
    /// Loads the 2D theme data, then plays the slideshow theme with a song; photos are returned
    /// only when asked for, so PlaySlideshow(0) leaves every slot empty.
    /// </summary>
    protected void PlaySlideshow(int photos)
    {
        // The 1280, 720 and 6 come back in SelectImage, and the 30 comes back as the rate in
        // initCapturing.
        Run("PreviewHandler GetThemeData 1280?720?6?2D?1?30");
        Run("PreviewHandler PlayPreviewAnimation themes/slideshow?Slideshow?" + Song());
        if (photos > 0) Run("PreviewHandler ReturnImagePath " + Photos(photos));
    }

    protected static VideoImageLoop Theme => VideoImageLoop.instance;
    protected static AudioSource Audio => StackHandler.Instance.GetComponent<AudioSource>();
    protected static string[] Children(Transform parent) => parent.Cast<Transform>().Select(t => t.name).ToArray();
    /// <summary>
    /// Yields the photo number in a slot, or 0 when the slot has no sprite.
    /// </summary>
    protected static int Shown(Image image) => image.sprite == null ? 0 : (int)image.sprite.rect.width;
}

public class Jobs : Session
{
    [Fact]
    public void ThemePreviewShowsTheSlideshowWithTodaysDateAndTheSong()
    {
        PlaySlideshow(0);
        // The clone is the first child under PreviewParent.
        Assert.Equal("Slideshow(Clone)", PreviewHandler.Instance.PreviewParent.GetChild(0).name);
        // With no text sent yet, the theme shows today's day, the invariant month name and the
        // default name.
        Assert.Equal(DateTime.Now.Day.ToString(), Theme.Date_Bday_video[0].text);
        Assert.Equal(CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month), Theme.Month_Bday_video[0].text);
        Assert.Equal("GalveTo", Theme.YourName_Slideshow_video[0].text);
        Assert.True(Audio.isPlaying);
        Assert.Equal("song.wav", Audio.clip.name);
        // The bundle is unloaded once its prefab is instantiated.
        Assert.Empty(AssetBundle.GetAllLoadedAssetBundles());
        // The progress bar is gone and the guide panel shows on the first play only.
        Run("PreviewHandler BackToUnity");
        Assert.False(PreviewHandler.Instance.IsImageSelect);
        Assert.Equal(new[] { "GuideObject" }, Children(PreviewHandler.Instance.LoadingParent));
        Assert.Equal(new[] { "Slideshow(Clone)" }, Children(PreviewHandler.Instance.PreviewParent));
    }

    [Fact]
    public void A3DThemeFillsTheCardTextsAndADirectPlayShowsABundleAsItIs()
    {
        // A 3D theme fills CardImageLoop's texts, not VideoImageLoop's.
        Run("PreviewHandler GetThemeData 1280?720?6?3D?0?45");
        Run("PreviewHandler PlayPreviewAnimation themes/card3d?Card3D?" + Song());
        Assert.Equal("GalveTo", CardImageLoop.instance.YourName_BDay_video[0].text);
        Assert.Equal(DateTime.Now.Day.ToString(), CardImageLoop.instance.Date_Bday[0].text);

        // A direct play takes no song; the new clone goes in front of the existing Card3D clone,
        // and its name text keeps the bundle's own "MidaVio" because no default name is written.
        Run("PreviewHandler DirectPlayAnimation themes/slideshow?Slideshow");
        Assert.Equal(new[] { "Slideshow(Clone)", "Card3D(Clone)" }, Children(PreviewHandler.Instance.PreviewParent));
        Assert.Equal("MidaVio", Theme.YourName_Slideshow_video[0].text);
        Assert.Empty(AssetBundle.GetAllLoadedAssetBundles());
    }

    [Fact]
    public void PhotosAreAskedForLoadedAndPutInTheSlots()
    {
        PlaySlideshow(0);
        // The request carries the width, height and photo count from GetThemeData.
        Assert.Contains("java.CallFromAndroid.SelectImage(currentActivity, 1280, 720, 6)", Run("PreviewHandler GoingToChangeImage"));
        Run("PreviewHandler ReturnImagePath " + Photos(6));
        Assert.True(PreviewHandler.Instance.IsImageSelect);
        // Six photos against four slots: the slots and their first children show photos 1 to 4 and
        // remImage keeps the 2 left over.
        Assert.Equal(new[] { 1, 2, 3, 4 }, Theme.VideoImg.Select(Shown));
        Assert.Equal(new[] { 1, 2, 3, 4 }, Theme.VideoImg.Select(i => Shown(i.transform.GetChild(0).GetComponent<Image>())));
        Assert.Equal(2, Theme.remImage);
        Assert.Single(Children(PreviewHandler.Instance.PreviewParent));
        // A new selection releases the previous one's sprites and textures.
        Sprite previous = PreviewHandler.Instance.SelectedImage[0];
        Run("PreviewHandler ReturnImagePath " + Photos(2));
        // Unity's overloaded == reports destroyed objects as null, so this checks that both the
        // sprite and its texture were destroyed.
        Assert.True(previous == null && previous.texture == null);
        // Two photos fill only the first two slots; the others are cleared to 0.
        Assert.Equal(new[] { 1, 2, 0, 0 }, Theme.VideoImg.Select(Shown));
    }

    [Fact]
    public void ArrangingAsksAndroidOnceThereArePhotos()
    {
        PlaySlideshow(0);
        // With no photos selected, arranging shows a toast instead of opening the swap screen.
        Assert.Contains("java.Toast.makeText(currentActivity, Please Select Images, 0)", Run("PreviewHandler GoingToArrangeImage"));
        Run("PreviewHandler ReturnImagePath " + Photos(2));
        Assert.Contains("java.CallFromAndroid.SwapImageActivity(currentActivity, 1)", Run("PreviewHandler GoingToArrangeImage"));
    }

    [Fact]
    public void TextIsSentToTheEditorAndItsAnswerFillsTheTheme()
    {
        PlaySlideshow(0);
        string month = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month);
        // The editor receives the current name, day and month as JSON.
        Assert.Contains("java.CallFromAndroid.TextEditActivity(currentActivity, {\"data\":[\"GalveTo\"],\"Bdate\":\"" + DateTime.Now.Day + "\",\"Bmonth\":\"" + month + "\"})",
            Run("PreviewHandler GoingToChangeText"));
        Run("PreviewHandler ReturnTextResponce {\"data\":[\"Anna\"],\"Bdate\":\"5\",\"Bmonth\":\"May\"}");
        Assert.Equal(new[] { "Anna", "5", "May" }, new[] { Theme.YourName_Slideshow_video[0].text, Theme.Date_Bday_video[0].text, Theme.Month_Bday_video[0].text });
    }

    [Fact]
    public void MusicIsChosenLoadedAndHandedBackToAndroid()
    {
        PlaySlideshow(0);
        Assert.Contains("java.CallFromAndroid.SongSelectActivity(currentActivity)", Run("PreviewHandler GoingToChangeMusic"));
        // Changing the song rebuilds the theme, so VideoImageLoop.instance becomes a new object.
        VideoImageLoop before = Theme;
        Run("StackHandler ReturnAudio " + Song("other.mp3"));
        Assert.Equal("other.mp3", Audio.clip.name);
        Assert.True(Audio.isPlaying);
        Assert.NotSame(before, Theme);

        // Only the "NiceAudio" status leads to video playback, loading scene 1 and clearing
        // ThemeObject; compare AnotherSongStatusLeavesThePreview.
        Assert.Contains("java.CallFromAndroid.VideoPlayActivity(currentActivity)", Run("StackHandler SoundAdded NiceAudio"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(StackHandler.Instance.ThemeObject);
    }

    [Fact]
    public void ExportLoadsTheExportSceneAndCaptureRecordsAndMergesTheSong()
    {
        // Saving before any theme plays marks the export and loads scene 2.
        Run("PreviewHandler SaveVideo");
        Assert.True(StackHandler.Instance.Exported);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);

        PlaySlideshow(0);
        Run("PreviewHandler FFMpegStatus ok");
        string start = Run("Main Camera StartCapturing");
        // Recordings are written under DCIM in the temp path; escaping lets the path sit inside
        // the regex.
        string dcim = Regex.Escape(Path.Combine(Path.GetTempPath(), "DCIM") + "/");
        // The \1 backreference makes startCapturing use the same mute file name that SongCrop was
        // given.
        Assert.Matches(@"java.Capturing.initCapturing\(1280, 720, 30, 3000\)\n.*\njava.CallFromAndroid.SongCrop\(currentActivity, 90, (mute_capturing__\d{6}_\d{6}.mp4), 1, .*song.wav, GalveTo_\d{6}_\d{6}.mp4\)\n"
            + "java.Capturing.startCapturing\\(" + dcim + @"\1\)\njava.Capturing.captureFrame\(\d+\)\n$", start);
        Assert.Contains("java.Capturing.stopCapturing()", Run("Main Camera StopCapturing"));
        // Seventy frames after stopping, the song is merged into the mute recording and the audio
        // stops.
        Assert.Contains("java.CallFromAndroid.AudioVideoMearge(currentActivity, mute_capturing_", Run("frames 70"));
        Assert.False(Audio.isPlaying);
        Assert.Matches(@"^java.Capturing.deleteFile\(" + dcim + @"GalveTo_\d{6}_\d{6}.mp4\)\n$", Run("Main Camera deletecap"));
    }

    [Fact]
    public void HomeIsCalledFromTheButtonsAndFromEscape()
    {
        // The same home call is made from the button and from Escape.
        string home = "java.CallFromAndroid.HomeActivity(currentActivity, false, http://localhost/category, http://localhost/data, http://localhost/download)";
        Assert.Contains(home, Run("HomeScreen CallToAndroid"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("java.CallFromAndroid.MyVideoCreation(currentActivity)", Run("HomeScreen VideoCreation"));
        Assert.Contains("java.CallFromAndroid.MenuActivity(currentActivity)", Run("HomeScreen MenuActivity"));

        PlaySlideshow(0);
        string escape = Run("key Escape");
        // Escape also clears all changes through Android, then PreviewParent keeps only its
        // Loading child and the audio and ThemeObject are released.
        Assert.Contains(home + "\njava.UnityPlayer.currentActivity\njava.CallFromAndroid.AllChangeClear(currentActivity)", escape);
        Assert.Equal(new[] { "Loading" }, Children(PreviewHandler.Instance.PreviewParent));
        Assert.False(Audio.isPlaying);
        Assert.Null(StackHandler.Instance.ThemeObject);
    }

    [Fact]
    public void TheStackTheProgressBarAndTheFirstStackHandlerStay()
    {
        StackHandler stack = StackHandler.Instance;
        GameObject a = new GameObject("a"), b = new GameObject("b");
        stack.Push(a);
        stack.Push(b);
        Assert.Same(b, stack.Peek());
        Assert.Same(b, stack.Pop());
        Assert.Same(a, stack.Pop());
        // Popping or peeking an empty stack returns null rather than throwing.
        Assert.Null(stack.Pop());
        Assert.Null(stack.Peek());

        Assert.Equal(new[] { "Loading" }, Children(PreviewHandler.Instance.LoadingParent));
        stack.DestoyProgressbar();
        // Unity destroys objects at the end of a frame, so the bar is gone only after one frame
        // runs.
        Run("frames 1");
        Assert.Empty(Children(PreviewHandler.Instance.LoadingParent));

        // A second StackHandler does not replace the first as Instance.
        new GameObject("second").AddComponent<StackHandler>();
        Assert.Same(stack, StackHandler.Instance);
    }

    [Fact]
    public void TheCameraRendersIntoAScreenSizedTextureThatThePreviewShows()
    {
        Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // The preview RawImage shows exactly what the main camera renders.
        Assert.Same(camera.targetTexture, GameObject.Find("Preview").GetComponent<RawImage>().texture);
        Assert.Equal((1280, 720), (camera.targetTexture.width, camera.targetTexture.height));
    }

    [Fact]
    public void TheTextMeshProLabelFollowsItsText()
    {
        PlaySlideshow(0);
        Theme.YourName_Slideshow_video[0].text = "Mia";
        // The label copies its text during a frame update, so one frame must pass.
        Run("frames 1");
        Assert.Equal("Mia", GameObject.Find("NameLabel").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void TheGuidePanelsButtonRemovesIt()
    {
        PlaySlideshow(0);
        Run("GuideObject DestroyGuidePanel");
        Assert.Null(GameObject.Find("GuideObject"));
    }
}
