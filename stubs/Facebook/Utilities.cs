// Stand-in for the Facebook SDK for Unity's internal Utilities helper: the one member AccessToken.cs reads.
using System;

namespace Facebook.Unity
{
	internal static class Utilities
	{
		static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>Whole seconds from the Unix epoch (1970-01-01 UTC) to dateTime; local times are converted to UTC first.</summary>
		public static int TotalSeconds(DateTime dateTime)
		{
			DateTime utc = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
			return (int)(utc - unixEpoch).TotalSeconds;
		}
	}
}
