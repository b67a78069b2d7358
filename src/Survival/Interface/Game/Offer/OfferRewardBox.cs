/*
 * Shows a reward icon and an "x"-prefixed count. Values written to ImagePath and Amount reach the
 * Image and Text through subscriptions made in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Survival.Interface.Game.Offer
{
	public class OfferRewardBox : MonoBehaviour {
		public Image GoodImage;
		public Text GoodAmount;
		public StringReactiveProperty ImagePath=new StringReactiveProperty();
		public IntReactiveProperty Amount=new IntReactiveProperty();
		
		private void Start () {
			//count
			Amount.SubscribeToText(GoodAmount,x => "x"+x);
			
			//path
			ImagePath.Subscribe(x => GoodImage.sprite=MyLoad.sprite("icon/"+ImagePath));
		}
	}
}
