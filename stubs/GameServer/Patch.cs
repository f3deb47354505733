// The game server stand-in: the patch files of PatchFolder ("patch" beside the state file). Each file there is a bundle
// under its asset path ("_MonsterTextures/5n.png" is the bundle "/_MonsterTextures/5n"), named as the client names it (the
// MD5 of the path and "_Android") and hashed as its BundleDatabase hashes it (the SHA1 of the bundle's bytes); the files
// under "dlc/" are the DLC. A bundle's zip holds it as "<name>.unity3d". A file that is not there is null (a 404).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		public string PatchFolder;

		// patchInfo.json, <name>.zip, dlc/info.json, dlc/<name>.zip
		object Patch(string path)
		{
			bool dlc = path.StartsWith("dlc/");
			if (dlc) path = path.Substring(4);
			Dictionary<string, string> bundles = Bundles(dlc);
			string file;
			if (path == "patchInfo.json" && !dlc) return new { items = bundles.Select(b => new { name = b.Key, hash = Hash(b.Value) }) };
			if (path == "info.json" && dlc) return bundles.ToDictionary(b => b.Key, b => Hash(b.Value));
			if (!path.EndsWith(".zip") || !bundles.TryGetValue(path.Substring(0, path.Length - 4), out file)) return null;
			var zip = new MemoryStream();
			using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			using (Stream entry = archive.CreateEntry(Path.GetFileNameWithoutExtension(path) + ".unity3d").Open())
				entry.Write(File.ReadAllBytes(file));
			return zip.ToArray();
		}

		// The client's name of each bundle file, by its asset path.
		Dictionary<string, string> Bundles(bool dlc)
		{
			string dir = PatchFolder == null ? null : dlc ? Path.Combine(PatchFolder, "dlc") : PatchFolder;
			var bundles = new Dictionary<string, string>();
			if (dir == null || !Directory.Exists(dir)) return bundles;
			foreach (string file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				string asset = "/" + Path.ChangeExtension(Path.GetRelativePath(dir, file), null).Replace('\\', '/');
				if (!dlc && asset.StartsWith("/dlc/")) continue;
				bundles[Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(asset + "_Android"))).ToLowerInvariant()] = file;
			}
			return bundles;
		}

		static string Hash(string file)
		{
			return Convert.ToHexString(SHA1.HashData(File.ReadAllBytes(file)));
		}
	}
}
