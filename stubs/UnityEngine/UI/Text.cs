using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Text : UnityEngine.UI.MaskableGraphic
	{
		public virtual string text { get; set; }
	}
}
