using UnityEngine;

// Base of the puzzle and tutorial behaviours: the battle's shared scratch variables (loop counters, the last GUI
// object made) and the battle singletons, kept static so that static and instance code share them.
public class JO : MonoBehaviour
{
	/// <summary>
	/// There is one copy for the whole game. A method looping on i, j, a or b must not call
	/// anything that uses them mid-loop.
	/// </summary>
	public static int i;
	public static int j;
	public static int a;
	public static int b;
	public static int tmpInt;
	public static int tmp2Int;
	public static bool tmpBool;
	public static Vector3 tmpVector3;
	public static Transform tmpT;
	public static GameObject tmpGO;
	public static GamePlay gamePlay;
	public static Puzzle puzzle;
}
