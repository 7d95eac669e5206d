// Stand-in for the Unity engine's Transform: the place of a GameObject in the hierarchy (parent, children in
// order) and in space (local position, rotation and scale; world values composed through the parents).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : UnityEngine.Component, System.Collections.IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = EM.Identity;
		internal Vector3 m_localScale = EM.V3(1, 1, 1);

		internal virtual void CopyTransformFrom(Transform other)
		{
			m_localPosition = other.m_localPosition;
			m_localRotation = other.m_localRotation;
			m_localScale = other.m_localScale;
		}

		public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
		public Quaternion localRotation { get => m_localRotation; set => m_localRotation = EM.Fix(value); }
		public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

		public Vector3 position
		{
			get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
			set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_parent == null ? m_localRotation : EM.Mul(m_parent.rotation, m_localRotation);
			set => m_localRotation = m_parent == null ? EM.Fix(value) : EM.Mul(EM.Inverse(m_parent.rotation), value);
		}
		/// <summary>
		/// Unity's lossyScale takes the parents' rotations into account, but this multiplies the
		/// scales axis by axis and ignores rotation. So under a rotated parent with non-uniform
		/// scale it can differ from the engine's.
		/// </summary>
		public Vector3 lossyScale => m_parent == null ? m_localScale : EM.Mul(m_parent.lossyScale, m_localScale);

		public Vector3 forward { get => EM.Rotate(rotation, EM.V3(0, 0, 1)); set => rotation = EM.LookRotation(value, EM.V3(0, 1, 0)); }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = EM.Add(m_localPosition, EM.Rotate(m_localRotation, EM.Mul(m_localScale, position)));
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
			return EM.Div(EM.Rotate(EM.Inverse(m_localRotation), EM.Sub(p, m_localPosition)), m_localScale);
		}

		public void Rotate(Vector3 eulerAngles) => m_localRotation = EM.Mul(m_localRotation, EM.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z));

		// Hierarchy
		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public int childCount => children.Count;
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException, where Unity raises
		/// its own out-of-bounds exception.
		/// </summary>
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
				if (t == parent) return true;
			return false;
		}

		public void SetParent(Transform parent) => SetParent(parent, true);
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (destroyed || parent == m_parent) return;
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("SetParent: a transform cannot be the child of itself or of its children");
				return;
			}
			GameObject go = gameObject;
			bool wasLive = go.isLive;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (m_parent != null) m_parent.children.Remove(this);
			else Engine.roots.Remove(go);
			m_parent = parent;
			if (parent != null) parent.children.Add(this);
			if (parent != null) Engine.SetInScene(go, parent.gameObject.inScene);
			else if (go.inScene) Engine.roots.Add(go);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				m_localScale = parent == null ? ws : EM.Div(ws, parent.lossyScale);
			}
			bool nowLive = go.isLive;
			if (!wasLive && nowLive) Engine.Activate(go);
			else if (wasLive && !nowLive) Engine.Deactivate(go);
		}

		// A child by name, or by a path of names "A/B/C"; inactive children are found too.
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				if (part == "..") { t = t.m_parent; if (t == null) return null; continue; }
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
	}
}
