// Stand-in for UnityEngine's AssetBundle. There is no Unity bundle format here and src/ only downloads and unzips
// ready-made `.unity3d` files, so a bundle just holds its file's bytes; mainAsset is a TextAsset of them.
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public Object mainAsset { get; private set; }

		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path))
				return null;
			TextAsset main = new TextAsset(File.ReadAllBytes(path));
			main.name = Path.GetFileNameWithoutExtension(path);
			return new AssetBundle { mainAsset = main, name = main.name };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && mainAsset != null)
				DestroyImmediate(mainAsset);
			mainAsset = null;
		}
	}
}
