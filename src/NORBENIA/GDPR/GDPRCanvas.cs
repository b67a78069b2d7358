/*
 * Consent dialog kept as a lazily loaded singleton whose flags and close callback are static. Init
 * marks the dialog as needed when no choice is stored and starts a country lookup that records
 * InEU. Show then either opens the dialog or goes straight to the close callback. The accept
 * button toggles the stored consent. The OK button runs the callback and destroys the dialog, and
 * OnDestroy resets the shared state and the coroutine host.
 */
using System;
using UnityEngine;

namespace NORBENIA.GDPR
{
	public class GDPRCanvas : MonoBehaviour
	{
		private static GDPRCanvas _instance;

		public string href = string.Empty;

		public GameObject imageAccept;

		public GameObject btnOkEnable;

		private static bool isShow;

		private static bool needShow;

		private static Action actionAfterClose;

		public static GDPRCanvas instance
		{
			get
			{
				if (_instance == null)
				{
					// The prefab is loaded from Resources and stays inactive until Show opens it.
					var gameObject = Instantiate(Resources.Load<GameObject>("GDPRCanvas"));
					_instance = gameObject.GetComponent<GDPRCanvas>();
					gameObject.SetActive(false);
				}

				return _instance;
			}
		}

		public void Init()
		{
			if (Settings.ConsentIsSelect == false)
			{
				needShow = true;
				GeoCountry.Load(InitCallback);
			}
			else
			{
				needShow = false;
			}
		}

		private void InitCallback(GeoData data)
		{
			if (data == null) return;
			Settings.InEU = Settings.Check(data.countryCode);
		}

		public void Show(bool force, Action calback)
		{
			if (isShow) return;
			actionAfterClose = calback;
			// force always opens the dialog. Otherwise it opens only if Init found no stored
			// choice and InEU is true. InEU reads as true until a lookup stores otherwise.
			if (force || (needShow && Settings.InEU))
			{
				isShow = true;
				gameObject.SetActive(true);
				var isAccept = Settings.Consent;
				imageAccept.SetActive(isAccept);
				btnOkEnable.SetActive(isAccept);
			}
			else
			{
				NextAction();
			}
		}

		public void ClickBtnAccept()
		{
			var value = !Settings.Consent;
			Settings.ConsentIsSelect = true;
			Settings.Consent = value;
			imageAccept.SetActive(value);
			btnOkEnable.SetActive(value);
		}

		public void ClickBtnOk()
		{
			NextAction();
		}

		private void NextAction()
		{
			isShow = false;
			if (actionAfterClose != null)
			{
				actionAfterClose();
			}

			actionAfterClose = null;
			Destroy(gameObject);
		}

		public void OpenHref()
		{
			Application.OpenURL(href);
		}

		public void OnDestroy()
		{
			isShow = false;
			actionAfterClose = null;
			_instance = null;
			StaticCoroutine.Clear();
		}
	}
}
