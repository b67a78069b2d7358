/*
 * Lets static code run coroutines. First use creates a GameObject that survives scene loads. Clear
 * stops its coroutines and destroys it, so the next use creates a new host.
 */
using System.Collections;
using UnityEngine;

namespace NORBENIA.GDPR
{
	public class StaticCoroutine : MonoBehaviour
	{
		private static StaticCoroutine _instance;

		public static StaticCoroutine instance
		{
			get
			{
				if (_instance == null)
				{
					var go = new GameObject("StaticCoroutine_GDPR");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<StaticCoroutine>();
				}
				return _instance;
			}
		}

		public static void DoCoroutine(IEnumerator routine)
		{
			instance.StartCoroutine(routine);
		}

		public static void Clear()
		{
			if (_instance != null)
			{
				_instance.StopAllCoroutines();
				Destroy(_instance.gameObject);
			}

			_instance = null;
		}
	}
}
