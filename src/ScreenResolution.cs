/*
 * In Awake, renders the main camera into a screen-sized render texture with a 24-bit depth buffer
 * and shows it on a RawImage.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScreenResolution : MonoBehaviour
{
    public Camera MainCamera;
    public RawImage PreviewProjector;
    void Awake()
    {
        Debug.Log("Screen w : " + Screen.width + " : H : " + Screen.height);
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        MainCamera.targetTexture = rt;
        PreviewProjector.texture = rt;
    }

}
