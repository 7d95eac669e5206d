// Stand-in for the Facebook SDK for Unity's callback delegates and HTTP method enum (Facebook.Unity).
namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
	}
}
