using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class Localization
{
	public static string activeLanguage { get; set; }
	public static string systemLanguage { get; set; }
	public static string Localize(string key) => default;
}
