/*
 * Looks up the player's country with a public IP geolocation service, running the request on the
 * StaticCoroutine host. The callback gets the parsed GeoData, or null on a network error, a status
 * other than success, or a parse failure.
 */
using System;
using System.Collections;

using UnityEngine;

namespace NORBENIA.GDPR
{
	public class GeoCountry
	{
		public static void Load(Action<GeoData> callback)
		{
			StaticCoroutine.DoCoroutine(WaitForRequest(new WWW("http://ip-api.com/json?fields=16387"), callback));
		}

		private static IEnumerator WaitForRequest(WWW www, Action<GeoData> callback)
		{
			while (!www.isDone) yield return www;
			if (www.error != null && www.error != string.Empty)
			{
				if (callback != null)
				{
					callback(null);
				}

				yield break;
			}

			Debug.Log("Request load: " + www.text);
			try
			{
				var data = JsonUtility.FromJson<GeoData>(www.text);
				if (data.status.CompareTo("success") != 0)
				{
					if (callback != null)
					{
						callback(null);
					}

					yield break;
				}

				if (callback != null)
				{
					callback(data);
				}
			}
			catch
			{
				if (callback != null)
				{
					callback(null);
				}

				yield break;
			}
		}
	}
}
