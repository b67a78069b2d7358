/*
 * Plays the sounds of menus and panels through one shared component. The static methods reach it
 * through instance, which adds a new MenuSound on a fresh GameObject when none is registered. Play
 * stays silent for a null field or one whose multipleSounds is null or empty, so a created object
 * plays nothing until its fields are set.
 */
using UnityEngine;

// The sounds of the menus and panels.
public class MenuSound : MonoBehaviour
{
	private static MenuSound _instance;

	public static MenuSound instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameObject("MenuSound").AddComponent<MenuSound>();
			return _instance;
		}
	}

	public MySound inventoryOpen;
	public MySound bagClose;
	public MySound shopOpen;
	public MySound craftOpen;
	public MySound questsOpen;
	public MySound mapOpen;
	public MySound petShopOpen;
	public MySound buildMode;
	public MySound takeScreenshot;
	public MySound fanfaraStart;
	public MySound fanfaraEnd;
	public MySound prize;
	public MySound background;
	public MySound crackling;

	/// <summary>
	/// Keeps the first registered copy, so if instance was read before this one woke, the static
	/// methods keep using the created object.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	public static void InventoryOpen() { Play(instance.inventoryOpen); }

	public static void BagClose() { Play(instance.bagClose); }

	public static void ShopOpen() { Play(instance.shopOpen); }

	public static void CraftOpen() { Play(instance.craftOpen); }

	public static void QuestsOpen() { Play(instance.questsOpen); }

	public static void MapOpen() { Play(instance.mapOpen); }

	public static void PetShopOpen() { Play(instance.petShopOpen); }

	public static void BuildMode() { Play(instance.buildMode); }

	public static void TakeScreenshot() { Play(instance.takeScreenshot); }

	/// <summary>
	/// Instance methods play this object's own fields, not those of the shared instance.
	/// </summary>
	public void FanfaraStartPlay() { Play(fanfaraStart); }

	public void FanfaraEndPlay() { Play(fanfaraEnd); }

	public void PrizePlay() { Play(prize); }

	public void CracklingPlay() { Play(crackling); }

	// The roulette's background loop.
	public void BackgroundPlay()
	{
		// Checked here because loop is set before Play could skip a null sound.
		if (background == null)
			return;
		background.loop = true;
		Play(background);
	}

	public void BackgroundStop()
	{
		if (background != null)
			background.stop();
	}

	// A sound without clips stays silent.
	private static void Play(MySound sound)
	{
		if (sound != null && sound.multipleSounds != null && sound.multipleSounds.Count > 0)
			sound.play();
	}
}
