/*
 * Checks the slideshow's batching, the recording loop and how bad input is handled, all through
 * the same Session commands. The slideshow has four slots; each Animator event pair advances one
 * photo, and after a batch of four the slots are refilled from the next photos. A last batch that
 * fills all four slots ends with isFinish, while a partial batch or fewer photos than slots ends
 * with isFade. Recording tests count captureFrame calls across frames and check when the song is
 * merged or reported.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SlideshowBatches : Session
{
    static Animator Animator => Theme.MainpreviewAnim;
    static int[] Slots => Theme.VideoImg.Select(Shown).ToArray();

    // The preview Animator's events, once a photo.
    static void Events(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Run("Slideshow(Clone) CheckImageCount");
            Run("Slideshow(Clone) BGChange");
        }
    }

    [Fact]
    public void SeveralBatchesRefillTheSlotsAndAPartialLastOneFadesFromItsLastPhoto()
    {
        // Ten photos: the first four events move to batch 5 to 8, leaving 2 in remImage, and the
        // background shows the first photo of the new batch.
        PlaySlideshow(10);
        Events(4);
        Assert.Equal(new[] { 5, 6, 7, 8 }, Slots);
        Assert.Equal(new[] { 5, 6, 7, 8 }, Theme.VideoImg.Select(i => Shown(i.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>())));
        Assert.Equal(2, Theme.remImage);
        Assert.Equal(5, Shown(Theme.bgImage));
        Events(4);
        // The last batch has two photos, so only the first two slots change and photos 7 and 8
        // stay; the fade image holds photo 10.
        Assert.Equal(new[] { 9, 10, 7, 8 }, Slots);
        Assert.Equal(10, Shown(Theme.fadeImg));
        Events(1);
        Assert.False(Animator.GetBool("isFade"));
        // The tenth event, the second of the final two, sets isFade; the ninth does not.
        Events(1);
        Assert.True(Animator.GetBool("isFade"));
        Assert.False(Animator.GetBool("isFinish"));
    }

    [Fact]
    public void AFullLastBatchFinishes()
    {
        // Eight photos make two full batches, so the end is isFinish with photo 8 on the fade
        // image.
        PlaySlideshow(8);
        Events(8);
        Assert.Equal(new[] { 5, 6, 7, 8 }, Slots);
        Assert.Equal(8, Shown(Theme.fadeImg));
        Assert.True(Animator.GetBool("isFinish"));
        Assert.False(Animator.GetBool("isFade"));
    }

    [Fact]
    public void PhotosFillingExactlyOneBatchFinish()
    {
        // Four photos: the fourth event finishes, no photos remain and the fade image stays empty.
        PlaySlideshow(4);
        Events(3);
        Assert.False(Animator.GetBool("isFinish"));
        Events(1);
        Assert.Equal(new[] { 1, 2, 3, 4 }, Slots);
        Assert.Equal(0, Theme.remImage);
        Assert.Equal(0, Shown(Theme.fadeImg));
        Assert.True(Animator.GetBool("isFinish"));
        Assert.False(Animator.GetBool("isFade"));
    }

    [Fact]
    public void FewerPhotosThanSlotsFade()
    {
        // Three photos leave the fourth slot empty and fade after the third event.
        PlaySlideshow(3);
        Assert.Equal(new[] { 1, 2, 3, 0 }, Slots);
        Events(3);
        Assert.True(Animator.GetBool("isFade"));
        Assert.False(Animator.GetBool("isFinish"));
    }

    [Fact]
    public void TheLoopRestartsFromTheFirstPhotoAndEndsAtOnceWithoutPhotos()
    {
        // With no photos, restarting the loop finishes at once.
        PlaySlideshow(0);
        Run("Slideshow(Clone) DefaultImagePreview");
        Assert.True(Animator.GetBool("isFinish"));

        Run("PreviewHandler ReturnImagePath " + Photos(6));
        Run("Slideshow(Clone) DefaultImagePreview");
        Assert.False(Animator.GetBool("isFinish"));
        // After two photos, falseValue brings the background back to photo 1.
        Events(2);
        Run("Slideshow(Clone) falseValue");
        Assert.Equal(1, Shown(Theme.bgImage));
        Run("Slideshow(Clone) isVideoFinish");
        Assert.True(Animator.GetBool("isFinish"));
    }
}

public class Recording : Session
{
    [Fact]
    public void FramesAreTakenOnThe30PerSecondGridWhileRecordingOnly()
    {
        PlaySlideshow(0);
        // The start call's own capture plus 59 more frames give 30 captures across 60 frames.
        string recorded = Run("Main Camera StartCapturing") + Run("frames 59");
        Assert.Equal(30, Regex.Matches(recorded, "captureFrame").Count);
        // Once stopped, frames no longer capture.
        Assert.DoesNotContain("captureFrame", Run("Main Camera StopCapturing") + Run("frames 10"));
    }

    [Fact]
    public void WithoutTheLibraryLoadedTheSongIsNotMergedButReported()
    {
        PlaySlideshow(0);
        Run("PreviewHandler FFMpegStatus failed");
        Run("Main Camera StartCapturing");
        Run("Main Camera StopCapturing");
        // Fifty frames after stopping the song still plays; by twenty more the outcome is
        // reported.
        Run("frames 50");
        Assert.True(Audio.isPlaying);
        string after = Run("frames 20");
        Assert.Contains("java.ClipData.newPlainText(text, Oops Audio Not Added, Because Lib Not Load)", after);
        Assert.DoesNotContain("AudioVideoMearge", after);
        Assert.False(Audio.isPlaying);
    }
}

public class Mistakes : Session
{
    [Fact]
    public void AMissingPhotoIsReportedAndThePhotosBeforeItStay()
    {
        PlaySlideshow(0);
        // Replace puts the missing file between the two photos:
        // ".../1.png?.../missing.png?.../2.png"; loading stops at the missing one, so only photo 1
        // is kept.
        string output = Run("PreviewHandler ReturnImagePath " + Photos(2).Replace("?", "?" + Path.Combine(Dir, "missing.png") + "?"));
        Assert.Contains("java.ClipData.newPlainText(text, loading", output);
        Assert.Single(PreviewHandler.Instance.SelectedImage);
        Assert.Equal(new[] { 1, 0, 0, 0 }, Theme.VideoImg.Select(Shown));
    }

    [Fact]
    public void AnotherSongStatusLeavesThePreview()
    {
        PlaySlideshow(0);
        // Any status other than "NiceAudio" keeps the theme and returns to scene 0.
        Assert.DoesNotContain("VideoPlayActivity", Run("StackHandler SoundAdded Cancelled") + Run("frames 1"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(StackHandler.Instance.ThemeObject);
    }

    [Fact]
    public void EscapeWithPagesOnTheStackStaysInThePreview()
    {
        PlaySlideshow(0);
        // A page on the stack makes Escape handle it instead of going home.
        StackHandler.Instance.Push(new GameObject("page"));
        Assert.DoesNotContain("HomeActivity", Run("key Escape"));
        Assert.Equal(new[] { "Slideshow(Clone)" }, Children(PreviewHandler.Instance.PreviewParent));
    }
}
