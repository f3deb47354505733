/*
 * Wraps a DataItem array as a DataItem itself, with an indexer reaching into it.
 */
using UnityEngine;

/// <summary>
/// Data Array
/// </summary>
public class DataItemArray : DataItem {
	public DataItem [] x;
	
	public DataItemArray ()
	{
		
	}
	public DataItemArray (int length)
	{
		x = new DataItem[length];
	}
	public DataItem this [int pos] {
		get {
			return x [pos];
		}
		set {
			this.x [pos] = value;
		}
	}
}
