using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class Versions
{
	public static string BundleId { get; set; }
	public static string Version { get; set; }
	public static string GitHash { get; set; }
}
