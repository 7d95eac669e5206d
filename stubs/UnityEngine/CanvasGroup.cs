using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class CanvasGroup : UnityEngine.Behaviour
	{
		public float alpha { get; set; }
		public bool blocksRaycasts { get; set; }
		public bool interactable { get; set; }
	}
}
