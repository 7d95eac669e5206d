// Helper of the engine stand-in (not engine API): builds GameObject trees from JSON layouts, for
// Resources.Load (prefabs, src/Resources/**.json) and for Host.LoadScene (scenes, src/Scenes/*.json).
//
// Layout format:
//   object   { "name": "X", "active": true (default), "layer": "UI", "tag": "MainCamera",
//              "components": [ component ... ], "children": [ object ... ] }
//   prefab   { "prefab": "Prefabs/X", "name"?: "Y", "active"?: false, "layer"?, "tag"?,
//              "components"?: [ ... ] (fields set on the copy's component of that type, added if it has none),
//              "children"?: [ ... ] (added under the copy) }
//   component { "type": "ClassName", "field or property": value, ... }
//              type: a class name (short or full) of any loaded assembly; "Transform"/"RectTransform" set the
//              object's transform (RectTransform replaces the Transform).
//   values:  numbers, strings, booleans; enums by name; colours [r,g,b(,a)]; vectors
//            [x,y(,z(,w))]; Quaternion [x,y,z] (Euler degrees) or [x,y,z,w]; Rect [x,y,w,h]; arrays and lists
//            of any of these; [Serializable] classes as { "member": value }.
//            A GameObject/Transform/component field takes a path: "." (the layout's root), "A/B" (from the
//            root), "/Name/A" (from the scene's root objects, resolved when the layout is placed in the scene).
//            An asset field (or any field with a value "@Path") takes "@Resources/path".
//            A UnityEvent field/property takes [ { "target": "path", "method": "TypeName.Method", "arg": v } ]:
//            each entry is a listener calling that method (any access level) on the target's component of
//            that type, with arg converted to the method's parameter (a path for object parameters), or with
//            the event's value (UnityEvent<T>) when the method takes one parameter and no arg is given.
//            Camera "cullingMask": a list of layer names, or an int.
//   layers:  names; Default=0, TransparentFX=1, Ignore Raycast=2, Water=4, UI=5, others numbered from 8 in the
//            order first seen; an object without "layer" takes its parent's.
//   scene file: { "name"?, "objects": [ ... ] }, or a single root object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	// What a layout gave an object that has to be redone on its copies: "/" references (resolved when placed in
	// the scene) and event bindings (applied to the copy's fresh UnityEvents).
	internal sealed class LayoutRecords
	{
		public readonly List<SceneRef> sceneRefs = new List<SceneRef>();
		public readonly List<EventBinding> events = new List<EventBinding>();
	}

	internal sealed class SceneRef
	{
		public Component component;
		public string member;
		public int index = -1;
		public string path;
		public Type type;
	}

	internal sealed class EventBinding
	{
		public Component component;
		public string member;
		public List<Listener> listeners = new List<Listener>();
	}

	internal sealed class Listener
	{
		public GameObject target;
		public string targetScenePath;
		public string typeName, method;
		public bool hasArg;
		public object arg;
		public string argScenePath;
		public Type argType;
	}

	internal static class Layout
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// ---- layers ----
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5
		};
		internal static int LayerOf(string name)
		{
			if (layers.TryGetValue(name, out int n)) return n;
			n = Math.Max(8, layers.Values.Max() + 1);
			if (n > 31) { Debug.LogWarning("Layout: too many layers, " + name + " is Default"); return 0; }
			layers[name] = n;
			return n;
		}

		// ---- types ----
		// A component class by short or full name, in any loaded assembly.
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out Type found)) return found;
			Type best = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic) continue;
				string an = a.GetName().Name;
				if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard" || an.StartsWith("xunit")) continue;
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
				{
					if (!typeof(Component).IsAssignableFrom(t)) continue;
					if (t.FullName == name) { best = t; break; }
					if (t.Name == name && best == null) best = t;
				}
				if (best != null && best.FullName == name) break;
			}
			if (best != null) typeCache[name] = best;
			return best;
		}

		// ---- scenes ----

		internal static void LoadScene(string name)
		{
			string file = Path.Combine(Host.dataRoot, "Scenes", name + ".json");
			if (!File.Exists(file))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + file);
				return;
			}
			using JsonDocument doc = ParseFile(file);
			if (doc == null) return;
			JsonElement r = doc.RootElement;
			IEnumerable<JsonElement> nodes = r.TryGetProperty("objects", out JsonElement objects) ? objects.EnumerateArray() : new[] { r };
			var built = nodes.Select(n => Build(n, name)).Where(g => g != null).ToList();
			foreach (GameObject g in built)
			{
				Engine.SetInScene(g, true);
				Engine.roots.Add(g);
			}
			foreach (GameObject g in built) ResolveSceneRefs(g);
			foreach (GameObject g in built)
				if (g.isLive) Engine.Activate(g);
		}

		static JsonDocument ParseFile(string file)
		{
			try
			{
				return JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			}
			catch (Exception e)
			{
				Debug.LogError("Layout " + file + ": " + e.Message);
				return null;
			}
		}

		// An asset: the layout file built into a detached GameObject (not in the scene).
		internal static GameObject LoadAsset(string file, string defaultName)
		{
			using JsonDocument doc = ParseFile(file);
			if (doc == null) return null;
			return Build(doc.RootElement, defaultName);
		}

		// ---- building ----

		sealed class Ctx
		{
			public GameObject root;
			public readonly List<(Component comp, JsonElement spec)> fields = new List<(Component, JsonElement)>();
			public readonly List<Action> deferred = new List<Action>();
		}

		static GameObject Build(JsonElement node, string defaultName)
		{
			var ctx = new Ctx();
			GameObject root = BuildObject(node, null, 0, ctx, defaultName);
			if (root == null) return null;
			ctx.root = root;
			foreach (var (comp, spec) in ctx.fields) SetFields(comp, spec, ctx);
			foreach (Action a in ctx.deferred) a();
			return root;
		}

		static GameObject BuildObject(JsonElement node, Transform parent, int parentLayer, Ctx ctx, string defaultName)
		{
			if (node.ValueKind != JsonValueKind.Object) return null;
			GameObject g;
			bool isPrefab = node.TryGetProperty("prefab", out JsonElement prefab);
			if (isPrefab)
			{
				GameObject asset = Resources.LoadLayoutAsset(prefab.GetString());
				if (asset == null)
				{
					Debug.LogError("Layout: no prefab " + prefab.GetString());
					return null;
				}
				g = Cloner.CopyTree(asset, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
			}
			else g = new GameObject(Str(node, "name") ?? defaultName ?? "GameObject", false);
			if (Str(node, "name") is string name) g.name = name;
			if (node.TryGetProperty("active", out JsonElement active)) g.m_active = active.GetBoolean();
			if (node.TryGetProperty("layer", out JsonElement layer)) SetLayer(g, layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerOf(layer.GetString()), isPrefab);
			else if (!isPrefab) g.layer = parentLayer;
			if (Str(node, "tag") is string tag) g.tag = tag;
			if (parent != null)
			{
				g.transform.m_parent = parent;
				parent.children.Add(g.transform);
			}
			if (node.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement spec in comps.EnumerateArray())
				{
					string typeName = Str(spec, "type");
					Type type = typeName == null ? null : FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError("Layout: unknown component type " + typeName + " on " + g.name);
						continue;
					}
					Component c = typeof(Transform).IsAssignableFrom(type) ? g.AddComponentDetached(type)
						: isPrefab ? (g.components.FirstOrDefault(x => x.GetType() == type) ?? g.AddComponentDetached(type))
						: g.AddComponentDetached(type);
					ctx.fields.Add((c, spec));
				}
			if (node.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray())
					BuildObject(child, g.transform, g.layer, ctx, null);
			return g;
		}

		static void SetLayer(GameObject g, int layer, bool recursive)
		{
			g.layer = layer;
			if (recursive)
				foreach (Transform t in g.transform.children) SetLayer(t.gameObject, layer, true);
		}

		static string Str(JsonElement e, string name) =>
			e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

		// ---- members ----

		static MemberInfo FindMember(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsInitOnly) return f;
				PropertyInfo p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static Type MemberType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
		static object GetMember(object o, MemberInfo m) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
		static void SetMember(object o, MemberInfo m, object v)
		{
			if (m is FieldInfo f) f.SetValue(o, v);
			else if (((PropertyInfo)m).SetMethod is MethodInfo set) set.Invoke(o, new[] { v });
			else Debug.LogError("Layout: " + m.DeclaringType.Name + "." + m.Name + " cannot be set");
		}

		static void SetFields(Component comp, JsonElement spec, Ctx ctx)
		{
			foreach (JsonProperty p in spec.EnumerateObject())
			{
				if (p.Name == "type") continue;
				if (comp is Camera cam && p.Name == "cullingMask")
				{
					cam.cullingMask = p.Value.ValueKind == JsonValueKind.Array
						? p.Value.EnumerateArray().Aggregate(0, (mask, l) => mask | (1 << LayerOf(l.GetString())))
						: p.Value.GetInt32();
					continue;
				}
				MemberInfo m = FindMember(comp.GetType(), p.Name);
				if (m == null)
				{
					Debug.LogError("Layout: " + comp.GetType().Name + " has no field " + p.Name + " (on " + comp.gameObject.name + ")");
					continue;
				}
				Type mt = MemberType(m);
				if (Cloner.IsEventType(mt))
				{
					BindEvent(comp, m, p.Value, ctx);
					continue;
				}
				try
				{
					Assign(p.Value, mt, v => SetMember(comp, m, v), ctx, comp, p.Name, -1);
				}
				catch (Exception e)
				{
					Debug.LogError("Layout: " + comp.GetType().Name + "." + p.Name + " on " + comp.gameObject.name + ": " + e.Message);
				}
			}
		}

		static bool IsSceneObjectType(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

		// Converts a JSON value to type t and gives it to set (now, or once the layout is built for paths).
		static void Assign(JsonElement v, Type t, Action<object> set, Ctx ctx, Component comp, string member, int index)
		{
			if (v.ValueKind == JsonValueKind.Null) { set(null); return; }
			if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String)
			{
				string s = v.GetString();
				if (s.StartsWith("@")) { set(Resources.Load(s.Substring(1), t)); return; }
				if (!IsSceneObjectType(t) && t != typeof(Object)) { set(Resources.Load(s, t)); return; }
				if (s.StartsWith("/"))
				{
					if (comp == null) { Debug.LogError("Layout: a scene path \"" + s + "\" can only be given to a field of a component"); return; }
					Records(comp.gameObject).sceneRefs.Add(new SceneRef { component = comp, member = member, index = index, path = s, type = t });
					return;
				}
				ctx.deferred.Add(() => set(Resolve(ctx.root, s, t)));
				return;
			}
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				JsonElement[] items = v.EnumerateArray().ToArray();
				Array arr = Array.CreateInstance(et, items.Length);
				set(arr);
				for (int i = 0; i < items.Length; i++)
				{
					int k = i;
					Assign(items[i], et, x => arr.SetValue(x, k), ctx, comp, member, k);
				}
				return;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(t);
				JsonElement[] items = v.EnumerateArray().ToArray();
				foreach (JsonElement _ in items) list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
				set(list);
				for (int i = 0; i < items.Length; i++)
				{
					int k = i;
					Assign(items[i], et, x => list[k] = x, ctx, comp, member, k);
				}
				return;
			}
			set(Value(v, t, ctx));
		}

		// A plain value: primitives, strings, enums, the engine's structs, [Serializable] objects.
		static object Value(JsonElement v, Type t, Ctx ctx)
		{
			Type u = Nullable.GetUnderlyingType(t) ?? t;
			if (u == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (u == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (u.IsEnum)
				return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(u, v.GetInt64()) : Enum.Parse(u, v.GetString(), true);
			if (u.IsPrimitive || u == typeof(decimal))
				return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetDouble(), u, System.Globalization.CultureInfo.InvariantCulture);
			if (u == typeof(object))
				return v.ValueKind switch
				{
					JsonValueKind.String => v.GetString(),
					JsonValueKind.True => true,
					JsonValueKind.False => false,
					JsonValueKind.Number => v.TryGetInt32(out int i) ? i : (object)v.GetSingle(),
					_ => v.GetRawText()
				};
			if (v.ValueKind == JsonValueKind.Array && u.IsValueType) return Struct(v.EnumerateArray().Select(x => x.GetSingle()).ToArray(), u);
			if (v.ValueKind == JsonValueKind.Object)
			{
				object o = u.IsValueType ? Activator.CreateInstance(u) : Activator.CreateInstance(u, true);
				foreach (JsonProperty p in v.EnumerateObject())
				{
					MemberInfo m = FindMember(u, p.Name);
					if (m == null) { Debug.LogError("Layout: " + u.Name + " has no member " + p.Name); continue; }
					object box = o;
					Assign(p.Value, MemberType(m), x => SetMember(box, m, x), ctx, null, null, -1);
				}
				return o;
			}
			throw new FormatException("cannot make a " + u.Name + " of " + v.GetRawText());
		}

		static object Struct(float[] n, Type t)
		{
			if (t == typeof(Quaternion) && n.Length == 3) return EM.Euler(n[0], n[1], n[2]);
			string[] names = t.Name == "Color" || t.Name == "Color32" ? new[] { "r", "g", "b", "a" } : new[] { "x", "y", "z", "w" };
			FieldInfo[] fields = names.Select(x => t.GetField(x)).ToArray();
			if (fields[0] != null && fields[1] != null)
			{
				object o = Activator.CreateInstance(t);
				for (int i = 0; i < names.Length; i++)
				{
					if (fields[i] == null) continue;
					float value = i < n.Length ? n[i] : (names[i] == "a" ? 1f : 0f);
					fields[i].SetValue(o, Convert.ChangeType(value, fields[i].FieldType));
				}
				return o;
			}
			ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == n.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
			if (ctor != null) return ctor.Invoke(n.Cast<object>().ToArray());
			throw new FormatException("cannot make a " + t.Name + " of " + n.Length + " numbers");
		}

		// A path from the layout root: "." is the root, "A/B" a descendant (inactive ones too).
		static object Resolve(GameObject root, string path, Type t)
		{
			Transform found = path == "." || path == "" ? root.transform : root.transform.Find(path);
			if (found == null)
			{
				Debug.LogError("Layout " + root.name + ": no object at path " + path);
				return null;
			}
			return AsReference(found.gameObject, t, path);
		}

		static object AsReference(GameObject g, Type t, string path)
		{
			if (t == typeof(GameObject) || t == typeof(Object)) return g;
			if (t == typeof(Transform)) return g.transform;
			Component c = g.GetComponent(t);
			if (c == null) Debug.LogError("Layout: the object at " + path + " has no " + t.Name);
			return c;
		}

		static LayoutRecords Records(GameObject g) => g.layoutRecords ??= new LayoutRecords();

		// ---- "/" references ----

		// Resolves the "/" references of a tree that has just been placed in the scene.
		internal static void ResolveSceneRefs(GameObject g)
		{
			if (g.layoutRecords != null)
				foreach (SceneRef r in g.layoutRecords.sceneRefs)
				{
					GameObject target = Engine.FindInScene(r.path, true);
					if (target == null) { Debug.LogError("Layout: no scene object at " + r.path + " (for " + r.component.GetType().Name + "." + r.member + ")"); continue; }
					object value = AsReference(target, r.type, r.path);
					MemberInfo m = FindMember(r.component.GetType(), r.member);
					if (r.index < 0) SetMember(r.component, m, value);
					else if (GetMember(r.component, m) is IList list && r.index < list.Count) list[r.index] = value;
				}
			foreach (Transform t in g.transform.children.ToArray()) ResolveSceneRefs(t.gameObject);
		}

		// ---- events ----

		static void BindEvent(Component comp, MemberInfo m, JsonElement v, Ctx ctx)
		{
			var binding = new EventBinding { component = comp, member = m.Name };
			foreach (JsonElement e in v.EnumerateArray())
			{
				string method = Str(e, "method") ?? "";
				int dot = method.LastIndexOf('.');
				var l = new Listener { typeName = dot > 0 ? method.Substring(0, dot) : "", method = dot > 0 ? method.Substring(dot + 1) : method };
				string target = Str(e, "target") ?? ".";
				if (target.StartsWith("/")) l.targetScenePath = target;
				else ctx.deferred.Add(() => l.target = (GameObject)Resolve(ctx.root, target, typeof(GameObject)));
				if (e.TryGetProperty("arg", out JsonElement arg))
				{
					l.hasArg = true;
					Type pt = ParameterType(l);
					l.argType = pt;
					if (pt != null && IsSceneObjectType(pt) && arg.ValueKind == JsonValueKind.String && arg.GetString().StartsWith("/"))
						l.argScenePath = arg.GetString();
					else if (pt != null)
						Assign(arg, pt, x => l.arg = x, ctx, null, null, -1);
					else
						l.arg = Value(arg, typeof(object), ctx);
				}
				binding.listeners.Add(l);
			}
			Records(comp.gameObject).events.Add(binding);
			ctx.deferred.Add(() => Apply(binding));
		}

		static Type ParameterType(Listener l)
		{
			Type t = FindType(l.typeName);
			MethodInfo m = t == null ? null : Engine.FindMethods(t, l.method).FirstOrDefault(x => x.GetParameters().Length == 1);
			return m?.GetParameters()[0].ParameterType;
		}

		// Adds the binding's listeners to the component's event (made if it has none).
		static void Apply(EventBinding b)
		{
			MemberInfo m = FindMember(b.component.GetType(), b.member);
			object ev = GetMember(b.component, m);
			if (ev == null)
			{
				ev = Activator.CreateInstance(MemberType(m), true);
				SetMember(b.component, m, ev);
			}
			MethodInfo add = ev.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(x => x.Name == "AddListener" && x.GetParameters().Length == 1);
			if (add == null) { Debug.LogError("Layout: " + ev.GetType().Name + " has no AddListener"); return; }
			Type d = add.GetParameters()[0].ParameterType;
			ParameterInfo[] ps = d.GetMethod("Invoke").GetParameters();
			foreach (Listener l in b.listeners)
			{
				Delegate del;
				if (ps.Length == 0)
				{
					Action a = () => Fire(l, null, false);
					del = Delegate.CreateDelegate(d, a.Target, a.Method);
				}
				else
					del = (Delegate)typeof(Layout).GetMethod(nameof(MakeListener), BindingFlags.Static | BindingFlags.NonPublic)
						.MakeGenericMethod(ps[0].ParameterType).Invoke(null, new object[] { d, l });
				add.Invoke(ev, new object[] { del });
			}
		}

		static Delegate MakeListener<T>(Type d, Listener l)
		{
			Action<T> a = x => Fire(l, x, true);
			return Delegate.CreateDelegate(d, a.Target, a.Method);
		}

		static void Fire(Listener l, object eventValue, bool hasEventValue)
		{
			GameObject target = l.target ?? (l.targetScenePath != null ? Engine.FindInScene(l.targetScenePath, true) : null);
			if (!target) { Debug.LogError("Event listener " + l.typeName + "." + l.method + ": its target is missing"); return; }
			Component c = target.components.FirstOrDefault(x => !x.destroyed && Engine.TypeHasName(x.GetType(), l.typeName));
			if (c == null) { Debug.LogError("Event listener: " + target.name + " has no " + l.typeName); return; }
			MethodInfo[] ms = Engine.FindMethods(c.GetType(), l.method).ToArray();
			MethodInfo one = ms.FirstOrDefault(x => x.GetParameters().Length == 1), none = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
			MethodInfo pick = l.hasArg || hasEventValue ? (one ?? none) : (none ?? one);
			if (pick == null) { Debug.LogError("Event listener: " + c.GetType().Name + " has no method " + l.method); return; }
			object[] args = null;
			if (pick.GetParameters().Length == 1)
			{
				object a = l.hasArg ? (l.argScenePath != null ? AsReference(Engine.FindInScene(l.argScenePath, true), l.argType, l.argScenePath) : l.arg) : eventValue;
				Type pt = pick.GetParameters()[0].ParameterType;
				if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
				args = new[] { a };
			}
			object r = Engine.Invoke(c, pick, args);
			if (r is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e, null);
		}

		// ---- copies ----

		// The records of a copied object, pointed at the copies; its events get the bindings again. The "/"
		// references are redone only for copies of assets (a copy of a scene object has its fields' values).
		internal static void CopyRecords(LayoutRecords from, GameObject to, Dictionary<Object, Object> map, bool withSceneRefs)
		{
			T Map<T>(T o) where T : Object => o != null && map.TryGetValue(o, out Object m) ? (T)m : o;
			LayoutRecords r = Records(to);
			if (withSceneRefs)
				foreach (SceneRef s in from.sceneRefs)
					r.sceneRefs.Add(new SceneRef { component = Map(s.component), member = s.member, index = s.index, path = s.path, type = s.type });
			foreach (EventBinding b in from.events)
			{
				var nb = new EventBinding { component = Map(b.component), member = b.member };
				foreach (Listener l in b.listeners)
					nb.listeners.Add(new Listener
					{
						target = Map(l.target), targetScenePath = l.targetScenePath, typeName = l.typeName, method = l.method,
						hasArg = l.hasArg, arg = l.arg is Object o ? Map(o) : l.arg, argScenePath = l.argScenePath, argType = l.argType
					});
				r.events.Add(nb);
				Apply(nb);
			}
		}
	}
}
