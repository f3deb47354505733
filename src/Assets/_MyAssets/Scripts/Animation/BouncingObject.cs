/*
 * Each frame, puts the object on each chosen local axis at PresetAnimation.updateSeed
 * (ping-ponging 0 to 1) times moveOffset, keeping the other axes.
 */
using UnityEngine;

public class BouncingObject : iMonoBehaviour
{
	public bool isMoveX;
	public bool isMoveY;
	public bool isMoveZ;
	
	public Vector3 moveOffset = Vector3.zero;

	void Update()
	{
		var x = isMoveX ? PresetAnimation.updateSeed * moveOffset.x : this.transform.localPosition.x;
		var y = isMoveY ? PresetAnimation.updateSeed * moveOffset.y : this.transform.localPosition.y;
		var z = isMoveZ ? PresetAnimation.updateSeed * moveOffset.z : this.transform.localPosition.z;
		this.transform.localPosition = new Vector3(x, y, z);
	}
}
