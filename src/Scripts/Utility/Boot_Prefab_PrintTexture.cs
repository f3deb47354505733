/*
 * Debug tool: an on-screen button dumps every loaded texture larger than 32 pixels in both width
 * and height. Rows are sorted by area, largest first, and written as tab-separated width, height
 * and name. The file is sw{N}.txt in persistentDataPath; NUM_PRINT goes up after each dump, so
 * presses write sw0.txt, sw1.txt and so on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class Boot_Prefab_PrintTexture : MonoBehaviour {
	public struct TextureInfo {
		public int width;
		public int height;
		public string name;
	}
	public static int NUM_PRINT = 0;

	void OnGUI() {
		if (GUI.Button(new Rect(300,300,100,100), "Print\nTextures")) {
			PrintTextures();
		}
	}

	public void PrintTextures() {
		// Unused assets are unloaded first, so textures with no references left drop out of the
		// list.
		Resources.UnloadUnusedAssets();
		List<TextureInfo> li = new List<TextureInfo>();
		Object[] ov = Resources.FindObjectsOfTypeAll(typeof(Texture));
		Texture tex = null;
		foreach (Object o in ov) {
			tex = o as Texture;
			// A 32x32 or 64x32 texture is skipped, and 33x33 is kept.
			if (tex.width > 32 && tex.height > 32) {
				li.Add(new TextureInfo{width = tex.width, height = tex.height, name = tex.name});
			}
		}

		var q = li.OrderByDescending(info => info.width * info.height);
		li = q.ToList();

		StreamWriter sw = new StreamWriter( Application.persistentDataPath + "/sw" + NUM_PRINT + ".txt");
		foreach (TextureInfo temp in li) {
			sw.WriteLine((temp.width + "\t" + temp.height + "\t" + temp.name));
		}
		sw.Close();
		NUM_PRINT++;
	}
}
