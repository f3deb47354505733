/*
 * Declares IconAnchor, DialogType and DialogBuilderButton, a value struct of a button's label,
 * Action and state fields.
 */
using UnityEngine;
using System;

/// <summary>
/// Values run row by row as row × 3 + column; e.g. MiddleRight is 1 × 3 + 2 = 5.
/// </summary>
public enum IconAnchor
{
	UpperLeft=0,
	UpperCenter=1,
	UpperRight=2,
	MiddleLeft=3,
	MiddleCenter=4,
	MiddleRight=5,
	LowerLeft=6,
	LowerCenter=7,
	LowerRight=8,
};

public enum DialogType
{
	NORMAL = 0,
	OWL = 1,
	AVG = 2,
	STORY = 3,
}

public struct DialogBuilderButton{
	public string label;
	public Action action;
	public bool isLighten;
	public bool shouldHide;
	public float CD;
	public bool isCounting;
	public int counter;
	public bool isBlocked;
	public bool isOneShot;
	public string alternativeButtonName;
}
