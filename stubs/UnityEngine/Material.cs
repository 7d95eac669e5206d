// Stand-in for the Unity engine's Material: keeps its colour, main texture offset/scale and named float
// properties; draws nothing. `new Material(other)` copies all of that. The float table is replaced, never
// changed in place, so a copy never shares changes with its source.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : UnityEngine.Object
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Vector2 m_MainTextureOffset = Vector2.zero;
		[SerializeField] Vector2 m_MainTextureScale = Vector2.one;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		// a blank material (what Resources.Load gives for a material file)
		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			m_Color = source.m_Color;
			m_MainTextureOffset = source.m_MainTextureOffset;
			m_MainTextureScale = source.m_MainTextureScale;
			floats = source.floats;
		}

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Vector2 mainTextureOffset { get { return m_MainTextureOffset; } set { m_MainTextureOffset = value; } }
		public Vector2 mainTextureScale { get { return m_MainTextureScale; } set { m_MainTextureScale = value; } }

		public void SetFloat(string name, float value)
		{
			floats = new Dictionary<string, float>(floats);
			floats[name] = value;
		}

	}
}
