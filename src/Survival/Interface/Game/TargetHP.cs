/*
 * Shows a health bar and name for the object last attacked, reacting to EventAttackObject and
 * hiding itself three seconds after the most recent hit.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Survival.Interface.Game
{
	public class TargetHP :  MonoBehaviour
	{
		private const float SHOW_TIME = 3f;
		public Slider sliderHP;
		public Text textName;

		private void Show()
		{
			// Cancels a pending Hide so each new hit restarts the three-second window.
			CancelInvoke();
			gameObject.SetActive(true);
		}

		private void Hide()
		{
			gameObject.SetActive(false);
		}


		void Start()
		{
			Events.instance.AddListener<EventAttackObject>(ActionAttackObject);
			Hide();
		}

		void OnDestroy()
		{
			Events.instance.RemoveListener<EventAttackObject>(ActionAttackObject);
		}
		
		void ActionAttackObject(EventAttackObject res)
		{
			Show();
			SetText(res.name);
			SetSlider(res.curValue, res.maxValue);
			Invoke("Hide", SHOW_TIME);
		}

		private void SetSlider(float curValue, float maxValue)
		{
			// Stops any running tween so rapid hits don't compete; the target is the health
			// fraction, so 30 of 120 gives 0.25.
			sliderHP.DOKill();
			sliderHP.DOValue(curValue/maxValue, 0.3f).SetEase(Ease.OutSine);
		}

		private void SetText(string text)
		{
			textName.text = text;
		}
	}
}
