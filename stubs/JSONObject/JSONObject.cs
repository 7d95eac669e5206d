// Stand-in for the JSONObject library for Unity: a JSON value parsed into a tree of JSONObject
// (type, children in list, number in n/f, bool in b, string in str). Parsing is handed on to
// System.Text.Json; ToString() writes the value back as JSON (a string keeps its quotes).
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL,
	}

	public Type type;
	/// <summary>Array elements, or object values in the order of their keys; empty for other types.</summary>
	public List<JSONObject> list = new List<JSONObject>();
	/// <summary>Object keys, parallel to list.</summary>
	List<string> keys = new List<string>();
	public string str;
	public float n;
	public bool b;
	double number;

	static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions {
		AllowTrailingCommas = true,
		CommentHandling = JsonCommentHandling.Skip
	};

	public JSONObject(string str) {
		if (string.IsNullOrWhiteSpace(str)) {
			type = Type.NULL;
			return;
		}
		try {
			using (JsonDocument doc = JsonDocument.Parse(str, readOptions)) {
				fill(doc.RootElement);
			}
		} catch (JsonException e) {
			Debug.LogError("JSONObject: not valid JSON (" + e.Message + ")");
			type = Type.NULL;
		}
	}

	JSONObject(JsonElement e) {
		fill(e);
	}

	void fill(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject()) {
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(new JSONObject(item));
				}
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				number = e.GetDouble();
				n = (float)number;
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = e.ValueKind == JsonValueKind.True;
				break;
			default:
				type = Type.NULL;
				break;
		}
	}

	public float f {
		get { return n; }
	}

	public int Count {
		get { return list.Count; }
	}

	/// <summary>The value under that key of an object (the first, if repeated); null when absent.</summary>
	public JSONObject GetField(string name) {
		if (type != Type.OBJECT) {
			return null;
		}
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}

	public JSONObject this[int index] {
		get { return index >= 0 && index < list.Count ? list[index] : null; }
	}

	public JSONObject this[string index] {
		get { return GetField(index); }
	}

	public override string ToString() {
		StringBuilder sb = new StringBuilder();
		write(sb);
		return sb.ToString();
	}

	void write(StringBuilder sb) {
		switch (type) {
			case Type.OBJECT:
				sb.Append('{');
				for (int i = 0; i < list.Count; i++) {
					if (i > 0) {
						sb.Append(',');
					}
					MiniJSON.JsonWriter.WriteString(sb, keys[i]);
					sb.Append(':');
					list[i].write(sb);
				}
				sb.Append('}');
				break;
			case Type.ARRAY:
				sb.Append('[');
				for (int i = 0; i < list.Count; i++) {
					if (i > 0) {
						sb.Append(',');
					}
					list[i].write(sb);
				}
				sb.Append(']');
				break;
			case Type.STRING:
				MiniJSON.JsonWriter.WriteString(sb, str);
				break;
			case Type.NUMBER:
				MiniJSON.JsonWriter.WriteNumber(sb, number);
				break;
			case Type.BOOL:
				sb.Append(b ? "true" : "false");
				break;
			default:
				sb.Append("null");
				break;
		}
	}
}
