using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on 3D themes and holds the texts that PreviewHandler fills.
/// </summary>
public class CardImageLoop : MonoBehaviour
{
    public static CardImageLoop instance;
    public Text[] YourName_BDay_video;
    public Text[] Date_Bday;
    public Text[] Month_Bday;

    void Awake()
    {
        instance = this;
    }
}
