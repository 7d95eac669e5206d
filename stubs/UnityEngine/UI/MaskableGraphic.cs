using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : UnityEngine.UI.Graphic
	{
	}
}
