/*
 * Confirmation panel for saving a bed position. It opens on EventSaveBedPosition once Init has
 * subscribed it. Show and Hide set MApplication.fullMenu together with the panel's visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelSavePosition : MonoBehaviour {
    public void Show() {
        MApplication.fullMenu = true;
        gameObject.SetActive(true);
    }

    public void Hide() {
        MApplication.fullMenu = false;
        gameObject.SetActive(false);
    }

    public void Init() {
        Events.instance.AddListener<EventSaveBedPosition>(ListenerSaveBedPosition);
    }

    public void OnDestroy() {
        Events.instance.RemoveListener<EventSaveBedPosition>(ListenerSaveBedPosition);
    }

    private void ListenerSaveBedPosition(EventSaveBedPosition arg) {
        Show();
    }

    public void SaveClick() {
        GPGSLogin.UpdateAchivmentSetSavePoint();
        // The player's current position is copied into bedPosition before SaveGame runs, so the
        // saved game includes the new bed position.
        MyPlayer.instance.bedPosition = UserControlPerson.instance.position;
        SceneIsland.instance.saveManager.SaveGame(null, true);
        // The panel closes only after the save call returns, which also clears fullMenu.
        Hide();
    }

    public void CloseClick() {
        Hide();
    }
}
