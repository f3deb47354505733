using UnityEngine;

/// <summary>
/// V2 Array.
/// </summary>
public class V2Array : DataItem {
	
	/// <summary>
	/// vector2 예를 들어 UV array
	/// </summary>
	public Vector2 [] x;
	
	public V2Array ()
	{
		
	}
	
	public V2Array (int length)
	{
		x = new Vector2[length];
	}
	
	/// <summary>
	/// Keeps the passed array itself, so writes through the indexer change the caller's array.
	/// </summary>
	public V2Array (Vector2 [] inValue)
	{
		x = inValue;
	}
	
	public Vector2 this [int pos] {
		get {
			return x [pos];
		}
		set {
			this.x [pos] = value;
		}
	}
}
