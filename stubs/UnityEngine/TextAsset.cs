// Stand-in for the Unity engine's TextAsset: a text file under Resources (Resources.Load<TextAsset>), its
// content as text.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : UnityEngine.Object
	{
		byte[] data = new byte[0];

		public string text => Encoding.UTF8.GetString(data);
		public override string ToString() => text;

		internal static TextAsset FromFile(string path) => new TextAsset { data = File.ReadAllBytes(path) };
	}
}
