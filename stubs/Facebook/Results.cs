// Stand-in for the Facebook SDK for Unity's result types (Facebook.Unity): the result interfaces the
// callbacks receive and the small classes FB answers with. LoginResult also carries the SDK's four
// login-result key names that AccessToken.cs reads.
using System.Text.Json;

namespace Facebook.Unity
{
	public interface IResult
	{
		/// <summary>The error message, or null when the call succeeded.</summary>
		string Error { get; }

		/// <summary>The answer as JSON text (on an error, a JSON object holding "error": the message).</summary>
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	internal class ResultBase : IResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }

		/// <summary>The answer; or, with an error message, a failed call.</summary>
		internal ResultBase(string rawResult, string error = null)
		{
			Error = error;
			RawResult = error == null ? rawResult : JsonSerializer.Serialize(new { error });
		}
	}

	internal class LoginResult : ResultBase, ILoginResult
	{
		public const string UserIdKey = "user_id";
		public const string ExpirationTimestampKey = "expiration_timestamp";
		public const string PermissionsKey = "permissions";
		public const string AccessTokenKey = "access_token";

		internal LoginResult(string rawResult, string error = null) : base(rawResult, error) { }
	}

	internal class GraphResult : ResultBase, IGraphResult
	{
		internal GraphResult(string rawResult, string error = null) : base(rawResult, error) { }
	}

	internal class AppRequestResult : ResultBase, IAppRequestResult
	{
		internal AppRequestResult(string rawResult, string error = null) : base(rawResult, error) { }
	}
}
