/*
 * Animates layered reward rays with DOTween while enabled: two layers spin forever in opposite
 * directions and the back layer pulses in opacity and scale. SetUpdate(true) makes the tweens
 * ignore Time.timeScale, so they keep playing while the game is paused. SetRewardType chooses
 * between the normal and bonus sprite sets. OnDisable kills all tweens and resets the back layer's
 * scale so the next enable starts from the same state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RetroRaysReward : MonoBehaviour {
	public Transform RayMain;
	public Transform RayBack;
	public Transform RayFront;
	public Transform RayAditional;
	public Sprite ImageRayMain;
	public Sprite ImageRayBack;
	public Sprite ImageRayFront;
	public Sprite ImageRayAditional;
	public Sprite BonusImageRayMain;
	public Sprite BonusImageRayBack;
	public Sprite BonusImageRayFront;
	public Sprite BonusImageRayAditional;

	private void OnEnable()
    {
		// Rotation is reset so each showing starts from the same angle instead of where the last
		// loop stopped.
		RayMain.rotation = Quaternion.identity;
		RayFront.rotation = Quaternion.identity;

		RayMain.GetComponent<Image>().color = new Color(1, 1,1,0.6f);
		RayBack.GetComponent<Image>().color = new Color(1, 1, 1, 0.75f);

		// One full turn every 10 seconds with linear ease; SetLoops(-1) repeats until killed.
		RayMain.DORotate(new Vector3(0, 0, 360), 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetUpdate(true).Play();
		RayFront.DORotate(new Vector3(0, 0, -360), 15, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetUpdate(true).Play();

		// Yoyo loops fade toward 0.5 alpha and back over 2 seconds each way.
		RayBack.GetComponent<Image>().DOFade(0.5f, 2).SetEase(Ease.InOutSine ).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
		// Grows toward scale 1 and back; OnDisable sets 0.8, so after the first showing the pulse
		// runs between 0.8 and 1.
		RayBack.DOScale(Vector3.one *1 , 2).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
	}

	public void SetRewardType(bool bonus)
    {
		if (bonus)
		{
			RayMain.GetComponent<Image>().sprite = BonusImageRayMain;
			RayBack.GetComponent<Image>().sprite = BonusImageRayBack;
			RayFront.GetComponent<Image>().sprite = BonusImageRayFront;
			RayAditional.GetComponent<Image>().sprite = BonusImageRayAditional;

		}
		else
		{
			RayMain.GetComponent<Image>().sprite = ImageRayMain;
			RayBack.GetComponent<Image>().sprite = ImageRayBack;
			RayFront.GetComponent<Image>().sprite = ImageRayFront;
			RayAditional.GetComponent<Image>().sprite = ImageRayAditional;
		}
	}

	private void OnDisable()
	{
		// Infinite loops never end on their own, so they must be killed here or they keep running
		// on hidden objects.
		RayMain.DOKill();
		RayBack.DOKill();
		RayFront.DOKill();
		RayAditional.DOKill();
		 
		RayAditional.localScale = Vector3.one;
		RayBack.localScale = Vector3.one*0.8f;

		RayBack.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
		RayBack.GetComponent<Image>().color = new Color(1, 1, 1, 0.75f);

	}

	
}
