using UnityEngine;

/// <summary>
/// int형 변수 3개를 가지고 있는 monoBehavior
/// </summary>
[System.Serializable]
public class Int3Mono : MonoBehaviour {
	
	/// <summary>
	/// Public fields on a MonoBehaviour, so Unity serializes them and shows them in the Inspector.
	/// </summary>
	public int x;
	public int y;
	public int z;
}
