// Stand-in for the Unity engine's Component: something attached to a GameObject. Its name, transform and
// the GetComponent* calls forward to the GameObject.

namespace UnityEngine
{
	public class Component : UnityEngine.Object
	{
		internal GameObject m_gameObject;

		public Transform transform => m_gameObject?.m_transform;
		public GameObject gameObject => m_gameObject;

		internal override string GetObjectName() => m_gameObject != null ? m_gameObject.name : base.GetObjectName();
		internal override void SetObjectName(string value)
		{
			if (m_gameObject != null) m_gameObject.name = value;
			else base.SetObjectName(value);
		}

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInParent<T>() => m_gameObject.GetComponentsInParent<T>();
	}
}
