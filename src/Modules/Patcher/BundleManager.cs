/*
 * Manages downloaded asset bundles in a local "bundles" folder under the app's persistent data
 * path. Each bundle's file base name is the MD5 of its logical name plus the platform suffix, and
 * it is stored either as a .zip or, after extraction, as a .unity3d file. Bundles are fetched by
 * BundleDownloader, saved as a zip, extracted, and checked against an expected SHA-1.
 * BundleDatabase keeps each name's expected hash in memory and rewrites db.json on every change.
 * Loading first extracts any pending zip, then opens the extracted file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Native;

namespace ResourcesManager
{
	public class BundleManager
	{
		static string platformSuffix {
			get {
				return "_Android";
			}
		}

		public static void Init() {
			BundleDatabase.Init();
		}

		/// <summary>
		/// Takes an already-hashed name, not a logical one. With null content, only the hash entry
		/// is recorded and no zip is written.
		/// </summary>
		public static void Save(string encryptedName, string hash, byte[] content = null)
		{
			StorageUtility.EnsureStoragePath();

			string zipPath = _GetZipPath(encryptedName);

			if (content != null) {
				File.WriteAllBytes(zipPath, content);
			}

			// The hash is stored before any extraction or verification, so a caller must remove it
			// on failure.
			BundleDatabase.SetBundleHash(encryptedName, hash);
		}

		public static void Preload(string name) {
			_UnzipBundle(name);
		}


		public static void Preload(List<string> names) {
			foreach (string name in names) {
				Preload(name);
			}
		}


		/// <summary>
		/// Extracts a pending zip before building the path. The same MD5 of name plus suffix is
		/// used by every path helper in this class, so both steps resolve the same file. Returns
		/// null when no extracted file exists.
		/// </summary>
		public static AssetBundle Load(string name)
		{
			Preload(name);

			string md5 = Encryption.MD5(name + platformSuffix);
			string bundlePath = _GetBundlePath(md5);

			if (File.Exists(bundlePath)) {
				return AssetBundle.CreateFromFile(bundlePath);
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// Returns a clone of the main asset, or null if the bundle or its main asset is missing or
		/// any step throws; exceptions are logged rather than rethrown.
		/// </summary>
		public static T LoadMainAsset<T>(string name) where T : UnityEngine.Object
		{
			T asset = null;

			try {
				AssetBundle bundle = Load(name);
				if (bundle == null || bundle.mainAsset == null) {
					return asset;
				}

				asset = UnityEngine.Object.Instantiate(bundle.mainAsset) as T;
				// Unload(true) also destroys assets loaded from the bundle, which is why the
				// instantiated copy is returned rather than mainAsset itself.
				bundle.Unload(true);
				return asset;
			}
			catch (Exception ex) {
				Watchdog.LogException(ex);
			}

			return null;
		}

		public static void WipeData()
		{
			// Recursive delete that removes db.json together with every bundle. Directory.Delete
			// throws if the folder does not exist.
			Directory.Delete(StorageUtility.GetStoragePath(), true);
		}

		static string _GetZipPath(string encryptedName)
		{
			return Path.Combine(StorageUtility.GetStoragePath(), encryptedName + ".zip");
		}

		static string _GetBundlePath(string encryptedName)
		{
			return Path.Combine(StorageUtility.GetStoragePath(), encryptedName + ".unity3d");
		}

		/// <summary>
		/// Does nothing when no zip exists, so repeated calls after the first extraction only check
		/// for the file.
		/// </summary>
		static void _UnzipBundle(string name)
		{
			string encryptedName = Encryption.MD5(name + platformSuffix);
			string zipPath = _GetZipPath(encryptedName);

			if (File.Exists(zipPath)) {
				StorageUtility.EnsureStoragePath();
				ZipUtility.UnzipFile(zipPath, StorageUtility.GetStoragePath());
				_RemoveZip(name);
			}
		}

		static void _RemoveZip(string name)
		{
			string encryptedName = Encryption.MD5(name + platformSuffix);
			System.IO.File.Delete(_GetZipPath(encryptedName));
		}

		static void _RemoveBundle(string name)
		{
			string encryptedName = Encryption.MD5(name + platformSuffix);
			System.IO.File.Delete(_GetZipPath(encryptedName));
			System.IO.File.Delete(_GetBundlePath(encryptedName));
		}

		public static void UnzipMonsterTextures(List<int> ids)
		{
			foreach (int id in ids) {
				// For id 12, the logical name is "/_MonsterTextures/12n", which is then hashed
				// like any other name.
				Preload("/_MonsterTextures/" + id + "n");
			}
		}


#region StorageUtility

		class StorageUtility
		{
			public static void EnsureStoragePath()
			{
				string storagePath = GetStoragePath();

				if (!Directory.Exists(storagePath)) {
					Directory.CreateDirectory(storagePath);
				}
			}

			public static string GetStoragePath()
			{
				return Path.Combine(Application.persistentDataPath, "bundles");
			}

			public static void RemoveStoragePath()
			{
				string storagePath = GetStoragePath();

				if (Directory.Exists(storagePath)) {
					var directory = new DirectoryInfo(storagePath);

					FileInfo[] files = directory.GetFiles();
					foreach (FileInfo file in files) {
						File.Delete(file.FullName);
					}

					Directory.Delete(storagePath);
				}
			}
		}

#endregion


#region ZipUtility
		class ZipUtility
		{
			/// <summary>
			/// The password is applied only when it is non-empty. Entries keep their relative paths
			/// under the destination, and existing files are overwritten by File.Create.
			/// </summary>
			public static void UnzipFile(string path, string destination, string password = "")
			{
				Watchdog.Log("Start unzip - \"" + path + "\"");

				ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = null;
				FileStream fileStream = null;
				Stream zipStream = null;

				try {
					fileStream = File.OpenRead(path);
					zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(fileStream);

					if (!String.IsNullOrEmpty(password)) {
						zipFile.Password = password;
					}

					foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile) {
						if (!entry.IsFile) {
							continue;
						}

						String entryFileName = entry.Name;

						byte[] buffer = new byte[4096];
						zipStream = zipFile.GetInputStream(entry);

						string unzipPath = Path.Combine(destination, entryFileName);
						string directoryName = Path.GetDirectoryName(unzipPath);

						// Creates any missing parent folders for nested entries before the file is
						// written.
						if(directoryName.Length > 0) {
						  Directory.CreateDirectory(directoryName);
						}

						using(FileStream streamWriter = File.Create(unzipPath)) {
						  ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, streamWriter, buffer);
						}
					}
				}
				catch (Exception ex) {
					throw ex;
				}
				finally {
					if (zipFile != null) {
						zipFile.IsStreamOwner = true;
						zipFile.Close();
					}

					if (fileStream != null) {
						fileStream.Close();
					}

					if(zipStream != null) {
						zipStream.Close();
					}

				}


				Watchdog.Log("End unzip");
			}
		}
#endregion

#region BundleDatabase

		public class BundleDatabase
		{
			static Dictionary<string, string> localBundleHash = new Dictionary<string, string>();

			public static int itemCount {
				get {
					return localBundleHash.Count;
				}
			}

			public static void Init() {
				_LoadDatabase();
			}

			/// <summary>
			/// With forceCalculation, the hash is read from the extracted .unity3d file on disk;
			/// otherwise the stored value is returned, or an empty string when the name is unknown.
			/// </summary>
			public static string GetBundleHash(string encryptedName, bool forceCalculation = false) {
				if (forceCalculation) {
					return _CalculateBundleHash(encryptedName);
				}

				if (localBundleHash.ContainsKey(encryptedName)) {
					return localBundleHash[encryptedName];
				}

				return string.Empty;
			}

			/// <summary>
			/// Every add, update or removal rewrites the whole db.json, so a batch of N changes
			/// costs N file writes.
			/// </summary>
			public static void SetBundleHash(string encryptedName, string hash) {
				if (localBundleHash.ContainsKey(encryptedName)) {
					localBundleHash[encryptedName] = hash;
				}
				else {
					localBundleHash.Add(encryptedName, hash);
				}

				_CommitDatabase();
			}

			public static void RemoveBundleHash(string encryptedName) {
				if (localBundleHash.ContainsKey(encryptedName)) {
					localBundleHash.Remove(encryptedName);
				}

				_CommitDatabase();
			}

			public static bool QuickIntegrityValidation()  {
				return IntegrityValidation().Count == 0;
			}

			/// <summary>
			/// Returns the entries whose bundle file is absent or whose stored hash differs from
			/// the given value. With no argument, each stored hash is compared to itself, so only
			/// file existence decides the result.
			/// </summary>
			public static Dictionary<string, string> IntegrityValidation(Dictionary<string, string> validationData = null) {
				var missings = new Dictionary<string, string>();

				if(validationData == null) {
					validationData = localBundleHash;
				}

				foreach (var keyValuePair in validationData) {
					if (!CheckExists(keyValuePair.Key) || GetBundleHash(keyValuePair.Key) != keyValuePair.Value) {
						missings.Add(keyValuePair.Key, keyValuePair.Value);
					}
				}

				return missings;
			}

			/// <summary>
			/// Either form counts, so a bundle whose zip has not been extracted yet still passes.
			/// </summary>
			public static bool CheckExists(string encryptedName) {
				return System.IO.File.Exists(_GetBundlePath(encryptedName)) || System.IO.File.Exists(_GetZipPath(encryptedName));
			}

			static void _LoadDatabase() {
				localBundleHash.Clear();

				if (!File.Exists(_GetBundleHashDatabasePath())) {
					return;
				}

				// The loaded dictionary replaces the cleared one outright. A missing db.json
				// leaves the database empty.
				localBundleHash = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, string>>(File.ReadAllText(_GetBundleHashDatabasePath()));
			}

			static void _CommitDatabase() {
				File.WriteAllText(_GetBundleHashDatabasePath(), JsonFx.Json.JsonWriter.Serialize(localBundleHash));
			}

			static string _GetBundleHashDatabasePath() {
				return Path.Combine(StorageUtility.GetStoragePath(), "db.json");
			}

			static string _CalculateBundleHash(string encryptedName) {
				var hashString = string.Empty;

				var crypto = new System.Security.Cryptography.SHA1CryptoServiceProvider();
				var fileBytes = File.ReadAllBytes(_GetBundlePath(encryptedName));
				var hash = crypto.ComputeHash(fileBytes, 0, fileBytes.Length);

				// Produces uppercase hex with no separators, so an expected hash must use the same
				// form for the string comparison to match.
				hashString = BitConverter.ToString(hash).Replace("-", String.Empty);

				crypto.Clear();

				Watchdog.Log("[Patcher] _CalculateFileHash(" + encryptedName + ") = " + hashString);

				return hashString;
			}

		}
#endregion

#region BundleDownloader

		public class BundleDownloader
		{
			public enum Error {
				NONE,
				USER_CANCELLED,
				HASH_ERROR,
				DOWNLOAD_ERROR,
				DISK_FULL,
				UNKNOWN
			}

			/// <summary>
			/// On success, the response is saved as the zip, extracted, and the zip is deleted. The
			/// extracted bundle's SHA-1 is then compared with the expected hash, and on a mismatch
			/// the hash entry is dropped and HASH_ERROR is reported. Failures in these steps are
			/// reported as DISK_FULL or UNKNOWN, and transport failures as DOWNLOAD_ERROR.
			/// </summary>
			public static void DownloadBundle(string url, string encryptedName, string hash, Action onSuccess, Action<Error, URLRequest> onError, bool slient = false, int timeout = 60) {
				var request = new URLRequest(url, (r) => {
					try {
						Save(encryptedName, hash, r.RespondByteArray);
						ZipUtility.UnzipFile(_GetZipPath(encryptedName), StorageUtility.GetStoragePath());
						File.Delete(_GetZipPath(encryptedName));

						// The hash is read from encryptedName.unity3d, so the archive must contain
						// that file; if it does not, the read throws and the catch reports the
						// error.
						if (BundleDatabase.GetBundleHash(encryptedName, true) != hash) {
							BundleDatabase.RemoveBundleHash(encryptedName);
							if (onError != null) {
								onError(Error.HASH_ERROR, r);
							}
						}
						else if (onSuccess != null) {
							onSuccess();
						}
					}
					catch (Exception ex) {
						Watchdog.LogException(ex);

						// Keeps only the low 16 bits of the HRESULT, which hold the Win32 error
						// code that the check below compares.
						long e = System.Runtime.InteropServices.Marshal.GetHRForException(ex) & 65535;

						// 0x27/0x70 The disk is full
						if (e == 0x27 || e == 0x70) {
							if (onError != null) {
								onError(Error.DISK_FULL, r);
							}
						}
						else {
							if (onError != null) {
								onError(Error.UNKNOWN, r);
							}
						}
					}
					
				}, (r) => {
					if (onError != null) {
						onError(Error.DOWNLOAD_ERROR, r);
					}
					
				});

				// The timeout is given in seconds and passed in milliseconds, so the default of 60
				// becomes 60000.
				request.Send(slient ? -1 : 1, timeout * 1000);
			}
		}
#endregion
	}
}
