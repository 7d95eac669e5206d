// Stand-in for the Unity engine's Renderer: keeps enabled, its material and sorting; draws nothing.
// Reading `material` gives the renderer its own copy of the shared material the first time
// (named "<name> (Instance)"), as the engine does; a renderer without a material gets a blank one.
using System;

namespace UnityEngine
{
	public class Renderer : UnityEngine.Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		[SerializeField] string m_SortingLayerName = "Default";
		[NonSerialized] Material ownMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					ownMaterial = new Material();
					ownMaterial.name = "Default-Material (Instance)";
					m_Material = ownMaterial;
				}
				else if (!ReferenceEquals(m_Material, ownMaterial))
				{
					ownMaterial = new Material(m_Material);
					ownMaterial.name = m_Material.name + " (Instance)";
					m_Material = ownMaterial;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				ownMaterial = value;
			}
		}

		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
	}
}
