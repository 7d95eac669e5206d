// Stand-in for the Unity engine's WWW: a real HTTP GET (HttpClient, in the background) or a file read for
// file:// URLs and plain paths (at once). A coroutine that yields it waits until it has finished; on failure
// text is "" and error is set.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task task;
		byte[] data;
		string failure;

		// Files are read at once (done from the start); HTTP runs in the background.
		public WWW(string url)
		{
			bool http = url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
			task = http ? Task.Run(() => Fetch(url)) : Task.FromResult(0);
			if (!http) Read(url);
		}

		void Read(string url)
		{
			try
			{
				if (url == null) throw new ArgumentNullException(nameof(url));
				string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
				if (!File.Exists(path)) throw new FileNotFoundException("Couldn't open file " + path);
				data = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		async Task Fetch(string url)
		{
			try
			{
				using HttpResponseMessage response = await client.GetAsync(url);
				if (!response.IsSuccessStatusCode) throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
				data = await response.Content.ReadAsByteArrayAsync();
			}
			catch (Exception e)
			{
				failure = e.Message;
				data = null;
			}
		}

		internal bool Wait() { task.Wait(); return true; }
		// Reading a result waits for it.
		public string error { get { task.Wait(); return failure; } }
		public string text { get { task.Wait(); return data == null ? "" : Encoding.UTF8.GetString(data); } }
		// A placeholder (pixels are not decoded): the PNG's size, else 8 x 8, as the engine's
		// question-mark image when the download failed or was no image.
		public Texture2D texture
		{
			get
			{
				task.Wait();
				var tex = new Texture2D(8, 8, TextureFormat.RGBA32, false);
				LoadImageIntoTexture(tex);
				return tex;
			}
		}

		// Sizes the texture as the downloaded image (PNG header); other images leave it as it is.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			task.Wait();
			if (tex == null || data == null || data.Length < 24) return;
			if (data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return;
			tex.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			tex.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
		}
		public void Dispose() { }
	}
}
