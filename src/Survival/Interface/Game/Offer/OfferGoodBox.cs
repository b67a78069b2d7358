/*
 * Shows one good of an offer as an icon and an "x"-prefixed count, and hides the count panel when
 * the good matches one of the offer's simple rewards by name. SetBox only writes the reactive
 * properties ImagePath, Amount and AmountBoxVisible. The subscriptions made in Start copy those
 * values into the Image, the Text and the panel GameObject. Clicking any child Button passes the
 * current path and amount to SceneOffer's reward info view.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Survival.Interface.Game.Offer
{
	public class OfferGoodBox : MonoBehaviour {
		public Image GoodImage;
		public Text GoodAmount;
		public GameObject GoodAmountTableGameObject;
		public StringReactiveProperty ImagePath=new StringReactiveProperty();
		public IntReactiveProperty Amount=new IntReactiveProperty();
		public BoolReactiveProperty AmountBoxVisible=new BoolReactiveProperty(true);
		
		/// <summary>
		/// Matches by name only, so any element whose name equals shopAct's counts. An empty array
		/// gives false.
		/// </summary>
		bool CheckSimpleReward<T>(T[] actArr, T shopAct) where T : ShopTemplateAction {
			return (from act in actArr where act.name==shopAct.name select act).AsEnumerable().Any();
		}
		
		/// <summary>
		/// i must be a valid index into offerGoods. The good is read three times: once for count
		/// visibility, once for the icon and once for the amount.
		/// </summary>
		public void SetBox(Offer selectedOffer,System.Collections.Generic.List<ShopTemplateAction> offerGoods,int i) {
			gameObject.SetActive(true);
			
			ShopTemplateActionsPet shopAction;
			ShopTemplateActionsMoney shopAction2;
			ShopTemplateActionsItems shopAction3;
			
			// A failed cast, or a cast with no name match, falls through to the next type. A good
			// that matches none keeps the count panel visible.
			if(CastHelper.Cast(offerGoods[i],out shopAction) && CheckSimpleReward(selectedOffer.SimpleRewards.Pet,shopAction)) {
				//если данная награда соответствует простой награде
				AmountBoxVisible.Value=false;
			} else if(CastHelper.Cast(offerGoods[i],out shopAction2) && CheckSimpleReward(selectedOffer.SimpleRewards.Money,shopAction2)) {
				AmountBoxVisible.Value=false;
			} else if(CastHelper.Cast(offerGoods[i],out shopAction3) && CheckSimpleReward(selectedOffer.SimpleRewards.Items,shopAction3)) {
				AmountBoxVisible.Value=false;
			} else {
				AmountBoxVisible.Value=true;
			}
			
			// A money good uses the text of its currency enum as the icon name, while items and
			// pets use their name. A good of any other type leaves ImagePath as the previous
			// SetBox call set it.
			if(CastHelper.Cast(offerGoods[i],out shopAction2)) {
				ImagePath.Value=shopAction2.currency.ToString();
			} else if(CastHelper.Cast(offerGoods[i],out shopAction3)) {
				ImagePath.Value=shopAction3.name;
			} else if(CastHelper.Cast(offerGoods[i],out shopAction)) {
				ImagePath.Value=shopAction.name;
			}
			
			// A pet always shows 1. A good of another type keeps the previous Amount.
			if (offerGoods[i] is ShopTemplateActionsPet) {
				Amount.Value=1;
			} else if (offerGoods[i] is ShopTemplateActionsItems) {
				var allShopAction=(ShopTemplateActionsItems)offerGoods[i];
				Amount.Value=allShopAction.amount;
			} else if (offerGoods[i] is ShopTemplateActionsMoney) {
				var allShopAction=(ShopTemplateActionsMoney)offerGoods[i];
				Amount.Value=allShopAction.amount;
			}
		}
		
		private void Start () {
			//count
			Amount.SubscribeToText(GoodAmount,x => "x"+x);
			
			//path
			ImagePath.Subscribe(x=> {
				// The icon is loaded under the "icon/" prefix, so Currency.GOLD loads "icon/GOLD".
				GoodImage.sprite=MyLoad.sprite("icon/"+x);
			});
			
			//amount
			AmountBoxVisible.Subscribe(x => {
				GoodAmountTableGameObject.SetActive(x); 
			});
			
			// Every Button under this object, including one on the object itself, opens the same
			// info view.
			foreach(Button btn in GetComponentsInChildren<Button>()) {
				btn.onClick.AddListener(()=>{
					ClickInfo();
				});
			}
		}
		
		public void ClickInfo() {
			SceneOffer.Instance.RewardItemInfo.Show(ImagePath.Value,Amount.Value);
		}
	}
}
