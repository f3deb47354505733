// Stand-in for UnityEngine's AssetBundle. There is no Unity bundle format here and src/ only downloads and unzips
// ready-made `.unity3d` files, so a bundle just holds its file: mainAsset is a Texture2D of an image file, else a TextAsset of its bytes.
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
			byte[] bytes = File.ReadAllBytes(path);
			Texture2D tex = new Texture2D(1, 1);
			Object main = tex.LoadImage(bytes) ? tex : new TextAsset(bytes);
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
