using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on slideshow themes and holds the photo slots, images and texts that Anim_event and
/// PreviewHandler fill.
/// </summary>
public class VideoImageLoop : MonoBehaviour
{
    public static VideoImageLoop instance;
    public Animator MainpreviewAnim;
    public Image bgImage;
    public Image fadeImg;
    public Image[] VideoImg;
    public int remImage;
    public Text[] YourName_Slideshow_video;
    public Text[] Date_Bday_video;
    public Text[] Month_Bday_video;

    void Awake()
    {
        instance = this;
        if (PreviewHandler.Instance.IsImageSelect)
        {
            // The first batch goes in the slots and their child images; remImage counts the photos
            // left after it, which Anim_event.CheckImageCount shows batch by batch.
            for (int z = 0; z < VideoImg.Length && z < PreviewHandler.Instance.SelectedImage.Count; z++)
            {
                VideoImg[z].sprite = PreviewHandler.Instance.SelectedImage[z];
                for (int b = 0; b < VideoImg[z].transform.childCount; b++)
                {
                    VideoImg[z].transform.GetChild(b).GetComponent<Image>().sprite = PreviewHandler.Instance.SelectedImage[z];
                }
            }
            remImage = System.Math.Max(0, PreviewHandler.Instance.SelectedImage.Count - VideoImg.Length);
        }
    }
}
