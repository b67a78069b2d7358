/*
 * Base view for an inventory slot: icon, count badge, durability slider, equipped marker and an
 * optional Button or Toggle. The count badge and the durability slider never show together,
 * because SetCount(int) hides durability and SetDurability(float, float) hides the count. Button
 * and Toggle references are fetched with GetComponent the first time they are needed if they were
 * not assigned. Each Set method skips any UI reference that is null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface
{
	public class SlotTemplate : MonoBehaviour
	{

		public Image imgIcon;
		public Image imgCount;
		public Text textCount;
        public Slider sliderDurability;
		public Image sliderDurabilityFill;
        public GameObject IsEqiped;

        public Button _thisBtn;
        public Toggle _thisToogle;

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetBtnInteractable(bool value)
        {
            // The "this != null" test uses Unity's overloaded equality, which is false once the
            // component is destroyed, so GetComponent is not called on a destroyed object.
            if (_thisBtn == null && this != null)
            {
                _thisBtn = GetComponent<Button>();
            }
            if(_thisBtn != null)
                _thisBtn.interactable = value;
        }

        public void SetToogleInteractable(bool value)
        {
            if (_thisToogle == null && this != null)
            {
                _thisToogle = GetComponent<Toggle>();
            }
            if (_thisToogle != null)
                _thisToogle.interactable = value;
        }

        public void SetToogleIsOn(bool value)
        {
            if (_thisToogle == null && this != null)
            {
                _thisToogle = GetComponent<Toggle>();
            }
            if (_thisToogle != null)
                _thisToogle.isOn = value;
        }

        public void SetIconEnable(bool value)
        {
            // Gray marks a disabled icon and white an enabled one.
            if (imgIcon != null)
                imgIcon.color = value ? Color.white : Color.gray;
        }

        public void SetSprite(Sprite spriteLoad)
        {
            if (imgIcon != null)
            {
                imgIcon.sprite = spriteLoad;
                imgIcon.gameObject.SetActive(true);
            }
        }

        public void SetDurability(float curValue, float maxValue)
        {
            SetCount(false);
            // The slider is shown only when maxValue is positive.
            SetDurability(maxValue > 0);
            // Fill ratio: 30 of 60 gives 0.5, so the slider is half full and its fill color is
            // midway between red and green; Color.Lerp clamps t to 0..1.
            float v = curValue / maxValue;
            if (sliderDurability != null)
            {
                sliderDurability.value = v;
            }
            if (sliderDurabilityFill != null)
            {
                sliderDurabilityFill.color = Color.Lerp(Color.red, Color.green, v);
            }
        }

        public void SetDurability(bool value)
        {
            // Uses Unity's bool conversion, which is also false for a destroyed slider.
            if (sliderDurability)
            {
                sliderDurability.gameObject.SetActive(value);
            }
        }

        public void SetCount(int count)
        {
            SetDurability(false);
            SetCount(true);
            if (textCount != null)
            {
                textCount.text = count.ToString();
            }
        }

        public void SetCount(bool value)
        {
            if (imgCount != null)
            {
                imgCount.gameObject.SetActive(value);
            }
        }

        public void SetIsEqiped(bool value)
        {
            if (IsEqiped != null)
            {
                IsEqiped.SetActive(value);
            }
        }

        /// <summary>
        /// Clears the sprite and hides the icon, count badge, durability slider and equipped
        /// marker, leaving the slot visibly empty.
        /// </summary>
        public virtual void HideIcon()
        {
            if (imgIcon != null)
            {
                imgIcon.sprite = null;
                imgIcon.gameObject.SetActive(false);
            }
            SetCount(false);
            SetDurability(false);
            SetIsEqiped(false);
        }
    }
}
