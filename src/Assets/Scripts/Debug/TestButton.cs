/*
 * Shows two buttons in debug builds only, each calling its static hook onTest1 or onTest2 if one
 * is assigned.
 */
using UnityEngine;

public class TestButton : MonoBehaviour
{
	public static VoidDelegate onTest1;
	public static VoidDelegate onTest2;
	
	private void OnGUI()
	{
		if(Debug.isDebugBuild)
		{
			if(GUI.Button(new Rect(350, 10, 75, 50), "TEST 1"))
			{
				if(onTest1 != null)
				{
					onTest1();
				}
			}
			if(GUI.Button(new Rect(425, 10, 75, 50), "TEST 2"))
			{
				if(onTest2 != null)
				{
					onTest2();
				}
			}
		}
	}
}
