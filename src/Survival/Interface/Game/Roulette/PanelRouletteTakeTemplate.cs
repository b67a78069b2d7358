/*
 * One roulette award row: Set fills the icon and amount while the row is hidden, then schedules
 * Show after the delay. Show plays a sound and the move animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteTakeTemplate : MonoBehaviour 
	{
		public Animator anim;
		public Image imgIcon;
		public Text textCount;

		public void Set(ShopTemplateActionsItems item, float delay = 0)
		{
			Hide();
			ItemTemplate data = ParseObjects.instance.items.GetTemplate(item.name);
			// If no item template matches the name, the icon keeps its previous sprite.
			if (data != null)
			{
				SetSprite(data.GetIcon());
			}
			SetCount(item.amount);
			
			Invoke("Show", delay);
		}

		public void Set(ShopTemplateActionsMoney money, float delay = 0)
		{
			Hide();
			SetSprite(MyLoad.GetIcon(money.currency));
			SetCount(money.amount);

			Invoke("Show", delay);
		}

		public void Show()
		{
			// Cancels pending invokes so that a row shown early is not shown twice.
			CancelInvoke();
			MenuSound.instance.PrizePlay();
			gameObject.SetActive(true);
			
			anim.Play("MoveFromScreen");
		}

		public void Hide()
		{
			CancelInvoke();
			gameObject.SetActive(false);
		}

		void SetSprite(Sprite sp)
		{
			imgIcon.sprite = sp;
		}

		void SetCount(int count)
		{
			textCount.text = count.ToString();
		}
	}
}
