// Stand-in for UnityEngine's plain enums that src/ and the other stand-in parts use (values as in Unity).
using System;

namespace UnityEngine;

/// <summary>
/// Only some of Unity's key codes are named here, such as none of the digit or arrow keys, so those
/// values still cast to KeyCode but print as bare numbers.
/// </summary>
public enum KeyCode
{
	None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	Menu = 319
}

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

public enum TextAlignment { Left, Center, Right }

[Flags]
public enum HideFlags
{
	None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
	DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public enum LogType { Error, Assert, Warning, Log, Exception }

public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
