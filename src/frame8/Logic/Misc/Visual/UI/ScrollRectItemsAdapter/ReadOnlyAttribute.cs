using UnityEngine;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
	/// <summary> For showing any Serializable type public or private fields which you don't want to edit, in the inspector </summary>
	public class ReadOnlyAttribute : PropertyAttribute
	{

	}
}
