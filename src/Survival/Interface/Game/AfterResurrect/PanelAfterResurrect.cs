/*
 * Shows this panel unless the stored PlayerPrefsX flag says not to, and hiding it saves the
 * toggle's state into that same flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.AfterResurrect
{
	public class PanelAfterResurrect : MonoBehaviour 
	{
		public Toggle toggleNotShow;
		
		public void Show()
		{
			if (PlayerPrefsX.GetBool("NotShowPanelAfterResurrect", false) == false)
				gameObject.SetActive(true);
		}

		public void Hide()
		{
			PlayerPrefsX.SetBool("NotShowPanelAfterResurrect", toggleNotShow.isOn);
			gameObject.SetActive(false);
		}
	}
}
