// Stand-in for the copy of MiniJSON inside the Facebook SDK (namespace Facebook.MiniJSON, class Json):
// Serialize, handed on to the MiniJSON stand-in.
namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) {
			return global::MiniJSON.Json.Serialize(obj);
		}
	}
}
