/*
 * An offer tile in an offer scroll list. Awake caches the click trigger. Start binds the Selected,
 * Looked and ImagePath reactive properties to the tile's images, sends clicks to PanelOfferBuy
 * with the tile's Name, and adds the tile to Scroll.OfferBoxesList. OnDestroy removes it from that
 * list again.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
    public class OfferBox : MonoBehaviour
    {
        public Image OfferImage;
        public Image ContourImage;

        [HideInInspector]
        public BoolReactiveProperty Looked;
        [HideInInspector]
        public StringReactiveProperty ImagePath;
            
        public int Index;
        public Image IndicatorGameObject;
       
        [HideInInspector]
        public OfferScroll Scroll;
        public BoolReactiveProperty Selected;
        [HideInInspector] 
        public string Name;

        private UniRx.Triggers.ObservablePointerClickTrigger _clickTrigger;

        private void Awake()
        {
            _clickTrigger = GetComponent<UniRx.Triggers.ObservablePointerClickTrigger>();
        }

        private void Start()
        {
            // The first two checks use the Name field, and the third uses the GameObject's name. A
            // matching tile gets no bindings and is never added to the scroll list.
            if (Name == "noads" 
                || Name == "first_purchase_02" 
                || name == "prospector"
            )
            {               
                return;
            }

            Selected.Subscribe(x =>
            {
                if (x)
                {
                    // The contour shows a checked box while the tile is selected and an unchecked
                    // box otherwise.
                    ContourImage.sprite = OfferChecker.Instance.BoxWithCheckSprite;
                }
                else
                {
                    ContourImage.sprite = OfferChecker.Instance.BoxWithoutCheckSprite;
                }
            });             
            
            Looked.Subscribe(x =>
            {
                // The indicator is visible until the offer has been looked at.
                IndicatorGameObject.enabled = !x;
            });
            
            ImagePath.Subscribe(x =>
            {
                // The sprite path is built under icon/offer/, so an ImagePath of "sale" loads
                // "icon/offer/sale".
                OfferImage.sprite = MyLoad.sprite("icon/offer/" + x, false);
            });

            _clickTrigger.OnPointerClickAsObservable().Subscribe(x =>
            {
                // The click passes the tile's Name, not its Index, to select the offer.
                PanelOfferBuy.Instance.UpdateSelectedOffer(Name);
            });      

            ContourImage.sprite = OfferChecker.Instance.BoxWithoutCheckSprite;
            Scroll.OfferBoxesList.Add(this);
        }

        private void OnDestroy()
        {
            // Tiles that returned early from Start were never added, so Remove does nothing for
            // them.
            Scroll.OfferBoxesList.Remove(this);
        }
    }
}
