// Stand-in for the Unity engine's Font: a font asset with the material its text is drawn with.
namespace UnityEngine
{
	public sealed class Font : UnityEngine.Object
	{
		[SerializeField] Material m_Material;

		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
					m_Material.name = "Font Material";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}
}
