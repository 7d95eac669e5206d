// Stand-in for the Unity engine's Resources: assets under <Host.dataRoot>/Resources. A layout
// (Resources/<path>.json) is built once into an asset GameObject outside the scene, which Instantiate copies;
// any other file Resources/<path>.<ext> gives a blank placeholder asset of the asked type named after the
// file; no file gives null. Paths are matched without regard to case.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			string file = FindFile(path);
			if (file == null) return null;
			if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) && type != typeof(TextAsset))
			{
				GameObject asset = LoadLayoutAsset(path);
				if (asset == null) return null;
				if (type.IsAssignableFrom(typeof(GameObject))) return asset;
				if (typeof(Component).IsAssignableFrom(type)) return asset.GetComponent(type);
				return null;
			}
			string key = file + "|" + type.FullName;
			if (cache.TryGetValue(key, out Object found) && !found.destroyed) return found;
			// Unity loads the file's real content, but here the new object is empty apart from its
			// name, taken from the file. The exception is a type with a static FromFile(string)
			// method, such as TextAsset, which reads the file through that method.
			Object created = Placeholder(file, type);
			if (created != null) cache[key] = created;
			return created;
		}

		/// <summary>
		/// Unity frees the assets that nothing references, but this unloads nothing: the cache
		/// keeps every asset it holds.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Finish();
			return op;
		}


		// The asset GameObject of the layout Resources/<path>.json, built once.
		internal static GameObject LoadLayoutAsset(string path)
		{
			string key = "layout|" + path.Replace('\\', '/');
			if (cache.TryGetValue(key, out Object found) && !found.destroyed) return (GameObject)found;
			string file = FindFile(path, ".json");
			if (file == null) return null;
			GameObject asset = Layout.LoadAsset(file, Path.GetFileNameWithoutExtension(file));
			if (asset != null) cache[key] = asset;
			return asset;
		}

		internal static void Reset()
		{
			foreach (Object o in cache.Values) if (o is GameObject g) MarkDestroyed(g); else o.destroyed = true;
			cache.Clear();
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children) MarkDestroyed(t.gameObject);
		}

		// Resources/<path>.<ext>, a layout (.json) first; case is ignored.
		static string FindFile(string path, string onlyExtension = null)
		{
			string dir = Path.Combine(Host.dataRoot, "Resources");
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string sub = Directory.EnumerateDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (sub == null) return null;
				dir = sub;
			}
			if (!Directory.Exists(dir)) return null;
			string name = parts[parts.Length - 1];
			var files = Directory.EnumerateFiles(dir)
				.Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"))
				.OrderBy(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? 0 : 1).ThenBy(f => f, StringComparer.Ordinal)
				.ToList();
			if (onlyExtension != null) return files.FirstOrDefault(f => f.EndsWith(onlyExtension, StringComparison.OrdinalIgnoreCase));
			return files.FirstOrDefault();
		}

		// A blank asset of the asked type (or, for a general type, of the type its extension suggests).
		static Object Placeholder(string file, Type type)
		{
			if (type.IsAbstract || type == typeof(Object) || type == typeof(Texture))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				Type guess = ext switch
				{
					".png" or ".jpg" or ".jpeg" or ".psd" or ".tga" or ".bmp" or ".gif" => typeof(Texture2D),
					".wav" or ".mp3" or ".ogg" or ".aif" or ".aiff" => typeof(AudioClip),
					".mat" => typeof(Material),
					".ttf" or ".otf" or ".fontsettings" => typeof(Font),
					".txt" or ".bytes" or ".xml" or ".csv" or ".html" or ".htm" or ".yaml" => typeof(TextAsset),
					_ => null
				};
				if (guess != null && type.IsAssignableFrom(guess)) type = guess;
			}
			if (type.IsAbstract || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			Object o;
			MethodInfo fromFile = type.GetMethod("FromFile", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
			if (fromFile != null && type.IsAssignableFrom(fromFile.ReturnType)) o = (Object)fromFile.Invoke(null, new object[] { file });
			else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				o = (Object)Activator.CreateInstance(type, true);
			else
			{
				ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
				if (ctor == null) return null;
				o = (Object)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType == typeof(int) ? 2 : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
			}
			if (o != null) o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}
	}
}
