using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.Events
{
	public class UnityEvent : UnityEngine.Events.UnityEventBase
	{
		public void Invoke() { }
	}
}
