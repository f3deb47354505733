using UnityEngine;

/// <summary>
/// Data Item
/// </summary>
public abstract class DataItem {

}
