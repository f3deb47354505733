// The game's web view: shows a page over the game; the device part (NativePlugins) opens it, here it logs the address.
public class WebView
{
	public static void Show(string url)
	{
		NativePlugins.OpenUrl(url, delegate {}, Core.Config.WEBVIEW_CLOSE_BUTTON_DELAY, 3);
	}
}
