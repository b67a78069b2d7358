/*
 * Fades an image in over 0.5 seconds and out over 1.5 seconds, then deactivates its GameObject;
 * Show restarts the cycle from transparent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerAttacked
{
	public class PanelPlayerAttackedImage : MonoBehaviour 
	{
		const float TIME_SHOW = 0.5f;
		const float TIME_HIDE = 1.5f;

		bool showing = true;

		static Color HIDE_COLOR = new Color(1, 1, 1, 0);
		static Color SHOW_COLOR = new Color(1, 1, 1, 1);

		private Image _img;
		public Image img
		{
			get
			{
				if (_img == null)
				{
					_img = GetComponent<Image>();
				}
				return _img;
			}
		}

		private RectTransform _rect;
		public RectTransform rect
		{
			get
			{
				if (_rect == null)
				{
					_rect = GetComponent<RectTransform>();
				}
				return _rect;
			}
		}

		private float time;

		public void Show()
		{
			time = 0;
			showing = true;
			img.color = HIDE_COLOR;
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		void Update()
		{
			if (showing)
			{
				// At time 0.25 the alpha is 0.5; Lerp clamps, so any overshoot past TIME_SHOW
				// stays fully opaque.
				img.color = Color.Lerp(HIDE_COLOR, SHOW_COLOR, time / TIME_SHOW);
				if (time > TIME_SHOW)
				{
					time = 0;
					showing = false;
				}
			}
			else
			{
				img.color = Color.Lerp(SHOW_COLOR, HIDE_COLOR, time / TIME_HIDE);
				if (time > TIME_HIDE)
				{
					Hide();
				}
			}

			// Time advances after the colour is set, so the first Update after Show draws the
			// image fully transparent.
			time += Time.deltaTime;
		}

	}
}
