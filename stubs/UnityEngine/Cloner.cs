// Helper of the engine stand-in (not engine API): Instantiate's deep copy of a GameObject tree. Each object and
// component is recreated; the components' serialized fields are copied (for scripts: public and
// [SerializeField] fields; for the engine's own components: all their fields): value types and strings as
// they are, arrays and lists element by element, [Serializable] classes member by member, references to
// objects inside the copied tree pointed at the copies, other references (assets, outside objects) kept.
// UnityEvents get fresh instances with the layout's bindings applied again (LayoutRecords).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, Action<Transform> setup)
		{
			if ((object)original == null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component)
			{
				GameObject source = original as GameObject ?? ((Component)original).gameObject;
				var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				GameObject copy = CopyTree(source, map);
				copy.name = source.name + "(Clone)";
				setup?.Invoke(copy.transform);
				Place(copy, parent);
				return map[original];
			}
			Object clone = original.CloneAsset();
			clone.name = original.name + "(Clone)";
			return clone;
		}

		// Puts a detached copy into the scene (as a root or under parent), resolves its "/" references and
		// runs Awake/OnEnable if it is active.
		internal static void Place(GameObject copy, Transform parent)
		{
			if (parent != null)
			{
				copy.transform.m_parent = parent;
				parent.children.Add(copy.transform);
				Engine.SetInScene(copy, parent.gameObject.inScene);
			}
			else
			{
				Engine.SetInScene(copy, true);
				Engine.roots.Add(copy);
			}
			if (copy.inScene) Layout.ResolveSceneRefs(copy);
			if (copy.isLive) Engine.Activate(copy);
		}

		// A detached copy of the tree (not in the scene, no lifecycle yet); map gets original -> copy.
		internal static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = CreateObjects(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from) CopyComponent(from, (Component)pair.Value, map);
			foreach (var pair in map.ToList())
				if (pair.Key is GameObject g && g.layoutRecords != null)
					Layout.CopyRecords(g.layoutRecords, (GameObject)pair.Value, map, !source.inScene);
			return copy;
		}

		static GameObject CreateObjects(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, false);
			copy.m_active = source.m_active;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			if (source.transform is RectTransform) copy.AddComponentDetached(typeof(RectTransform));
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				if (child.destroyed) continue;
				GameObject cc = CreateObjects(child.gameObject, map);
				cc.transform.m_parent = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform ft)
			{
				((Transform)to).CopyTransformFrom(ft);
				return;
			}
			if (from is Behaviour fb) ((Behaviour)to).m_enabled = fb.m_enabled;
			(from as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			CopyMembers(from, to, map, 0);
			FillDefaults(to, 0);
			(to as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}

		// As the engine's serializer does for scripts, a serialized field is never null: a string is "", an array
		// or list empty, a [Serializable] class a new instance.
		internal static void FillDefaults(object o, int depth)
		{
			if (depth > 7 || IsEngineType(o.GetType())) return;
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				object value = null;
				if (t == typeof(string)) value = "";
				else if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
				else if (IsSerializableClass(t) || (IsEventType(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
				{
					value = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(t, true) : RuntimeHelpers_GetUninitialized(t);
					FillDefaults(value, depth + 1);
				}
				if (value != null) f.SetValue(o, value);
			}
		}

		static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
			&& t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !t.IsGenericTypeDefinition;

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// The fields the engine saves: for its own types all of them, for scripts the public and
		// [SerializeField] ones that are not [NonSerialized]; never delegates.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
				&& t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsNotSerialized) continue;
					if (!engine && f.IsInitOnly) continue;
					if (engine || f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField")) list.Add(f);
				}
			}
			cached = list.ToArray();
			fieldCache[type] = cached;
			return cached;
		}

		static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

		static void CopyMembers(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			bool engine = IsEngineType(from.GetType());
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object value = f.GetValue(from);
				if (IsEventType(f.FieldType))
				{
					if (!f.FieldType.IsAbstract && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(to, Activator.CreateInstance(f.FieldType));
					continue;
				}
				if (!TryCopy(value, f.FieldType, map, depth, engine, out object copied)) continue;
				f.SetValue(to, copied);
			}
		}

		// UnityEventBase and what derives from it.
		internal static bool IsEventType(Type t)
		{
			for (; t != null; t = t.BaseType)
				if (t.Name == "UnityEventBase") return true;
			return false;
		}

		// The copy of one value; false when the value is not one the engine saves (the new object keeps its own).
		static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, bool engine, out object copied)
		{
			copied = value;
			if (value == null) return true;
			if (value is Object o)
			{
				copied = map.TryGetValue(o, out Object m) ? m : o;
				return true;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return true;
			if (value is Delegate || depth > 8) return false;
			if (value is Array a)
			{
				var arr = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					if (TryCopy(a.GetValue(i), t.GetElementType(), map, depth + 1, engine, out object e)) arr.SetValue(e, i);
				copied = arr;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (object item in (IList)value)
					list.Add(TryCopy(item, et, map, depth + 1, engine, out object e) ? e : null);
				copied = list;
				return true;
			}
			if (IsSerializableClass(t))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers_GetUninitialized(t);
				(value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
				CopyMembers(value, n, map, depth + 1);
				(n as ISerializationCallbackReceiver)?.OnAfterDeserialize();
				copied = n;
				return true;
			}
			if (!engine) return false;
			// An engine component's own state (dictionaries, sets ...): a shallow copy of the collection, else shared.
			ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1
				&& c.GetParameters()[0].ParameterType != typeof(object) && c.GetParameters()[0].ParameterType.IsAssignableFrom(t));
			if (value is ICollection && ctor != null)
			{
				copied = ctor.Invoke(new[] { value });
				return true;
			}
			return true;
		}

		static object RuntimeHelpers_GetUninitialized(Type t) => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
	}
}
