/*
 * Each frame, copies a UI Text's content into the TextMeshProUGUI on this object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class CopyTextMesh : MonoBehaviour {
    
    public Text simpleText;                 

    void LateUpdate()
    {
        GetComponent<TextMeshProUGUI>().text = simpleText.text.ToString();
    }
}
