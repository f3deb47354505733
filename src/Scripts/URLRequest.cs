using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

// An HTTP request of the game, run over WWW: its query and form parameters, the reply as text and bytes, the
// retry behaviour of its API.Mode, and the loading times (ms) of the replies, which Game reports on a floor clear.
public class URLRequest
{
	public static int minLoadingTime = 0;
	public static int maxLoadingTime = 0;
	public static int averageLoadingTime = 0;
	private static int loadCount = 0;
	private static long totalLoadingTime = 0;

	private string url;
	private byte[] postData = null;
	private Action<URLRequest> onSuccess;
	private Action<URLRequest> onFailed;
	private Action onWaiting;
	private int mode = (int)API.Mode.NORMAL;
	private int timeout = 15000;
	private int quietRetries = 0;

	public string fullURL { get; private set; }
	public string RespondText { get; private set; }
	public byte[] RespondByteArray { get; private set; }
	public string RespondCode { get; private set; }

	public URLRequest(string url, Action<URLRequest> onSuccess, Action<URLRequest> onFailed, Action onWaiting = null)
	{
		this.url = url;
		this.fullURL = url;
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
		this.onWaiting = onWaiting;
	}

	// A silent request neither shows nor hides the loading dialog, and is not offered again when it fails
	public bool Slient
	{
		get { return mode == (int)API.Mode.SLIENT || mode == (int)API.Mode.ISSENDONLY; }
	}

	public bool AllowRetry
	{
		get { return !Slient; }
	}

	public bool RetryShowTips
	{
		get { return mode == (int)API.Mode.RETRYWITHTIPS; }
	}

	// These modes show the loading dialog while they wait, the first time and on each retry
	public bool RetryShowLoading
	{
		get
		{
			return mode == (int)API.Mode.NORMAL || mode == (int)API.Mode.INSTANT ||
				mode == (int)API.Mode.RETRYWITHLOADING || mode == (int)API.Mode.OFFLINE_AVAILABLE;
		}
	}

	public static string getFullURL(string url, Dictionary<string, object> param)
	{
		if (param.Count == 0)
		{
			return url;
		}
		return url + (url.Contains("?") ? "&" : "?") + URLBuilder.BuildQuery(param, false);
	}

	// The query parameters go in the address, the form ones (receipts, logs, dumps) in a POST body
	public URLRequest WithParam(Dictionary<string, object> query, Dictionary<string, object> form)
	{
		fullURL = getFullURL(url, query);
		postData = form.Count > 0 ? Encoding.UTF8.GetBytes(URLBuilder.BuildQuery(form, false)) : null;
		return this;
	}

	// Sends again, as last sent
	public void Send()
	{
		Send(mode, timeout);
	}

	// mode: an API.Mode; a NORMAL request is tried once more, quietly, before it counts as failed
	public void Send(int mode, int timeout)
	{
		this.mode = mode;
		this.timeout = timeout;
		quietRetries = mode == (int)API.Mode.NORMAL ? 1 : 0;

		if (RetryShowLoading && onWaiting != null)
		{
			onWaiting();
		}
		CoroutineControl.instance.StartCoroutine(_Fetch());
	}

	private IEnumerator _Fetch()
	{
		Watchdog.Log("[URLRequest] " + (postData == null ? "GET " : "POST ") + fullURL);
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		WWW www = postData == null ? new WWW(fullURL) :
			new WWW(fullURL, postData, new Hashtable() { { "Content-Type", "application/x-www-form-urlencoded" } });

		using (new System.Threading.Timer((state) => www.Dispose(), null, timeout, System.Threading.Timeout.Infinite))
		{
			yield return www;
		}

		RespondCode = www.error ?? "200";
		RespondText = www.text;
		RespondByteArray = www.bytes;

		if (www.error == null)
		{
			_RecordLoadingTime((int)watch.ElapsedMilliseconds);
			onSuccess(this);
		}
		else if (quietRetries-- > 0)
		{
			Watchdog.LogWarning("[URLRequest] " + www.error + ", trying again: " + fullURL);
			CoroutineControl.instance.StartCoroutine(_Fetch());
		}
		else
		{
			Watchdog.LogWarning("[URLRequest] " + www.error + ": " + fullURL);
			onFailed(this);
		}
	}

	private static void _RecordLoadingTime(int milliseconds)
	{
		loadCount++;
		totalLoadingTime += milliseconds;
		minLoadingTime = loadCount == 1 ? milliseconds : Math.Min(minLoadingTime, milliseconds);
		maxLoadingTime = Math.Max(maxLoadingTime, milliseconds);
		averageLoadingTime = (int)(totalLoadingTime / loadCount);
	}
}
