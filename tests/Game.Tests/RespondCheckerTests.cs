/*
 * Each test sets answer to the JSON the next request gets, then runs engine frames until the
 * client reacts by showing a dialog, running a callback or sending another request. A background
 * thread serves the listener, recording each request's path, query and body in requests. The
 * constructor also builds a fresh engine with the boot prefab library and points the API's base
 * URL at the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The client's checks of the server's respond codes, against a loopback server that answers what each case needs.
[Collection("Game")]
public class RespondCheckerTests : IDisposable
{
	readonly HttpListener server = new HttpListener();
	readonly string url;
	/// <summary>
	/// Read by the listener thread for every request, so a test sets it before making its request.
	/// </summary>
	string answer;
	readonly List<string> requests = new List<string>();

	public RespondCheckerTests()
	{
		// Port 0 lets the system pick a free port; the probe is stopped at once so the
		// HttpListener can bind to that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/";
		server.Prefixes.Add(url);
		server.Start();
		new Thread(() =>
		{
			while (server.IsListening)
			{
				HttpListenerContext context;
				// GetContext throws once Dispose stops the listener, which ends the thread.
				try { context = server.GetContext(); } catch (Exception) { return; }
				// Locked because a test reads the list from its own thread while the listener
				// thread adds to it.
				lock (requests) requests.Add(context.Request.Url.PathAndQuery + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();

		GameCollection.NewEngine();
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Boot_Prefab_Library"));
		Game.Rebuild();
		Core.Config.API_Base_URL = url;
	}

	public void Dispose()
	{
		server.Stop();
	}

	/// <summary>
	/// True when an active object has a TextMesh showing the localized text of key.
	/// </summary>
	static bool Shows(string key)
	{
		return Host.AllObjects().Any(g => g.activeInHierarchy && g.GetComponents<TextMesh>().Any(t => t.text == Locale.t(key)));
	}

	[Fact]
	public void KickMaintenanceAndForcedUpdateStopTheRequestWithTheirDialog()
	{
		var cases = new Dictionary<int, string> {
			{ GameJSON.BaseJson.RESPOND_KICK, "DIALOG_135" },
			{ GameJSON.BaseJson.RESPOND_MAINTAIN, "DIALOG_86" },
			{ GameJSON.BaseJson.RESPOND_APP_UPDATE, "DIALOG_162" } };
		foreach (var item in cases)
		{
			answer = "{\"respond\":" + item.Key + "}";
			bool passedOn = false;
			API.Request("user/sync", request => RespondChecker.Validate<GameJSON.BaseJson>(request, (code, json) => passedOn = true), API.Mode.SLIENT);
			// The dialog must appear within 300 frames, and the Validate callback must not have
			// run.
			Assert.True(Host.RunUntil(() => PopUpDialog.instance != null, 300), "no dialog for respond " + item.Key);
			Assert.True(Shows(item.Value));
			Assert.False(passedOn);
			// The dialog is hidden and frames are run before the next respond code is tried.
			DialogBuilder.Hide();
			Host.RunFrames(30);
		}

		answer = "{\"respond\":" + (int)ResponseType.SUCCESS + "}";
		bool success = false;
		API.Request("user/sync", request => RespondChecker.Validate<GameJSON.BaseJson>(request, (code, json) => success = code == (int)ResponseType.SUCCESS), API.Mode.SLIENT);
		Assert.True(Host.RunUntil(() => success, 300));
	}

	[Fact]
	public void ALoginWhileAnotherSessionIsOpenAsksAndThenForcesTheLogin()
	{
		answer = "{\"respond\":" + (int)ResponseType.MULTIPLE_LOGIN + "}";
		Game._TCConnect("login", new Dictionary<string, object>(), () => { });
		Assert.True(Host.RunUntil(() => Shows("DIALOG_LOGIN_SESSION_EXISTS"), 300));

		// The last active object with a Button is tapped as the dialog's confirm.
		GameObject ok = Host.AllObjects().Last(g => g.activeInHierarchy && g.GetComponent<Button>() != null);
		Host.Tap(ok);
		// The second request is the login sent again, and it must carry forceLogin=1.
		Assert.True(Host.RunUntil(() => { lock (requests) return requests.Count == 2; }, 300));
		Assert.Contains("forceLogin=1", requests[1]);
	}
}
