/// <summary>
/// DisplayInfo forwards to _DisplayInfo only after StartDisplayInfo has set the static flag.
/// _UnDisplayDescription first unsubscribes itself from the global mouse-up event, then fades out
/// the shared dialog box and clears it.
/// </summary>
public class StatusControl
{
	
	static DialogBoxItem dialogBoxItem;
	
	#region multi description
	private static bool displayInfoStarted = false;
	public static void DisplayInfo(UnityEngine.Transform t)
	{
		if (displayInfoStarted) _DisplayInfo (t);
	}
	
	public static void StartDisplayInfo (UnityEngine.Transform t)
	{
		displayInfoStarted = true;
		_DisplayInfo (t);
	}
	
	private static void _DisplayInfo(UnityEngine.Transform t)
	{
	}
	
	private static void _UnDisplayDescription()
	{
		DetectGUIButton.globalMouseUpEvent -= _UnDisplayDescription;
		dialogBoxItem.Destroy_Alpha();
		dialogBoxItem = null;		
	}
	#endregion
}
