/*
 * Animates a looping star sparkle and two optional pulsing glows on an offer panel, and opens a
 * reward panel for the selected offer. Each enable starts three staggered star chains, and each
 * chain restarts on the next star when its fade ends. OnDisable kills the tweens, which stops
 * those chains. All tweens run on unscaled time, so they play even while Time.timeScale is 0.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using Survival.Interface.Game.Offer;
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Roulette;

public class PigInPokeOffer : MonoBehaviour
{
	private List<Image> _stars = new List<Image>();

	private float duration = 0.4f;

    public PanelRouletteEggInfo RewardInfo;
    public Image GlowEffect;
    public Image CaveShineEffect;
	/// <summary>
	/// Shared cursor for every running chain. Only Initialize resets it, so a later enable resumes
	/// from where the last one stopped.
	/// </summary>
	private int _currentStar;

	private bool _isInit;

	private void Initialize()
	{
		_stars = GetComponentsInChildren<Image>().ToList();
		// GetComponentsInChildren returns this object's own Image first when it has one, so that
		// entry is dropped. Inactive children are not collected.
		_stars.RemoveAt(0);
		_currentStar = 0;
		foreach (Image star in _stars)
		{
			star.gameObject.SetActive(value: false);
			star.color = new Color(1f, 1f, 1f, 0f);
		}
	}

	private void OnEnable()
	{
		if (!_isInit)
		{
			Initialize();
			_isInit = true;
		}

		// With duration 0.4 and the cursor at 0, stars 0, 1 and 2 start after 0s, 0.2s and 0.4s.
		StarsAnimation(0);
		_currentStar = (_currentStar + 1) % _stars.Count;
		StarsAnimation(duration / 2f);
		_currentStar = (_currentStar + 1) % _stars.Count;
		StarsAnimation(duration);

		if(CaveShineEffect != null)
        {
			CaveShineEffect.color = new Color(1f, 1f, 1f, 0f);
			CaveShineEffect.DOFade(1f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
		}

		if (GlowEffect != null)
		{
			GlowEffect.transform.DOScale(Vector3.one * 1.12f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
		}
	}

	private void OnDisable()
	{
		foreach (Image star in _stars)
		{
			// DOKill without completing skips OnComplete, and that ends each star's
			// self-restarting chain.
			star.DOKill();
			star.transform.DOKill();
			star.gameObject.SetActive(value: false);
			star.transform.localScale = Vector3.one;
		}

		// As in OnEnable, effect references that are not assigned are skipped.
		if (CaveShineEffect != null)
		{
			CaveShineEffect.DOKill();
		}
		if (GlowEffect != null)
		{
			GlowEffect.transform.DOKill();
			GlowEffect.color = Color.white;
			GlowEffect.transform.localScale = Vector3.one;
		}
	}
	
	private void StarsAnimation(float delay)
	{
		_stars[_currentStar].DOFade(0f, 0f).SetUpdate(isIndependentUpdate: true).Play()
			.SetDelay(delay);
		_stars[_currentStar].gameObject.SetActive(value: true);
		// Even-indexed stars spin +360 degrees and odd ones -360 degrees, over 10 seconds.
		Tweener rotateTween = _stars[_currentStar].transform.DORotate(new Vector3(0f, 0f, 360 - 720 * (_currentStar % 2)), 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate: true)
			.Play();
		_stars[_currentStar].transform.DOScale(Vector3.one * 2f, duration * 2f).SetUpdate(isIndependentUpdate: true).SetEase(Ease.Linear)
			.Play()
			.SetDelay(delay);
		_stars[_currentStar].DOFade(1f, duration).SetLoops(2, LoopType.Yoyo).SetUpdate(isIndependentUpdate: true)
			.Play()
			.SetDelay(delay)
			.OnComplete(delegate
			{
				rotateTween.Kill();
				// Moves the shared cursor rather than using this star's own index. It then
				// restarts that star and resets its scale and rotation.
				_currentStar = (_currentStar + 1) % _stars.Count;
				_stars[_currentStar].gameObject.SetActive(value: false);
				StarsAnimation(0f);
				_stars[_currentStar].transform.localScale = Vector3.one;
				_stars[_currentStar].transform.rotation = Quaternion.identity;
			});
	}

	public void ShowRewardInfo()
	{
		RewardInfo.Show(OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Money, OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Items);
	}
}
