/*
 * Runs the death screen. Init subscribes to the player-die event and stores the starting positions
 * of the two side panels. Show flags the player as in a menu and plays a chained animation: the
 * grave's landing starts the dust frames and the side-panel slides, and the left panel's arrival
 * starts the text animation. bShow stops Show from replaying, and lets Update close the panel if
 * it becomes active without Show. The two buttons hand off to the island's save manager.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Survival;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Survival.Interface.Game.Die
{
	public class PanelDie : MonoBehaviour
	{
		private bool bShow;
		public Button btnResurrect;
		public Button btnMoveToPoint;
		public Text LeftSideText;
		public Text LeftSideTextHardcore;
		public Text RightSideText;
		public Text RightSideTextHardcore;

		public RectTransform LeftSide;
		public RectTransform RightSide;
		public Image GraveImage;
		public Image BackGraveImage;
		public Image FrontGraveImage;
		public Image DustImage;
		public GameObject[] objHide;
		public Sprite[] DustSprites;

		/// <summary>
		/// Captured in Init and restored by Reset before each animation, so Init must run before
		/// the first Show.
		/// </summary>
		private Vector2 _startPositionLeft;
		private Vector2 _startPositionRight;

		public void Init()
		{
			Debug.Log("PanelDieInit");
			Events.instance.AddListener<EventPlayerDie>(ActionPlayerDie);

			_startPositionLeft = LeftSide.position;
			_startPositionRight = RightSide.position;
		}

		public void Hide()
		{
			MyPlayer.instance.inMenu = false;
			gameObject.SetActive(false);
			Resources.UnloadUnusedAssets();
			Debug.LogError("DiePannelHide");
			bShow = false;
		}

		public void Show()
		{
			if (!bShow)
			{
				bShow = true;
				// Objects in objHide are shown only on hard difficulty.
				bool isHard = MyPlayer.instance.difficult.difficult == Difficult.HARD;
				for (int i = 0; i < objHide.Length; i++)
				{
					objHide[i].SetActive(isHard);
				}
				MyPlayer.instance.inMenu = true;
				gameObject.SetActive(true);
				GraveAnimation();
				UnityCallSDK.Instance.OpenDeathPannel();
				
				Debug.LogError("DiePannelShow");
			}
			
		}
        private void Update()
        {
			// Keeps the panel closed if something activates it while bShow is false.
			if (!bShow && gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
        }
        private void OnDestroy()
		{
			Events.instance.RemoveListener<EventPlayerDie>(ActionPlayerDie);
		}

		private void ActionPlayerDie(EventPlayerDie res)
		{
		}

		public void BtnResurrectClick()
		{
			SceneIsland.instance.saveManager.BtnResurrectClick();
		}

		public void BtnMoveToPointClick()
		{
			gameObject.SetActive(false);
			SceneIsland.instance.saveManager.BtnMoveToBedClick();
		}

		private void GraveAnimation()
		{
			Reset();

			// From() runs each tween from the given value to the current one; here the background
			// fades in from transparent over 0.2 s. SetUpdate(true) runs it on unscaled time.
			GetComponent<Image>().DOFade(0, 0.2f).From().Play().SetUpdate(true);

			// Both grave layers grow from scale 0 and fade from clear to white over 1 s, starting
			// after 0.2 s.
			BackGraveImage.transform.DOScale(0, 1)
				.SetDelay(0.2f)
				.SetEase(Ease.OutExpo)
				.From()
				.SetUpdate(true);

			FrontGraveImage.transform.DOScale(0, 1)
				.SetDelay(0.2f)
				.SetEase(Ease.OutExpo)
				.From()
				.SetUpdate(true);
			BackGraveImage.DOColor(Color.white, 1)
				.SetDelay(0.2f)
				.Play().SetEase(Ease.OutExpo).SetUpdate(true);

			FrontGraveImage.DOColor(Color.white, 1)
				.SetDelay(0.2f)
				.Play()
				.SetEase(Ease.OutExpo)
				.SetUpdate(true);

			GraveImage.DOColor(Color.white, 0.3f)
				.Play()
				.SetDelay(0.8f)
				.SetEase(Ease.OutExpo)
				.SetUpdate(true);

			// The grave falls from twice the screen height between 0.7 s and 1.2 s while fading in
			// from 0.8 s; its landing starts the dust, the side panels and a small punch rotation.
			GraveImage.transform.DOMoveY(Screen.height * 2, 0.5f)
				.SetDelay(0.7f)
				.From()
				.SetEase(Ease.InCubic)
				.SetUpdate(true)
				.Play()
				.OnComplete(() =>
				{
					StartCoroutine(DustAnimation());
					ButtonSAnimation();

					GraveImage.transform.DOPunchRotation(Vector3.forward * 1.2f, 0.2f, 8, 8)
						.Play().SetUpdate(true);
				});
		}

		private IEnumerator DustAnimation()
		{
			DustImage.gameObject.SetActive(true);
			// Shows one sprite per physics step, then hides the dust image; with no sprites it is
			// only switched on and off.
			for (var i = 0; i < DustSprites.Length; i++)
			{
				DustImage.sprite = DustSprites[i];
				yield return new WaitForFixedUpdate();
			}

			DustImage.gameObject.SetActive(false);
		}

		private void ButtonSAnimation()
		{
			// Both sides slide to anchored X 0 half a second after the landing; only the left
			// side's completion starts TextAnimation.
			LeftSide.DOAnchorPosX(0, 0.5f)
				.SetDelay(0.5f)
				.SetEase(Ease.OutElastic, 0.5f, 0.5f)
				.Play()
				.SetUpdate(true).OnComplete(TextAnimation);

			RightSide.DOAnchorPosX(0, 0.5f)
				.SetDelay(0.5f)
				.SetEase(Ease.OutElastic, 0.5f, 0.5f)
				.Play()
				.SetUpdate(true);
		}

		private void TextAnimation()
		{
			// Normal texts rise from 100 units below and hardcore texts drop from 100 units above,
			// each fading from the zero alpha Reset set to full alpha.
			LeftSideText.transform.DOBlendableMoveBy(Vector3.down * 100, 0.5f)
				.From()
				.SetEase(Ease.OutElastic, 0.5f, 0.5f)
				.Play();

			LeftSideText.DOFade(1, 0.3f)
				.SetEase(Ease.OutExpo)
				.Play();

			RightSideText.transform.DOBlendableMoveBy(Vector3.down * 100, 0.5f)
				.From()
				.SetEase(Ease.OutElastic, 0.5f, 0.5f)
				.Play();
			
			RightSideText.DOFade(1, 0.3f)
				.SetEase(Ease.OutExpo)
				.Play();

			LeftSideTextHardcore.transform.DOBlendableMoveBy(Vector3.up * 100, 0.5f)
				.From()
				.SetEase(Ease.OutElastic, 0.5f, 0.5f)
				.Play();

			LeftSideTextHardcore.DOFade(1, 0.3f)
				.SetEase(Ease.OutExpo)
				.Play();

			RightSideTextHardcore.transform.DOBlendableMoveBy(Vector3.up * 100, 0.5f)
				.From()
				.SetEase(Ease.OutElastic, 0.5f, 0.5f)
				.Play();

			RightSideTextHardcore.DOFade(1, 0.3f)
				.SetEase(Ease.OutExpo)
				.Play();
		}

		private void Reset()
		{
			// Returns everything to its pre-animation state so a repeated death plays the same
			// way, with the colour tweens running from clear to white.
			BackGraveImage.color = Color.clear;
			FrontGraveImage.color = Color.clear;
			GraveImage.color = Color.clear;
			LeftSide.position = _startPositionLeft;
			RightSide.position = _startPositionRight;

			LeftSideText.color = new Color(1f, 1f, 1f,0f);
			LeftSideTextHardcore.color = new Color(1f, 1f, 1f, 0f);
			RightSideText.color = new Color(1f, 1f, 1f, 0f);
			RightSideTextHardcore.color = new Color(1f, 1f, 1f, 0f);
		}
	}
}
