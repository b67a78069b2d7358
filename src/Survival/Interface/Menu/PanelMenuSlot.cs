/*
 * Base menu save slot: each time it is enabled it reloads its slot's save from disk, then shows
 * either the play time and line or the not-available text. Subclasses override ClickSlot and the
 * show and hide steps.
 */
using System;
using UnityEngine;

using UnityEngine.UI;

namespace Survival.Interface.Menu
{
	public class PanelMenuSlot :  MonoBehaviour
	{
		public int id;
		
		public GameObject panelLine;

		public Text textSaveTime;
		public Text textNotEnable;
		public GameObject SlotTextContainer;
		
		private Button _thisBtn;
		protected SaveLoad data;

		
		public virtual void OnEnable()
		{
			// Reloads on every enable so the slot reflects saves written since it was last shown.
			SaveController.LoadFromDisk(id, out data);
			
			UpdateSlot();
		}
		
		public virtual void UpdateSlot()
		{
			if (data != null)
			{
				SetSlot();
			}
			else
			{
				HideSlot();
			}
		}

		public virtual void SetSlot()
		{
			SetBtn(true);
			SetLine(true);
			
			textNotEnable.enabled = false;
			textSaveTime.enabled = true;
			
			// Play time in seconds, formatted by TimeSpan, so 3725 becomes 01:02:05, with a day
			// prefix beyond 24 hours.
			TimeSpan timeSpan = TimeSpan.FromSeconds(data.GetStatisticTime());

			textSaveTime.text = timeSpan.ToString();
			SlotTextContainer.SetActive(true);
		}

		public virtual void HideSlot()
		{
			SetLine(false);
			textNotEnable.enabled = true;
			textSaveTime.enabled = false;
			
			// Clearing data makes a later ClickSlot see the slot as empty; the button state is
			// left for subclasses to decide.
			data = null;
			SlotTextContainer.SetActive(false);
		}

		public virtual void SetBtn(bool value)
		{
			// The Button is looked up once and cached; a slot without one skips the state change.
			if (_thisBtn == null)
			{
				_thisBtn = GetComponent<Button>();
			}
			
			if (_thisBtn != null)
			{
				_thisBtn.interactable = value;
			}
		}

		public virtual void SetLine(bool value)
		{
			if (panelLine != null)
			{
				panelLine.SetActive(value);
			}
		}
		
		public virtual void ClickSlot()
		{
			
		}
	}
}
