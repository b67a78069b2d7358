using UnityEngine;

// A cross-promotion banner from the game's file server: where it leads, its image and whether the
// image has arrived.
public class MyBanner
{
	public string bannerURL;
	public string imageURL;
	public Sprite appSprite;
	public bool IsLoading;
}
