/*
 * Draws an experience bar split into three proportions of the current level's span: already
 * earned, about to be added, and unfilled. Setup computes the three scales and then resizes the
 * unfilled layer and the added layer.
 */
using UnityEngine;

public class UpgradeExpBar_Prefab : MonoBehaviour {
	
	private float	_currentPercentage;
	
	public GameObject	addLayer_GO;
	public GameObject	unfilledLayer_GO;
	public tk2dTextMesh percentage_TM;
	
	public float currentExpScale = 0f;
	public float addExpScale = 0f;
	public float unfillExpScale = 1f;
	
	public UpgradeExpBar_Prefab()
	{
	}
		
	public void Setup(int accumCurrentExp, int addExp, int accumLvMinExp, int LvMaxExp)
	{
		_Calculate(accumCurrentExp, addExp, accumLvMinExp, LvMaxExp);
	}
	
	private void _Calculate(int accumCurrentExp, int addExp, int accumLvMinExp, int LvMaxExp)
	{
		int currentExp = accumCurrentExp - accumLvMinExp;

		Watchdog.Log("accumCurrentExp: " + accumCurrentExp);
		Watchdog.Log("addExp: " + addExp);
		Watchdog.Log("accumLvMinExp: " + accumLvMinExp);
		Watchdog.Log("LvMaxExp: " + LvMaxExp);
		Watchdog.Log("currentExp: " + currentExp);
		
		// Experience below the level's start is clamped to 0. Example: accumulated 1500, level
		// start 1000, span 2000 gives 0.25.
		currentExpScale = (float)Mathf.Clamp(currentExp, 0, int.MaxValue) / (float)LvMaxExp;
		// When the earned part is 0, the shortfall below the level start is folded into the added
		// part. Example: accumulated 900, start 1000, addExp 300 gives (300 - 100) / 2000 = 0.1.
		addExpScale = (float)((currentExpScale == 0f ? addExp + accumCurrentExp - accumLvMinExp : addExp) )/ (float)LvMaxExp;
		// This is not clamped, so it goes negative when the added experience overruns the level.
		unfillExpScale = 1f - currentExpScale - addExpScale;
		
		Watchdog.Log(currentExpScale + " " + addExpScale + " " + unfillExpScale);
		// The unfilled layer is scaled first, so the bounds read in _SetAddedLayer already reflect
		// its new width.
		_SetUnfilledLayer();
		_SetAddedLayer();
	}
	
	private void _SetAddedLayer()
	{	
		if (addLayer_GO == null)
			return;
		
		// The negative x scale mirrors the added layer. It is then placed at the unfilled layer's
		// x minus that layer's rendered width.
		addLayer_GO.transform.localScale = new Vector3(addExpScale * -1f, 1f, 1f);

		addLayer_GO.transform.localPosition = new Vector3(
			unfilledLayer_GO.transform.localPosition.x - unfilledLayer_GO.renderer.bounds.size.x,
			0f,
			addLayer_GO.transform.localPosition.z 
		);
	}
	
	private void _SetUnfilledLayer()
	{		
		if (unfilledLayer_GO == null)
			return;
		
		unfilledLayer_GO.transform.localScale = new Vector3(unfillExpScale, 1f, 1f);
	}
	
	private void _SetTextMesh()
	{
		if (percentage_TM == null)
			return;
		
		percentage_TM.text = _currentPercentage.ToString("#0.00");
		percentage_TM.Commit();
	}
}
