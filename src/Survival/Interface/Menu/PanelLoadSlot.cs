/*
 * Save slot on the load menu that adds cloud loading to PanelMenuSlot. Clicking the slot hands its
 * id and data to panelMenu.Load. LoadFromCloud asks SaveController to choose a cloud file; the
 * callback records that file name for this slot's id and requests both the save data and an icon
 * URL. The data is saved into the local slot and the slot is refreshed, while the URL is
 * downloaded in a coroutine and turned into the cloud icon sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Zenject;

namespace Survival.Interface.Menu
{
	public class PanelLoadSlot : PanelMenuSlot
	{
        public PanelMenu panelMenu;
        public GameObject btnCloudLoad;
        public Image imageCloudIcon;
        public override void UpdateSlot()
        {
            base.UpdateSlot();
            // The cloud button shows only on an empty slot.
            btnCloudLoad.SetActive(data == null);
        }

        public override void HideSlot()
        {
            base.HideSlot();
            SetBtn(false);
        }

        public override void ClickSlot()
        {
            // data goes by ref, so Load can replace this slot's data.
            panelMenu.Load(id, ref data);
        }

        public void LoadFromCloud()
        {
            SaveController.SelectSlotToLoad(SelectSlotToLoadCallBack);
		}

		private void SelectSlotToLoadCallBack(string fileName)
		{
			// A null or empty name means no file was chosen, and nothing is loaded.
			if (fileName != null && fileName.Length > 0)
			{
				Debug.Log("SelectSlotToLoadCallBack " + fileName);
                SaveController.SetCloudFileName(id, fileName);
                SaveController.LoadFromCloud(id, LoadFromCloudDataCallBack, LoadFromCloudDataURLCallBack) ;
			}
		}

        private void LoadFromCloudDataCallBack(SaveLoad loadData)
        {
            if(loadData == null)
            {
                return;
            }
			data = loadData;
			// The cloud data is first written to the local slot with this id; UpdateSlot then sees
			// non-null data and hides the cloud button.
			SaveController.Save(id, data, false);
			UpdateSlot();
		}
        private void LoadFromCloudDataURLCallBack(string loadDataURL)
        {
            if (loadDataURL == null || loadDataURL == string.Empty)
            {
                return;
            }
            StartCoroutine(LoadIcon(loadDataURL));
        }

        IEnumerator LoadIcon(string url)
        {
            var req = new WWW(url);
            // Yields until the download finishes; on an error the coroutine stops and the current
            // icon stays.
            while (!req.isDone)
                yield return req;
            if (!string.IsNullOrEmpty(req.error))
                yield break;
            // The sprite covers the whole downloaded texture with its pivot in the center.
            imageCloudIcon.sprite = Sprite.Create(req.texture,
                            new Rect(0, 0, req.texture.width, req.texture.height),
                            new Vector2(.5f, .5f)
                            );
            yield return null;
        }
    }
}
