using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class WrittenNumber
{
	public static string writtenNumber(int number) => default;
}
