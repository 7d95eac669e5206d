// Stand-in for the Unity engine's Object: the base of everything the engine owns. It carries the name and
// instance id, the deferred Destroy, Instantiate (a deep copy of a GameObject tree, see Cloner.cs) and the
// rule that a destroyed object compares equal to null and is false in `if (obj)`.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;
		internal int instanceId = ++nextInstanceId;
		internal bool destroyed;
		string objectName = "";

		public string name { get => GetObjectName(); set => SetObjectName(value); }
		internal virtual string GetObjectName() => objectName;
		internal virtual void SetObjectName(string value) { objectName = value ?? ""; }


		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && !IsAlive(this));
		public override int GetHashCode() => instanceId;

		internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;

		public static implicit operator bool(Object exists) => IsAlive(exists);

		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null) return (object)y == null || !IsAlive(y);
			if ((object)y == null) return !IsAlive(x);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);

		// Destroy happens at the end of the current frame (or of the next one when called between frames),
		// or once `t` seconds of game time have passed.
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsAlive(obj)) return;
			Engine.DestroyNow(obj);
		}

		// Nothing here unloads a scene, so every object stays until it is destroyed.
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Cloner.Instantiate(original, null, t => { t.position = position; t.rotation = rotation; });
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null);

		// The first live object of the type in the scene (on an active GameObject); assets are never found.
		public static Object FindObjectOfType(Type type) => Engine.FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

		// The copy of an object that is not a GameObject or component (material, mesh, ...): its fields, with
		// arrays and collections copied rather than shared.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextInstanceId;
			copy.destroyed = false;
			for (Type t = GetType(); t != typeof(Object); t = t.BaseType)
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
					| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(copy);
					if (v is Array a) f.SetValue(copy, a.Clone());
					else if (v is System.Collections.ICollection && !(v is Array))
					{
						var ctor = v.GetType().GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1
							&& c.GetParameters()[0].ParameterType != typeof(object) && c.GetParameters()[0].ParameterType.IsAssignableFrom(v.GetType()));
						if (ctor != null) f.SetValue(copy, ctor.Invoke(new[] { v }));
					}
				}
			return copy;
		}
	}
}
