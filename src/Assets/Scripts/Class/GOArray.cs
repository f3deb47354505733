using UnityEngine;

/// <summary>
/// GameObject Array
/// </summary>
public class GOArray : DataItem {
	public GameObject [] x;
	public int counter;
	/// <summary>
	/// Leaves x null and counter at 0; x must be assigned before use.
	/// </summary>
	public GOArray ()
	{
		
	}
}
