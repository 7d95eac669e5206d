using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Button : UnityEngine.UI.Selectable
	{
		public Button.ButtonClickedEvent onClick { get; set; }
		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
		{
		}
	}
}
