using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Image : UnityEngine.UI.MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}
}
