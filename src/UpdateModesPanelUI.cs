/*
 * Wires three toggles so that switching any one on sets the same scroll update mode on both the
 * horizontal and the vertical list adapter.
 */
using UnityEngine;
using UnityEngine.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Visual.UI;

public class UpdateModesPanelUI : MonoBehaviour
{
	public ScrollRectItemsAdapterExample hor, vert;

	public Toggle a, b, c;

	private void Start()
	{
		a.onValueChanged.AddListener((isOn) =>
		{
			// Only the switch-on event acts, so turning a toggle off leaves the current mode in
			// place.
			if (isOn)
			{
				hor.Params.updateMode = vert.Params.updateMode = BaseParams.UpdateMode.ON_SCROLL_THEN_MONOBEHAVIOUR_UPDATE;
			}
		});

		b.onValueChanged.AddListener((isOn) =>
		{
			if (isOn)
			{
				hor.Params.updateMode = vert.Params.updateMode = BaseParams.UpdateMode.ON_SCROLL;
			}
		});

		c.onValueChanged.AddListener((isOn) =>
		{
			if (isOn)
			{
				hor.Params.updateMode = vert.Params.updateMode = BaseParams.UpdateMode.MONOBEHAVIOUR_UPDATE;
			}
		});
	}
}
