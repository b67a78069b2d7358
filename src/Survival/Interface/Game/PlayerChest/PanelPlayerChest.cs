/*
 * Chest screen that pairs the player's inventory on the left with one chest's contents on the
 * right, and moves items between them on click. Init must be called to subscribe to chest-open
 * events. An event stores the chest id and shows the panel, and enabling the panel redraws both
 * sides for that id. Each transfer checks for room first, changes nothing if there is none, and
 * redraws both sides afterwards.
 */
using UnityEngine;


namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChest : MonoBehaviour 
	{
		public PanelPlayerChestLeft left;
		public PanelPlayerChestRight right;

		public int id;

		public void Init()
		{
			Events.instance.AddListener<EventPlayerChestOpen>(ListenerPlayerChestOpen);
		}

		void OnDestroy()
		{
			Events.instance.RemoveListener<EventPlayerChestOpen>(ListenerPlayerChestOpen);
		}

		void ListenerPlayerChestOpen(EventPlayerChestOpen arg)
		{
			// The id is set before Show because activation runs OnEnable, which draws the right
			// side for this id.
			id = arg.id;
			Show();
		}

		void OnEnable()
		{
			ShowItems();
		}

		void ShowItems()
		{
			left.ShowItems();
			right.ShowItems(id);
		}

		public void Hide()
		{
			left.HideChild();
			right.HideChild();
			MApplication.fullMenu = false;
			gameObject.SetActive(false);

			WorldEvents.LootClose();
		}

		public void Show()
		{
			MApplication.fullMenu = true;
			gameObject.SetActive(true);
		}

		public void ToChest(PlayerItemsTemplate item)
		{
			SavePlayerItems _item = item.ItemFoSave();

			if (!MyPlayer.instance.playerChest.CheckAdd(id, _item))
			{
				return;
			}

			MyPlayer.instance.playerChest.Add(id, _item);
			MyPlayer.instance.DeleteItem(item);
			ShowItems();
		}

		public void ToInventory(SavePlayerItems item)
		{
			if (!MyPlayer.instance.CheckAddItem(item.itemTemplateId, item.itemCount))
			{
				return;
			}

			MyPlayer.instance.AddItem(item, false);
			// Records a take-from-chest action with the player's X and Z position and the network
			// UTC time.
			Survival.Obritra.AtomicActionChecker.AddAction(new Survival.Obritra.AtomicGet()
			{
				Position = new Survival.Obritra.Coordinate()
				{
					X = SceneIsland.instance.player.position.x,
					Z = SceneIsland.instance.player.position.z
				},
				Time = MyNetworkTime.Instance.GetTimeUTC(),
				What = new Survival.Obritra.ActionEntityWhatItem()
				{
					Name = item.itemInfo.itemName,
					Subtype = item.itemInfo.type,
					Amount = item.itemCount
				},
				From = new Survival.Obritra.ActionEntityWhereFromTake()
				{
					Name = "Chest"
				}
			});

			MyPlayer.instance.playerChest.Delete(id, item);
			ShowItems();
		}
	}
}
