using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Facebook.Unity
{
	public interface ILoginResult : Facebook.Unity.IResult
	{
	}
}
