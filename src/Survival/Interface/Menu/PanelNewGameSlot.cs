/*
 * New-game slot that stays clickable when empty and passes emptiness to PanelNewGame as the isNew
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
	public class PanelNewGameSlot : PanelMenuSlot
	{
		public PanelNewGame panelNewGame;

		public override void HideSlot()
		{
			base.HideSlot();
			SetBtn(true);
		}

		public override void ClickSlot()
		{
			if (panelNewGame != null)
			{
				panelNewGame.NewGame(id, data == null );
			}
		}
	}
}
