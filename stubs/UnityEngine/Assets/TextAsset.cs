// Stand-in for UnityEngine's TextAsset and ScriptableObject: plain assets holding a file's contents / serialized fields.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }

		internal TextAsset(byte[] bytes) { data = bytes; }

		public byte[] bytes { get { return data; } }

		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
	}

	public class ScriptableObject : Object
	{
	}
}
