/*
 * A Button subclass with no members; only its type differs.
 */
using UnityEngine;

public class TapButton : Button
{
}
