using System.Collections.Generic;
using UnityEngine;

// Loads sprites, icons and materials from Resources. With cache (the default) a sprite stays in
// memory after its first load; a missing asset is logged and gives null.
public static class MyLoad
{
	private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	public static Sprite sprite(string path, bool cache = true)
	{
		Sprite result;
		if (cache && sprites.TryGetValue(path, out result) && result != null)
			return result;
		result = Resources.Load<Sprite>(path);
		if (result == null)
			MyDebug.LogError("MyLoad: no sprite at " + path);
		else if (cache)
			sprites[path] = result;
		return result;
	}

	// The icon of an item, recipe or shop entry, by name.
	public static Sprite GetIcon(string name, bool cache = true)
	{
		return sprite("icon/" + name, cache);
	}

	public static Sprite GetIcon(Currency currency)
	{
		switch (currency)
		{
			case Currency.GOLD: return sprite("icon/coin");
			case Currency.CRYSTAL_EGG: return sprite("icon/crystal_egg");
			default: return sprite("icon/" + currency.ToString().ToLowerInvariant());
		}
	}

	public static Material material(string path)
	{
		var result = Resources.Load<Material>(path);
		if (result == null)
			MyDebug.LogError("MyLoad: no material at " + path);
		return result;
	}
}
