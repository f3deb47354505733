/*
 * A Button subclass that adds no members of its own.
 */
using UnityEngine;

public class FingerDownButton : Button {	
}
