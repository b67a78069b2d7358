using UnityEngine;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
	/// <summary>
	/// Holds the <see cref="RectTransform"/> root of the item's view and the index of the item it displays.
	/// </summary>
	public class BaseItemViewsHolder
	{
		/// <summary>0-based index representing the item that's being displayed by this <see cref="BaseItemViewsHolder"/></summary>
		public int itemIndex;
		public RectTransform root;

		// used internally
		internal float cachedSize;


		/// <summary>
		/// Override to find and cache the views of the item.
		/// </summary>
		public virtual void CollectViews() { }
	}
}
