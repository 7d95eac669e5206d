using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
}
