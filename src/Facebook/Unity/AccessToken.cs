namespace Facebook.Unity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Facebook.MiniJSON;

    /// <summary>
    /// Represents an access token and associated data.
    /// </summary>
    public class AccessToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Facebook.Unity.AccessToken"/> class.
        /// </summary>
        /// <param name='tokenString'>
        /// The access token.
        /// </param>
        /// <param name='userId'>
        /// The user id for the person the token represents.
        /// </param>
        /// <param name='expirationTime'>
        /// Expiration time for the token.
        /// </param>
        /// <param name='permissions'>
        /// The list of accepted permissions.
        /// </param>
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            // Empty strings are rejected too, with ArgumentNullException in both cases.
            if (string.IsNullOrEmpty(tokenString))
            {
                throw new ArgumentNullException("tokenString");
            }

            if (string.IsNullOrEmpty(userId))
            {
                throw new ArgumentNullException("userId");
            }

            // DateTime.MinValue, the default for an unset DateTime, counts as unassigned.
            if (expirationTime == DateTime.MinValue)
            {
                throw new ArgumentException("Expiration time is unassigned");
            }

            // Only null is rejected. An empty permission list is allowed and serializes as an
            // empty string.
            if (permissions == null)
            {
                throw new ArgumentNullException("permissions");
            }

            this.TokenString = tokenString;
            this.ExpirationTime = expirationTime;
            // The sequence is kept as passed, so ToJson enumerates it again on every call.
            this.Permissions = permissions;
            this.UserId = userId;
        }

        /// <summary>
        /// Gets the access token for the current player.
        /// </summary>
        /// <value>The access token.</value>
        public static AccessToken CurrentAccessToken
        {
            get;
            // Only code in this assembly can replace the current token.
            internal set;
        }

        /// <summary>
        /// Gets the token string.
        /// </summary>
        /// <value>The token string.</value>
        public string TokenString
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the expiration time.
        /// </summary>
        /// <value>The expiration time.</value>
        public System.DateTime ExpirationTime
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the permissions.
        /// </summary>
        /// <value>The permissions.</value>
        public IEnumerable<string> Permissions
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public string UserId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Produces a flat JSON object of four string values. Permissions are comma-joined, so
        /// ["email", "user_friends"] gives "email,user_friends". The expiration is written as a
        /// string holding the seconds from Utilities.TotalSeconds.
        /// </summary>
        internal string ToJson()
        {
            var permissionsDictionary = new Dictionary<string, string>();
            permissionsDictionary[LoginResult.PermissionsKey] =
                string.Join(",", this.Permissions.ToArray());
            permissionsDictionary[LoginResult.ExpirationTimestampKey] =
                Utilities.TotalSeconds(this.ExpirationTime).ToString();
            permissionsDictionary[LoginResult.AccessTokenKey] = this.TokenString;
            permissionsDictionary[LoginResult.UserIdKey] = this.UserId;

            return Json.Serialize(permissionsDictionary);
        }
    }
}
