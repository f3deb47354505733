/*
 * Static helpers: a generic by-reference swap of two variables, and conversion of a float array to
 * ints.
 */
using UnityEngine;

public class UtilLib{
	public static void Swap<E>(ref E itemA, ref E itemB) {
        E temp = itemA; 
        itemA = itemB; 
        itemB = temp;
    } 
	
	public static int[] Parse(float[] inputFloatArray)
	{		
		int[] result = new int[inputFloatArray.Length];
		for(int i=0; i<inputFloatArray.Length; i++)
		{
			// The cast truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
			result[i] = (int)(inputFloatArray[i]);
		}
		
		return result;
	}
}
