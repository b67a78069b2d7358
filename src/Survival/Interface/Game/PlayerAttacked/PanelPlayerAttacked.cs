/*
 * Flashes a hit marker on screen each time the player or a pet is attacked, one marker per event.
 * Listeners are added in Start and removed in OnDestroy. Markers come from two pools, one per
 * kind: an inactive clone is reused, otherwise the template is cloned. Each marker deactivates
 * itself when its fade ends, which returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerAttacked
{
	public class PanelPlayerAttacked : MonoBehaviour 
	{
		public PanelPlayerAttackedImage playerTemplate;
		public PanelPlayerAttackedImage petTemplate;

		List<PanelPlayerAttackedImage> listPlayerTemplate = new List<PanelPlayerAttackedImage>();
		List<PanelPlayerAttackedImage> listPetTemplate = new List<PanelPlayerAttackedImage>();

		void Start()
		{
			Events.instance.AddListener<EventPlayerAttacked>(PlayerAttackedListener);
			Events.instance.AddListener<EventPetAttacked>(PetAttackedListener);
		}

		void OnDestroy()
		{
			Events.instance.RemoveListener<EventPlayerAttacked>(PlayerAttackedListener);
			Events.instance.RemoveListener<EventPetAttacked>(PetAttackedListener);
		}

		private void PlayerAttackedListener(EventPlayerAttacked res)
		{
			PlayerAttacked();
		}

		private void PetAttackedListener(EventPetAttacked res)
		{
			PetAttacked();
		}

		private void PlayerAttacked()
		{
			ShowPanel(GetPlayerTemplate());
		}

		private void PetAttacked()
		{
			ShowPanel(GetPetTemplate());
		}

		void ShowPanel(PanelPlayerAttackedImage panel)
		{
			// Random.Range with ints excludes the upper bound, so each offset is a whole number
			// from -100 to 99.
			panel.rect.anchoredPosition = new Vector2(Random.Range(-100, 100), Random.Range(-100, 100));
			panel.Show();
		}

		PanelPlayerAttackedImage GetPlayerTemplate()
		{
			return GetTemplate(playerTemplate, listPlayerTemplate);
		}

		PanelPlayerAttackedImage GetPetTemplate()
		{
			return GetTemplate(petTemplate, listPetTemplate);
		}

		PanelPlayerAttackedImage GetTemplate(PanelPlayerAttackedImage template, List<PanelPlayerAttackedImage> list)
		{
			foreach (PanelPlayerAttackedImage itm in list)
			{
				if (!itm.gameObject.activeSelf)
				{
					return itm;
				}
			}

			// The template itself is never added to the list, so only clones are handed out; each
			// clone copies the template's position, parent and scale.
			GameObject obj = Instantiate(template.gameObject) as GameObject;
			obj.transform.position = template.transform.position;
			obj.transform.SetParent(template.transform.parent);
			obj.transform.localScale = template.transform.localScale;

			PanelPlayerAttackedImage panelPlayerAttackedImage = obj.GetComponent<PanelPlayerAttackedImage>();
			list.Add(panelPlayerAttackedImage);
			return panelPlayerAttackedImage;
		}
	}
}
