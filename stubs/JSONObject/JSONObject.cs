using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class JSONObject
{
	public JSONObject(string str) { }
	public JSONObject.Type type;
	public List<JSONObject> list;
	public float n;
	public bool b;
	public float f { get; set; }
	public int Count { get; set; }
	public JSONObject GetField(string name) => default;
	public JSONObject this[int index] { get => default; set { } }
	public JSONObject this[string index] { get => default; set { } }
	public override string ToString() => default;
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL,
	}
}
