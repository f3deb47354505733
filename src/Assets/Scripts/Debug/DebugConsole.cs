/*
 * Collects Unity log output and sends a debug report when asked. InsertLog, registered in Start,
 * passes each log, warning, error and exception to Watchdog and, in debug builds, adds a
 * colour-tagged line to logString. ReportToServer runs a coroutine on the instance set in Awake.
 * That coroutine flushes Watchdog, can capture a PNG screenshot, and hands both logs, the Base64
 * image and the object and texture summaries to Game.ReportLog.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class DebugConsole : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static ReportToServer starts its coroutine through it, so a DebugConsole
	/// must have woken first.
	/// </summary>
	private static DebugConsole instance;
	
	private static string watchdogString = string.Empty;
	/// <summary>
	/// Never cleared here, so each report carries everything logged since startup; outside debug
	/// builds it stays empty.
	/// </summary>
	private static string logString = string.Empty;
	
	private void Awake()
	{
		instance = this;
	}
	
	private void Start()
	{
		Application.RegisterLogCallbackThreaded(InsertLog);
	}
	
	private void OnGUI()
	{
		if (Core.Config.enablePlayerDebug)
		{
			DrawReportButton();
		}	
	}
	
	public static void ReportToServer(bool withScreenShot)
	{
		instance.StartCoroutine(instance.takeScreenshotAndReportToServer(withScreenShot));
	}
	
	private IEnumerator takeScreenshotAndReportToServer(bool withScreenShot)
	{
		Texture2D screenshot = null;
		string screenshotString = string.Empty;
		
		// Watchdog is flushed before the frame wait, so the report holds what was logged up to the
		// request.
		watchdogString = Watchdog.Flush(false);
		
		// ReadPixels reads the screen buffer, which holds the finished frame only after
		// end-of-frame rendering.
		yield return new WaitForEndOfFrame();
		
		if (withScreenShot)
		{
			screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			screenshot.Apply();
		
			screenshotString = System.Convert.ToBase64String(screenshot.EncodeToPNG());
			
			yield return new WaitForSeconds(1f);
		}
		
		// screenshotString stays empty when no screenshot was requested; the object and texture
		// summaries are joined by a blank line.
		Game.ReportLog(watchdogString, logString, screenshotString, GetObjectInfo(false) + "\n\n" + GetTextureInfo());
		
		if (withScreenShot)
		{
			Destroy(screenshot);
		}
	}
	
	private void InsertLog(string message, string stackTrace, LogType type)
	{
		string color = "white";
		// Only errors and exceptions include the stack trace; a warning "x" becomes
		// "<color=yellow>[WARNING] x</color>".
		switch (type)
		{
			case LogType.Log:
				color = "white";
				if (Debug.isDebugBuild)
					logString += string.Format("<color={0}>[{1}] {2}</color>\r\n", color, type.ToString().ToUpper(), message);
				
				Watchdog.Log("[Debug.Log()] " + message);
				break;
			case LogType.Warning:
				color = "yellow";
				if (Debug.isDebugBuild)
					logString += string.Format("<color={0}>[{1}] {2}</color>\r\n", color, type.ToString().ToUpper(), message);
				
				Watchdog.LogWarning("[Debug.LogWarning()] " + message);
				break;
			case LogType.Error:
				color = "#ff6666ff";
				if (Debug.isDebugBuild)
					logString += string.Format("<color={0}>[{1}] {2}\n{3}</color>\r\n", color, type.ToString().ToUpper(), message, stackTrace);
				
				Watchdog.LogError("[Debug.LogError()] " + message + "\n" + stackTrace);
				break;
			case LogType.Exception:
				color = "#ff6666ff";
				if (Debug.isDebugBuild)
					logString += string.Format("<color={0}>[{1}] {2}\n{3}</color>\r\n", color, type.ToString().ToUpper(), message, stackTrace);
				
				Watchdog.LogError("[Debug.LogException()] " + message + "\n" + stackTrace);
				break;
		}
	}
	
	private static string GetObjectInfo(bool detailed = false)
  {
    StringBuilder b = new StringBuilder(string.Empty);
    int totalAsset = 0;
    int maxObject = 0;
    
    Object[] objects = FindObjectsOfType(typeof(Object));
    
    totalAsset += FindObjectsOfType(typeof(Texture)).Length;
    totalAsset += FindObjectsOfType(typeof(AudioClip)).Length;
    totalAsset += FindObjectsOfType(typeof(Mesh)).Length;
    totalAsset += FindObjectsOfType(typeof(Material)).Length;
    totalAsset += FindObjectsOfType(typeof(GameObject)).Length;
    totalAsset += FindObjectsOfType(typeof(Component)).Length;
    
    Dictionary<string, int> objs = new Dictionary<string, int>();
    // Tallies objects by runtime type name, e.g. two cameras and one light give
    // {UnityEngine.Camera: 2, UnityEngine.Light: 1}.
    foreach (Object o in objects)
    {
      string name = o.GetType().ToString();
      if (objs.ContainsKey(name))
      {
        objs[name]++;
      }
      else
      {
        objs[name] = 1;
      }
    }
    
    List<KeyValuePair<string, int>> aList = new List<KeyValuePair<string, int>>(objs);
    // Sorts by count, largest first.
    aList.Sort(delegate (KeyValuePair<string, int> firstPair,
      KeyValuePair<string, int> nextPair)
    {
      return nextPair.Value.CompareTo(firstPair.Value);
    });
    
    int totalObject = objects.Length;
    maxObject = totalObject > maxObject ? totalObject : maxObject;
    
    b.Append("Total Object:\t" + totalObject + "\n");
    b.Append("Max Object:\t" + maxObject + "\n");
    b.Append("Total Asset:\t" + totalAsset);
    
   return b.ToString();
  }
  
  private static string GetTextureInfo()
  {
    StringBuilder b = new StringBuilder(string.Empty);
    
    // FindObjectsOfTypeAll also lists loaded assets and hidden or internal textures.
    Object[] objects = Resources.FindObjectsOfTypeAll(typeof(Texture));
    
    b.Append("Total textures in use: " + objects.Length + "\n");
    
    foreach(Object o in objects)
    {
    	Texture t = (Texture)o;
    	
    	// Each line is width and height, then tabs and the name, e.g. "(256, 128)".
    	b.Append("(" + t.width + ", " + t.height + ")\t\t\t\t" + t.name + "\n");
    }
    
    return b.ToString();
  }
	
  private void DrawReportButton()
  {
  	if(GUI.Button(new Rect(0, 0, 100, 50), "Report"))
	{
		ReportToServer(true);
	}
  }
  
  public static string GetStackTrace()
  {
  	return string.Empty;
  }
}
