/*
 * Runs the foreground patch: it fetches patchInfo.json, works out which bundles are missing or
 * outdated, and downloads them one at a time. Start records a completion callback and calls
 * _Begin, which after an optional 500 ms pause requests the list, fills serverFilesInfo and sets
 * pendingUpdates from BundleDatabase.IntegrityValidation. _ProcessDownloadQueue takes one entry,
 * downloads it and schedules itself again from the success callback until the queue is empty, then
 * _Done runs. Status and mode changes are reported through onStateChanged; _End calls onFinish
 * after a timer and clears all three dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Native;
using static Core;

namespace ResourcesManager
{
	public class PatchManager : MonoBehaviour
	{
		public enum Error
		{
			LIST_NOT_AVAILABLE,

			DOWNLOAD_ERROR,

			HASH_ERROR,

			USER_CANCELED,

			DISK_FULL,

			UNKNOWN
		}

		public enum Status
		{
			IDLE,
			BEGIN,
			WAITING,
			PROGRESSING,
			FAILED,
			DONE,
		}

		public enum Mode
		{
			NONE,
			NORMAL,
			SLIENT
		}

		public class PatchJSON
		{
			public class PatchItem
			{
				public string name;
				public string hash;
			}

			public PatchItem[] items;
		}

		static PatchManager _instance;

		private static PatchManager getInstance() {
			if (_instance == null) {
				var obj = new GameObject("[Patcher]");
				obj.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
				_instance = obj.AddComponent<PatchManager>();
			}

			return _instance;
		}


		/// <summary>
		/// Occurred when patching completed.
		/// </summary>
		public static Action onFinish;

		/// <summary>
		/// Occurred when patching began.
		/// </summary>
		public static event Action onBegin;

		/// <summary>
		/// Occurred when update progress.
		/// </summary>
		public static event Action<int, int, string> onProgressUpdate;

		/// <summary>
		/// Occurred when all updates are downloaded successfully.
		/// </summary>
		public static event Action onComplete;

		/// <summary>
		/// Occurred when some files failed on download.
		/// </summary>
		public static event Action<ResourcesManager.BundleManager.BundleDownloader.Error, URLRequest> onError;

		/// <summary>
		/// Occurred when disk is running out of storage.
		/// </summary>
		public static event Action<Action> onInsufficientDiskSpace;



		/// <summary>
		/// Occurred when game resource patching task is failed.
		/// </summary>
		public static event Action onFailed;


		static Status _status = Status.IDLE;
		static Mode _mode = Mode.NONE;


		readonly static int GetInfoTimeout = 30 * 1000;
		static int startTime = 0;
		static int endTime = 0;

		public static event Action<Mode, Status> onStateChanged;

		public static Status status {
			get {
				return _status;
			}
			// The event fires only on an actual change and carries the current mode with the new
			// status.
			private set {
				if (_status != value) {
					Game.RunAction(onStateChanged, mode, value);
				}

				_status = value;
			}
		}

		public static Mode mode {
			get {
				return _mode;
			}
			// The event receives the new mode explicitly because it fires before _mode is updated.
			set {
				if (_mode != value) {
					Game.RunAction(onStateChanged, value, status);
				}

				_mode = value;
			}
		}

		static Dictionary<string, string> serverFilesInfo = new Dictionary<string, string>();
		static Dictionary<string, string> pendingUpdates = new Dictionary<string, string>();
		static Dictionary<string, string> downloadedUpdates = new Dictionary<string, string>();


		public static float progress {
			get {
				// Share of finished items, e.g. 3 downloaded and 7 pending gives 3 / 10 = 0.3.
				return (float)downloadedUpdates.Count / (pendingUpdates.Count + downloadedUpdates.Count);
			}
		}

		public static int timeUsed {
			get {
				// Difference of the two Common.getTimeStamp values set in _Begin and _End; it is 0
				// after Reset.
				return endTime - startTime;
			}
		}

		public static void Start(Action onDone) {
			onFinish = onDone;
			SwitchMode(Mode.NORMAL);
			_Begin();
		}

		public static void Abort() {
			_Failed();
		}

		public static void SwitchMode(Mode newMode) {
			mode = newMode;
		}

		public static void SwitchStatus(Status newStatus) {
			status = newStatus;
		}

		/// <summary>
		/// Clears the queues, the listed events and the timestamps; onFinish and onStateChanged are
		/// left in place.
		/// </summary>
		public static void Reset() {
			startTime = 0;
			endTime = 0;

			serverFilesInfo.Clear();
			pendingUpdates.Clear();
			downloadedUpdates.Clear();
			ResetEvents();

			status = Status.IDLE;
			mode = Mode.NONE;
		}

		public static void ResetEvents() {
			onBegin = null;
			onProgressUpdate = null;
			onComplete = null;
			onError = null;
			onFailed = null;
			onInsufficientDiskSpace = null;
		}

		static void _Begin() {
			Watchdog.Log("[Patcher] Begin");
			status = Status.BEGIN;

			startTime = Common.getTimeStamp();

			var breakInterval = 0f;

			// In non-silent mode a waiting indicator is shown and the list request is delayed by
			// 500 ms; silent mode starts immediately.
			if (mode != Mode.SLIENT) {
				Game.NetworkWaiting();

				breakInterval = 500f;
			}

			Timer.Create(breakInterval, () => {
				// Get Server Side File List
				_GetServerFilesInfo((jsonString) => {
					var result = JsonFx.Json.JsonReader.Deserialize<PatchJSON>(jsonString);

					foreach (PatchJSON.PatchItem patchItem in result.items) {
						// Add throws on a repeated name, so each item name in the server list must
						// be unique.
						serverFilesInfo.Add(patchItem.name, patchItem.hash);
					}

					Watchdog.Log("[Patcher] Server side file list: " + serverFilesInfo.Count + " file(s)");
					// Only entries whose file is missing or whose recorded hash differs from the
					// server's hash are queued.
					pendingUpdates = BundleManager.BundleDatabase.IntegrityValidation(serverFilesInfo);

					if (mode != Mode.SLIENT) {
						Game.NetworkCompleted();
					}

					if (pendingUpdates.Count == 0) {
						Watchdog.Log("[Patcher] No pending file");
						_Done();
					}
					else {
						Watchdog.Log("[Patcher] Start patching... (Pending: " + pendingUpdates.Count + ")");
						Game.RunAction(onBegin);
						// The first download starts after 500 ms; later ones are chained from each
						// success callback.
						Timer.Create(500, _ProcessDownloadQueue).Run(false);
					}
				});

			}).Run(false);
		}

		static void _Progressing(string name, int downloaded, int total) {
			Watchdog.Log("[Patcher] Progressing " + downloaded + "/" + total);
			status = Status.PROGRESSING;

			Game.RunAction(onProgressUpdate, downloaded, total, name);
		}

		static void _InsufficientDiskSpace() {
			Watchdog.LogError("[Patcher] Insufficient Disk Space (Need: " + Config.MIN_AVAILABLE_DISK_SPACE + ", Availble: " + SystemInformation.AvailableDiskSpace + ")");
			status = Status.WAITING;

			// Handlers receive _Begin as the action to call when they want to retry.
			Game.RunAction(onInsufficientDiskSpace, new Action(_Begin));
		}

		static void _Downloaded(string name, string hash) {
			Watchdog.Log("[Patcher] Downloaded \"" + name + "\" (Hash: " + hash + ")");
			downloadedUpdates.Add(name, hash);
		}

		static void _Done() {
			Watchdog.Log("[Patcher] Done");

			_End();

			// _End runs before the status change, so handlers of onStateChanged and onComplete see
			// empty queues; onFinish follows 500 ms later.
			status = Status.DONE;
			Game.RunAction(onComplete);
		}

		static void _Failed(URLRequest request = null) {
			Watchdog.Log("[Patcher] Failed");

			_End();

			status = Status.FAILED;
			Game.RunAction(onFailed);
		}

		static void _End() {
			Watchdog.Log("[Patcher] End");
			endTime = Common.getTimeStamp();

			Timer.Create(500, () => {
				Game.RunAction(onFinish);
				onFinish = null;
			}).Run(false);

			_CleanUp();
		}

		static void _CleanUp() {
			serverFilesInfo.Clear();
			pendingUpdates.Clear();
			downloadedUpdates.Clear();
		}

		static void _GetServerFilesInfo(Action<string> onComplete) {
			Watchdog.Log("[Patcher] Getting server side file list");

			status = Status.WAITING;

			var request = new URLRequest(Config.Patch_Server_URL + "/patchInfo.json?t=" + Common.getTimeStamp() + "&version=" + Config.VERSION.ToString("#,##0.00"), (r) => {
				Game.RunAction(onComplete, r.RespondText);
			},
			(r) => {
				// Non-silent mode hands the failed request to Game.NetworkFailed; silent mode ends
				// the patch as failed.
				if (mode != Mode.SLIENT) {
					Game.NetworkFailed(r);
				}
				else {
					_Failed(null);
				}
			},
			() => {
				// cancelled
			});

			request.Send(mode == Mode.SLIENT ? -1 : 0, GetInfoTimeout);
		}

		static void _ProcessDownloadQueue() {
			if (pendingUpdates.Count == 0) {
				_Done();
				return;
			}

			var pair = pendingUpdates.First();
			var name = pair.Key;
			var hash = pair.Value;

			// Progress is reported before the entry is removed, e.g. 2 done and 3 pending reports
			// 2 of 5 for the item now starting.
			_Progressing(pair.Key, downloadedUpdates.Count, pendingUpdates.Count + downloadedUpdates.Count);
			pendingUpdates.Remove(name);

			BundleManager.BundleDownloader.DownloadBundle(Config.Patch_Server_URL + "/" + name + ".zip?t=" + Watchdog.GetTimeStamp(), name, hash, () => {
				_Downloaded(name, hash);
				// Silent mode waits 1500 ms on low-end devices or 500 ms otherwise between
				// downloads; normal mode continues at once.
				Timer.Create(mode == Mode.SLIENT ? (SystemInformation.IsLowEndDevice ? 1500f : 500f) : 0f, _ProcessDownloadQueue).Run(false);
			},

			(error, request) => {
				// Only download errors end or hand off the patch here; other errors go to onError,
				// and the queue does not advance on its own because the failed entry was already
				// removed.
				if (error == BundleManager.BundleDownloader.Error.DOWNLOAD_ERROR) {
					if (mode != Mode.SLIENT) {
						Game.NetworkFailed(request);
					}
					else {
						_Failed(request);
					}
				}
				else {
					if (onError != null) {
						onError(error, request);
					}
				}
			});
		}
	}
}
