// Stand-in for the MiniJSON library (namespace MiniJSON, static class Json): writes dictionaries, lists,
// strings, numbers, booleans and null as JSON text (the game only writes with it), with the small
// JsonWriter below, which the JSONObject stand-in and Facebook.MiniJSON.Json use too.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Writes dictionaries, lists, strings, numbers, booleans and null as JSON text; any other
		/// object is written as the string of its ToString().
		/// </summary>
		public static string Serialize(object obj) {
			StringBuilder sb = new StringBuilder();
			JsonWriter.WriteValue(sb, obj);
			return sb.ToString();
		}
	}

	/// <summary>JSON text writing shared by the JSON stand-ins.</summary>
	internal static class JsonWriter
	{
		public static void WriteValue(StringBuilder sb, object value) {
			if (value == null) {
				sb.Append("null");
			} else if (value is string s) {
				WriteString(sb, s);
			} else if (value is bool b) {
				sb.Append(b ? "true" : "false");
			} else if (value is char c) {
				WriteString(sb, c.ToString());
			} else if (value is float f) {
				WriteNumber(sb, f);
			} else if (value is double d) {
				WriteNumber(sb, d);
			} else if (value is sbyte || value is byte || value is short || value is ushort || value is int
				|| value is uint || value is long || value is ulong || value is decimal) {
				sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			} else if (value is IDictionary dict) {
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in dict) {
					if (!first) {
						sb.Append(',');
					}
					first = false;
					WriteString(sb, entry.Key.ToString());
					sb.Append(':');
					WriteValue(sb, entry.Value);
				}
				sb.Append('}');
			} else if (value is IEnumerable items) {
				sb.Append('[');
				bool first = true;
				foreach (object item in items) {
					if (!first) {
						sb.Append(',');
					}
					first = false;
					WriteValue(sb, item);
				}
				sb.Append(']');
			} else {
				WriteString(sb, value.ToString());
			}
		}

		/// <summary>Shortest invariant form that reads back the same; whole numbers have no decimals.</summary>
		public static void WriteNumber(StringBuilder sb, double d) {
			if (double.IsNaN(d) || double.IsInfinity(d)) {
				// JSON has no such numbers.
				sb.Append("null");
			} else {
				sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
			}
		}

		public static void WriteNumber(StringBuilder sb, float f) {
			if (float.IsNaN(f) || float.IsInfinity(f)) {
				sb.Append("null");
			} else {
				sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
			}
		}

		/// <summary>Quoted, escaping only what JSON requires (quote, backslash, control characters).</summary>
		public static void WriteString(StringBuilder sb, string s) {
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') {
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						} else {
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
	}
}
