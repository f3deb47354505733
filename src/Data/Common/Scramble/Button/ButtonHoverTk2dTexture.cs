/*
 * Empty component whose RequireComponent attribute makes Unity add a Button and a tk2dSprite.
 */
using UnityEngine;

[RequireComponent(typeof(Button), typeof(tk2dSprite))]
public class ButtonHoverTk2dTexture : MonoBehaviour {
	
}
