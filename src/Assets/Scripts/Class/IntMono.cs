using UnityEngine;

/// <summary>
/// int형 변수를 1개 가지고 있는 monoBehavior
/// </summary>
[System.Serializable]
public class IntMono : MonoBehaviour {
	
	/// <summary>
	/// Public field, so Unity serializes it and shows it in the Inspector.
	/// </summary>
	public int x;
}
