/*
 * Moves a UI hand back and forth between center+offset and center−offset, driven by a timer that
 * runs from 0 to 1 and back. SetTweener places the hand and sets the path and start time,
 * SetRotation turns it and restores the plain sprite, and Update moves it each frame.
 */
using UnityEngine;

public class HandTween : MonoBehaviour {
	
	private RectTransform tr;
	private Vector2 center;
	private Vector2 offset;
	private bool DoTween;
	private float timer = 0;
	public float speed;
	private bool ChangeSprite = false;
	public Sprite Hand;
	public Sprite HandWithCircle;
	
	private UnityEngine.UI.Image HandImage;
	
	void Start()
	{
		HandImage = GetComponent<UnityEngine.UI.Image>();
		tr = GetComponent<RectTransform>();
	}
	
	public void SetTweener(Vector2 Center, Vector2 Offset, bool StartTween, bool changeSprite = false, float timerStart = 0f)
	{
		if(tr == null)
		{
			tr = GetComponent<RectTransform>();
		}
		center = Center;
		tr.anchoredPosition = Center;
		offset = Offset;
		DoTween = StartTween;
		timer = timerStart;
		ChangeSprite = changeSprite;
	}

	public void SetRotation(Vector3 angles)
	{
		if(tr == null)
		{
			tr = GetComponent<RectTransform>();
		}
		tr.localRotation = Quaternion.Euler(angles);

		if(HandImage == null)
		{
			HandImage = GetComponent<UnityEngine.UI.Image>();
		}
		
		if(HandImage.sprite != Hand)
		{
			HandImage.sprite = Hand;
		}
	}
	
	int dir = 1;
	
	void Update()
	{
		if(DoTween)
		{
			// A timer of 0 places the hand at center+offset and 1 at center−offset; for example,
			// 0.5 places it exactly at center.
			tr.anchoredPosition = Vector2.Lerp(center + offset, center - offset, timer);
			if(Time.deltaTime > 0)
			{
				timer += Time.deltaTime * dir * speed;
			}
			else
			{
				// Scaled deltaTime is zero while timeScale is 0, so a fixed step of 0.08 per
				// frame, times speed, keeps the hand moving.
				timer += 0.08f * dir * speed;
			}
				
			if (ChangeSprite)
			{
				// The circled sprite shows only near the far end, while timer is above 0.95.
				if ((timer > 0.95) && (HandImage.sprite != HandWithCircle))
				{
					HandImage.sprite = HandWithCircle;
				}
				else if ((timer <= 0.95) && (HandImage.sprite != Hand))
				{
					HandImage.sprite = Hand;
				}
			}
			
			// The timer can pass 1 or drop below 0 by one step before the direction flips.
			if(timer >= 1)
			{
				dir = -1;
			}
			
			if(timer <= 0)
			{
     			dir = 1;
			}
		}
	}
}
