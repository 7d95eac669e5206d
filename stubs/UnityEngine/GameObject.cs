// Stand-in for the Unity engine's GameObject: a named node of the scene with a Transform and a list of
// components. Activation runs the scripts' lifecycle (Awake/OnEnable/OnDisable, see Engine in Host.cs);
// objects built from layouts for Resources (assets) are outside the scene and get no lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : UnityEngine.Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true;
		internal bool inScene;
		internal LayoutRecords layoutRecords;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		// inScene = false builds a detached object (asset or copy under construction).
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			this.inScene = inScene;
			if (inScene) Engine.roots.Add(this);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			components.Add(c);
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public bool activeSelf => m_active;
		// Active in the hierarchy: active itself and all its parents (assets too, as prefab assets are).
		public bool activeInHierarchy => m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
		// Receives lifecycle calls: in the scene and active in the hierarchy.
		internal bool isLive => !destroyed && inScene && activeInHierarchy;

		public void SetActive(bool value)
		{
			if (destroyed || m_active == value) return;
			bool was = isLive;
			m_active = value;
			bool now = isLive;
			if (!was && now) Engine.Activate(this);
			else if (was && !now) Engine.Deactivate(this);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
		public Component GetComponentInChildren(Type type, bool includeInactive) => ComponentsInChildren(type, includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

		public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var found = new List<T>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components)
					if (!c.destroyed && c is T x) found.Add(x);
			}
			return found.ToArray();
		}

		// Depth first, self included; objects inactive in the hierarchy are skipped unless asked for.
		internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			foreach (Transform child in m_transform.children.ToArray())
				foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive))
					yield return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			if (destroyed) return null;
			if (componentType == typeof(Transform)) return m_transform;
			Component c = AddComponentDetached(componentType);
			if (c is MonoBehaviour mb && isLive) Engine.AwakeAndEnable(mb);
			return c;
		}

		// Adds without lifecycle (layouts and copies call the lifecycle later, when placed).
		internal Component AddComponentDetached(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				if (m_transform is RectTransform rt) return rt;
				ReplaceTransform(new RectTransform());
				return m_transform;
			}
			if (componentType == typeof(Transform)) return m_transform;
			foreach (CustomAttributeData a in componentType.GetCustomAttributesData())
			{
				if (a.AttributeType.Name != "RequireComponent") continue;
				foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
					if (arg.Value is Type required && typeof(Component).IsAssignableFrom(required) && GetComponent(required) == null && !required.IsAbstract)
						AddComponentDetached(required);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Cloner.FillDefaults(c, 0);
			Attach(c);
			return c;
		}

		internal void ReplaceTransform(Transform t)
		{
			Transform old = m_transform;
			t.CopyTransformFrom(old);
			t.m_parent = old.m_parent;
			if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = t;
			t.children.AddRange(old.children);
			foreach (Transform c in t.children) c.m_parent = t;
			old.children.Clear();
			components[components.IndexOf(old)] = t;
			t.m_gameObject = this;
			m_transform = t;
			old.destroyed = true;
		}

		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (destroyed || !activeInHierarchy) return;
			bool received = Engine.SendMessage(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// By name, or by path "A/B/C" ("/A/B" from a root object only); active objects only.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			return Engine.FindInScene(name, false);
		}

	}
}
