// Stand-in for Unity Standard Assets' ScreenOverlay image effect: keeps its intensity; draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ScreenOverlay : MonoBehaviour
	{
		public float intensity = 1.0f;
	}
}
