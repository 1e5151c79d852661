/*
 * Destroys its own GameObject when DestroyGuidePanel is called.
 */
using UnityEngine;

public class DestroyGuide : MonoBehaviour 
{

	public void DestroyGuidePanel()
	{
		Destroy(gameObject);
	}
}
