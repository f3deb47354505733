using UnityEngine;

// The game's MonoBehaviour base for widgets and views: shows or hides its whole object.
public class iMonoBehaviour : MonoBehaviour
{
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
