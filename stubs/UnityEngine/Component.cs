// Stand-in for the Unity engine's Component: something attached to a GameObject. Its name, transform and
// the GetComponent*/SendMessage calls forward to the GameObject.
using System;

namespace UnityEngine
{
	public class Component : UnityEngine.Object
	{
		internal GameObject m_gameObject;

		public Transform transform => m_gameObject?.m_transform;
		public GameObject gameObject => m_gameObject;
		public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }

		internal override string GetObjectName() => m_gameObject != null ? m_gameObject.name : base.GetObjectName();
		internal override void SetObjectName(string value)
		{
			if (m_gameObject != null) m_gameObject.name = value;
			else base.SetObjectName(value);
		}

		public bool CompareTag(string tag) => m_gameObject.tag == tag;

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
		public Component GetComponent(string type) => m_gameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => m_gameObject.GetComponents(type);
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => m_gameObject.GetComponentInChildren(type);
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_gameObject.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => m_gameObject.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>() => m_gameObject.GetComponentsInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive) => m_gameObject.GetComponentsInParent<T>(includeInactive);

		public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_gameObject.BroadcastMessage(methodName, value, options);
	}
}
