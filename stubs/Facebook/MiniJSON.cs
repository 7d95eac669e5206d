using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) => default;
	}
}
