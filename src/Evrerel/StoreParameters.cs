/*
 * Holds the public key that StoreManager passes to InitGoogle.
 */
using UnityEngine;

namespace Evrerel {
	public class StoreParameters
	{
		public static string StoreKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
	}

}
