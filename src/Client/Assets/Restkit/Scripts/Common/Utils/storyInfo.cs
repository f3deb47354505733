/// <summary>
/// Pairs a sprite name with a Vector3 offset, copied by value.
/// </summary>
public struct storyInfo { 
	public string extraSpriteName;
	public UnityEngine.Vector3 offset;
}
