// Stand-in for the copy of MiniJSON inside the Facebook SDK (namespace Facebook.MiniJSON, class Json):
// the same two calls as the MiniJSON stand-in, which does the work.
namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) {
			return global::MiniJSON.Json.Deserialize(json);
		}

		public static string Serialize(object obj) {
			return global::MiniJSON.Json.Serialize(obj);
		}
	}
}
