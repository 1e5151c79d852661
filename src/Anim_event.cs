/*
 * Drives a slideshow preview by setting Animator flags on this object and on
 * VideoImageLoop.instance.MainpreviewAnim, and by loading sprites from
 * PreviewHandler.Instance.SelectedImage into the VideoImg slots one batch at a time.
 * CheckImageCount advances totalImage and cntImageCount together on each call. BGChange reads
 * totalImage to choose the background, and falseValue resets the flags and the background to the
 * first image. Most failures are caught and discarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class Anim_event : MonoBehaviour 
{
	/// <summary>
	/// Set once the last, partial batch has been loaded; it stops further batch loads and enables
	/// the third check in CheckImageCount.
	/// </summary>
	bool isAnimationFinish;
	/// <summary>
	/// Counts calls within the current batch. When a batch loads or a flag is raised it is reset to
	/// 0, then the closing increment brings it to 1.
	/// </summary>
	int cntImageCount = 1;
	/// <summary>
	/// A 1-based count of images shown so far: SelectedImage[totalImage-1] is the current image and
	/// SelectedImage[totalImage+z] fills slot z of the next batch.
	/// </summary>
	int totalImage = 1;

	public void falseValue()
	{
		try
		{
			VideoImageLoop.instance.MainpreviewAnim.SetBool ("isLoop", false);
			VideoImageLoop.instance.MainpreviewAnim.SetBool ("isFade", false);
			VideoImageLoop.instance.MainpreviewAnim.SetBool ("isFinish", false);
			isAnimationFinish = false;
			
			// Restarting at 1 makes index totalImage-1 equal 0, the first selected image.
			totalImage = 1;

			VideoImageLoop.instance.bgImage.color=new Color32 (50, 50, 50, 255);
			VideoImageLoop.instance.bgImage.sprite = PreviewHandler.Instance.SelectedImage [totalImage-1];
		}
		catch (System.Exception ex)
		{
		}
	}

	public void DefaultImagePreview()
	{
		try
		{
			if (!PreviewHandler.Instance.IsImageSelect)
			{
				GetComponent<Animator>().SetBool("isFinish", true);
			}
		}
		catch (System.Exception ex)
		{
		}
	}

	/// <summary>
	/// Takes effect only when images were selected. Each call counts one step, and every
	/// VideoImg.Length steps it loads the next batch of sprites.
	/// </summary>
	public void CheckImageCount()
	{
		if (PreviewHandler.Instance.IsImageSelect)
		{
			try
			{
				// Example with 4 slots, 10 images and remImage 6: the 4th call loads images 4 to 7
				// and leaves remImage at 2. The 8th call loads images 8 and 9 into slots 0 and 1
				// and marks the end. The 10th call then reaches the third check and sets isFade.
				if (PreviewHandler.Instance.SelectedImage.Count > VideoImageLoop.instance.VideoImg.Length && !isAnimationFinish && VideoImageLoop.instance.VideoImg.Length == cntImageCount)
				{
					if (VideoImageLoop.instance.remImage > VideoImageLoop.instance.VideoImg.Length)
					{
						for (int z = 0; z < VideoImageLoop.instance.VideoImg.Length; z++)  // single loop...
						{
							// Collapses the slot to zero size; the animation presumably grows it
							// back.
							VideoImageLoop.instance.VideoImg[z].rectTransform.sizeDelta = new Vector2(0, 0);
							VideoImageLoop.instance.VideoImg[z].GetComponent<Image>().sprite = PreviewHandler.Instance.SelectedImage[totalImage + z];
							// Child images mirror the slot's sprite.
							if (VideoImageLoop.instance.VideoImg[z].transform.GetChildCount() > 0)
							{
								for (int b = 0; b < VideoImageLoop.instance.VideoImg[z].transform.GetChildCount(); b++)
								{
									VideoImageLoop.instance.VideoImg[z].transform.GetChild(b).GetComponent<Image>().sprite = PreviewHandler.Instance.SelectedImage[totalImage + z];
								}
							}
						}
						// Counts this full batch off the images still to show.
						VideoImageLoop.instance.remImage -= VideoImageLoop.instance.VideoImg.Length;
					}
					else
					{
						// Only the first remImage slots are refilled; later slots keep their
						// earlier sprites.
						for (int z = 0; z < VideoImageLoop.instance.remImage; z++) // final single loop remaining image..
						{
							VideoImageLoop.instance.VideoImg[z].rectTransform.sizeDelta = new Vector2(0, 0);
							VideoImageLoop.instance.VideoImg[z].GetComponent<Image>().sprite = PreviewHandler.Instance.SelectedImage[totalImage + z];
							isAnimationFinish = true;
							if (VideoImageLoop.instance.VideoImg[z].transform.GetChildCount() > 0)
							{
								for (int b = 0; b < VideoImageLoop.instance.VideoImg[z].transform.GetChildCount(); b++)
								{
									VideoImageLoop.instance.VideoImg[z].transform.GetChild(b).GetComponent<Image>().sprite = PreviewHandler.Instance.SelectedImage[totalImage + z];
								}
							}
						}
						// The fade image takes the sprite of the last slot actually filled, at
						// index remImage-1.
						VideoImageLoop.instance.fadeImg.GetComponent<Image>().sprite = VideoImageLoop.instance.VideoImg[VideoImageLoop.instance.remImage - 1].GetComponent<Image>().sprite;
						if (VideoImageLoop.instance.fadeImg.transform.childCount > 0)
						{
							for (int b = 0; b < VideoImageLoop.instance.fadeImg.transform.childCount; b++)
							{
								VideoImageLoop.instance.fadeImg.transform.GetChild(b).GetComponent<Image>().sprite = VideoImageLoop.instance.VideoImg[VideoImageLoop.instance.remImage - 1].GetComponent<Image>().sprite;
							}
						}
					}
					cntImageCount = 0;
				}
			}
			catch (System.Exception ex)
			{
			}
			try
			{

				// Reached only when every selected image fits in the slots, because otherwise
				// cntImageCount resets at VideoImg.Length first. With 3 images and 4 slots the 3rd
				// call sets isFade; with exactly 4 it sets isFinish.
				if (cntImageCount == PreviewHandler.Instance.SelectedImage.Count)
				{


					if (PreviewHandler.Instance.SelectedImage.Count == VideoImageLoop.instance.VideoImg.Length)
					{
						GetComponent<Animator>().SetBool("isFinish", true);
					}
					else
					{
						GetComponent<Animator>().SetBool("isFade", true);
					}

					cntImageCount = 0;
				}
			}
			catch (System.Exception ex)
			{
			}
			try
			{
				// Fires after the final partial batch once cntImageCount has climbed back to
				// remImage.
				if(isAnimationFinish && VideoImageLoop.instance.remImage== cntImageCount)
				{
					if (VideoImageLoop.instance.remImage == VideoImageLoop.instance.VideoImg.Length)
					{
						GetComponent<Animator>().SetBool("isFinish", true);
					}
					else
					{
						GetComponent<Animator>().SetBool("isFade", true);
					}

					cntImageCount = 0;
				}
			}
			catch (System.Exception ex)
			{
			}
			// Both counters advance even when the checks above threw.
			totalImage++;
			cntImageCount++;
		}
		
	}
	public void BGChange()
	{
		try
		{
			if (PreviewHandler.Instance.IsImageSelect)
			{
				// Shows the image that matches the current value of totalImage.
				VideoImageLoop.instance.bgImage.sprite = PreviewHandler.Instance.SelectedImage[totalImage-1];
			}
		}
		catch (System.Exception ex)
		{
		}
	}
	/// <summary>
	/// Sets isFinish without checking whether images were selected.
	/// </summary>
	public void isVideoFinish()
	{
		try
		{
			GetComponent<Animator>().SetBool("isFinish", true);
		}
		catch (System.Exception ex)
		{
		}
	}
}
