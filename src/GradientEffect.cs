/*
 * Scrolls the material's texture offset from down to up after a delay, on unscaled time, and
 * restarts the material's tweens when the scroll ends. On enable it resets the offset, starts the
 * scroll the first time and clears the Image sprite.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GradientEffect : MonoBehaviour
{
	public Material _material;
	
	private Tweener _tweener;
	
	void OnEnable()
	{
		_material.DOOffset(Vector2.down, 0f).Play().SetUpdate(true);
		if(_tweener == null)
		{
			PlayAnimation(0.5f, 1f);
		}
		gameObject.GetComponent<Image>().sprite = null;
	}
	
	void OnDisable()
	{
		_tweener = null;
	}
	
	public void PlayAnimation(float delay, float duration)
	{
		_material.DOKill();
		_material.mainTextureOffset = Vector2.down;
		
		_tweener = _material.DOOffset(Vector2.up, duration).SetDelay(delay).Play().SetUpdate(true).OnComplete(() => {
			_material.DORestart();
		});
	}
}
