/*
 * Scene-held registry of boot-time prefabs and fonts, reached through a static instance set in
 * Awake. The loadingImage and progressPart properties clone their prefab on every read. A group of
 * static bool switches, all true by default, plus a static string are declared here but not read
 * by this class.
 */
using UnityEngine;

public class Boot_Prefab_Library : MonoBehaviour {
	/// <summary>
	/// Holds the component that ran Awake last; it is null before any Awake, and then the static
	/// properties throw.
	/// </summary>
	public static Boot_Prefab_Library instance;
	// ----------- common Story -------------
	public GameObject p_characterStoryPanel;

	public static string str = "";

	public static bool GetZone = true;
	public static bool ResetZone = true;
	public static bool HandleIsAvailable = true;

	public static bool ShowNew = true;
	public static bool ShowBouns = true;
	public static bool ShowSpecial = true;

	public static bool ShowStory = true;

	public static bool RunCloudController = true;

	public static bool PlayAudio = true;

	public static bool SetBG = true;
	public static bool DestroyNewAndBouns = true;

	public static bool CoreLogic = true;
	public static bool FadeIn = true;
	public static bool RunPrewalkIn = true;
	public static bool LoopContent = true;
	// ----------- common Dialog -------------
	public GameObject Dialog_Top;
	public GameObject Dialog;
	public GameObject Dialog_Owl;
	public GameObject Dialog_Story;
	public GameObject Dialog_Progress;
	public GameObject Dialog_AVG;
	public GameObject DialogTextMesh;
	public GameObject Name_AVG;
	public GameObject ScrollBarDialog;

	public GameObject ScrollBar;
	public GameObject ScrollMessage;
	public GameObject SingleButton;
	// ---------- ProgressingGame -------------
	public GameObject p_LoadingImage;
	public GameObject p_ProgressPart;

	public Font font_Arial;
	public Font font_Special;

	// ********** private method **********
	void Awake() {
		instance = this;
	}

	public static GameObject loadingImage {
		// Every read makes a new clone, so two reads give two objects, and the caller is left to
		// destroy each of them.
		get { return Instantiate(instance.p_LoadingImage) as GameObject;}
	}

	public static GameObject progressPart {
		get { return Instantiate(instance.p_ProgressPart) as GameObject; }
	}
}
