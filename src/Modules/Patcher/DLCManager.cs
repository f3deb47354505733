/*
 * Downloads extra content in the background while the game runs. CheckForUpdates creates a hidden
 * singleton, starts a repeating timer and fetches the server's dlc/info.json; the entries that are
 * missing locally or have a different recorded hash become pendingUpdates. Every ten seconds
 * ProcessDownloadQueue fetches at most one of them, and only while disk space suffices, no
 * gameplay or foreground patch is running and no other download is in flight. A failed download is
 * put back into the queue for a later tick.
 */
using System.Collections.Generic;
using UnityEngine;
using Native;
using static Core;
using System.Linq;

namespace ResourcesManager
{
	public class DLCManager : MonoBehaviour
	{
		static DLCManager _instance = null;

		bool isDownloading = false;

		static Dictionary<string, string> pendingUpdates = new Dictionary<string, string>();



		static DLCManager instance {
			get {
				if (_instance == null) {

					var obj = new GameObject("[ResourcesManager.DLCManager]");
					obj.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
					_instance = obj.AddComponent<DLCManager>();
				}

				return _instance;
			}
		}

		/// <summary>
		/// The timer starts before the info request returns, so ticks before the reply or after a
		/// failed request find an empty queue and do nothing.
		/// </summary>
		public static void CheckForUpdates() {
			instance.Standby();

			var request = new URLRequest(Config.Patch_Server_URL + "/dlc/info.json?t=" + Common.getTimeStamp() + "&version=" + Config.VERSION.ToString("#,##0.00"),
				(r) => {
				pendingUpdates = BundleManager.BundleDatabase.IntegrityValidation(JsonFx.Json.JsonReader.Deserialize<Dictionary<string, string>>(r.RespondText));
				},
				(r) => {
					Watchdog.LogError("[DLCManager] Get server info failed");
				},
				() => {
				});

			request.Send(-1, 30 * 1000);
		}


		float updateInterval = 10f;

		public void Standby() {
			CancelInvoke("ProcessDownloadQueue");
			// First call after 10 seconds, then every updateInterval seconds; the CancelInvoke
			// first stops repeated calls from adding a second timer.
			InvokeRepeating("ProcessDownloadQueue", 10f, updateInterval);
		}

		#region DownloadQueue

		bool shouldDownload {
			get {
				return SystemInformation.AvailableDiskSpace >= Config.MIN_AVAILABLE_DISK_SPACE && pendingUpdates.Count > 0 && !Game.runtimeData.inGamePlay &&
				PatchManager.status != PatchManager.Status.PROGRESSING && !isDownloading;
			}
		}

		void ProcessDownloadQueue() {
			if (!shouldDownload) {
				return;
			}

			// Set before the asynchronous download starts and cleared in both callbacks, so
			// overlapping ticks cannot start a second download.
			isDownloading = true;

			var pair = pendingUpdates.First();
			var name = pair.Key;
			var hash = pair.Value;

			// The entry leaves the queue at once; the error callback re-adds it so a later tick
			// retries it.
			pendingUpdates.Remove(name);

			BundleManager.BundleDownloader.DownloadBundle(Config.Patch_Server_URL + "/dlc/" + name + ".zip?t=" + Watchdog.GetTimeStamp(), name, hash, () => {
				isDownloading = false;
			},

			(error, request) => {
				isDownloading = false;
				pendingUpdates.Add(name, hash);
			}, true);
		}

		#endregion
	}
}
