/*
 * Builds dialog layouts in static state. AddGO stacks objects top-down, each centred at x 0 below
 * the previous one, AddYSpace adds gaps, and AddGOToLeft places an object left of the last stacked
 * row. GetResultAndClear parents everything under a new GameObject at the vertical middle,
 * optionally adds a collider and a background, and resets the stack. Calls for one layout must not
 * interleave with another's.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubDialogObject{
	
	
	private static float lastCurrentLength;
	private static float currentLength;
	private static float lastStartX;
	private static float widestX;
	
	public static GameObject tmpGO;
	public static Transform tmpT;
	public static BoxCollider tmpC;
	
	private static List<Transform> childT = new List<Transform>(10);
	
	public static void AddBackground(Texture t)
	{
		
	}
	
	public static void AddGO(Transform t)
	{
		
		Bounds tmpB = t.renderer.bounds;
		Vector3 tmpLength = tmpB.size;
		// Offset from the bounds centre to the pivot, added back so the bounds rather than the
		// pivot are placed.
		Vector3 excessLength = t.position - tmpB.center;
		// Heights 1 then 0.5 put centres at -0.5 and -1.25, leaving currentLength 1.5.
		t.position = new Vector3(0, -currentLength - tmpLength.y / 2, 0) + excessLength;
		childT.Add(t);
		
			lastCurrentLength = currentLength;
			currentLength += tmpLength.y ;
		
		lastStartX = -tmpLength.x / 2;
		if(tmpLength.x > widestX)
		{
			widestX = tmpLength.x;
		}
	}
	
	public static void AddYSpace(float length)
	{
			lastCurrentLength = currentLength;
			currentLength += length ;
	}
	
	public static Transform GetResultAndClear(bool isAddCollider = false, float minWidth = 0, float additionalHeight = 0, float yOffSet = 0, bool isUseOnTexture = false)
	{
	
		tmpGO = new GameObject();
		tmpT = tmpGO.transform;
		// Half the stacked height, -0.75 after heights 1 and 0.5.
		tmpT.position = new Vector3(0, -currentLength / 2 + yOffSet, 0);
		
		for(int i = 0; i < childT.Count; i++)
		{
			childT[i].parent = tmpT;
		}
		if(isAddCollider)
		{
			tmpC = tmpGO.AddComponent<BoxCollider>();
			// Width is the larger of widestX and minWidth.
			tmpC.size = new Vector3(widestX < minWidth ? minWidth : widestX, currentLength + additionalHeight, 0);
		}
		
		RadioButton rB = ResourcesManager.PrefabLoader.Load<RadioButton>(ResourcesManager.PrefabLoader.ID.RadioButton_Prefab);
		rB.size = new Vector2(widestX < minWidth ? minWidth : widestX, currentLength + additionalHeight);
		rB.selected = isUseOnTexture;
		rB.transform.position = new Vector3(0, -currentLength / 2 + yOffSet, 0.5f);
		rB.transform.parent = tmpT;
		
		
		// lastCurrentLength and lastStartX are not reset, so AddGOToLeft relies on an AddGO in the
		// same layout before it.
		currentLength = 0;
		widestX = 0;
		childT.Clear();
		return tmpT;
	}
	
	public static Transform GetResultAndClear(bool isAddCollider = false, float minWidth = 0, float additionalHeight = 0, float yOffSet = 0, Texture backgroundTex = null)
	{
	
	
		tmpGO = new GameObject();
		tmpT = tmpGO.transform;
		tmpT.position = new Vector3(0, -currentLength / 2 + yOffSet, 0);
		
		for(int i = 0; i < childT.Count; i++)
		{
			childT[i].parent = tmpT;
		}
		if(isAddCollider)
		{
			tmpC = tmpGO.AddComponent<BoxCollider>();
			tmpC.size = new Vector3(widestX < minWidth ? minWidth : widestX, currentLength + additionalHeight, 0);
		}
		
		if(backgroundTex != null)
		{
			GUILib.AddFlexibleBorder(0, 0, (widestX < minWidth ? minWidth : widestX) / 4, (currentLength + additionalHeight) / 6, backgroundTex);
			
			// Moves and parents whatever GUILibObject.tmpT holds after AddFlexibleBorder, behind
			// the content at z 0.5.
			GUILibObject.tmpT.position = new Vector3(0, -currentLength / 2 + yOffSet, 0.5f);
			GUILibObject.tmpT.parent = tmpT;
		}
		
		
		
		currentLength = 0;
		widestX = 0;
		childT.Clear();
		return tmpT;
	}
	
	public static void AddGOToLeft(Transform t, float xOffSet = 0, float yOffset = 0)
	{
		Bounds tmpB = t.renderer.bounds;
		Vector3 tmpLength = tmpB.size;
		Vector3 excessLength = t.position - tmpB.center;
		// Centres t vertically on the last AddGO row, at y -1.25 after heights 1 and 0.5, with its
		// right edge at that row's left edge plus xOffSet.
		t.position = new Vector3(lastStartX + xOffSet - tmpLength.x / 2, -(lastCurrentLength - (lastCurrentLength - currentLength) / 2) + yOffset, 0) + excessLength;
		childT.Add(t);
		
		if(tmpLength.x > widestX)
		{
			widestX = tmpLength.x;
		}
		
	}
}
