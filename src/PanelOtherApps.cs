using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PanelOtherApps : MonoBehaviour
{
    private OtherAppManager _otherAppManager;

    /// <summary>
    /// The lookup is done lazily. While no OtherAppManager exists, each access searches the scene
    /// again.
    /// </summary>
    private OtherAppManager otherAppManager
    {
        get
        {
            if (_otherAppManager == null)
            {
                _otherAppManager = FindObjectOfType<OtherAppManager>();
            }
            return _otherAppManager;
        }
        set { _otherAppManager = value; }
    }

    public GameObject template;
    public RectTransform content;
    public GameObject txtNotWork;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // This releases assets that are no longer referenced once the panel is hidden, such as
        // downloaded icons.
        Resources.UnloadUnusedAssets();
    }

    void OnEnable()
    {
        // The "not working" text is shown by default. It is hidden only when an initialized
        // manager is found.
        txtNotWork.SetActive(true);
        StartCoroutine(ShowOtherApp());
    }

    private IEnumerator ShowOtherApp()
    {
        if (otherAppManager == null)
        {
            yield break;
        }

        if (otherAppManager.isInit)
        {
            txtNotWork.SetActive(false);
            // Old slots are cleared first, so enabling the panel again does not add duplicate
            // slots.
            ClearContentList();
            int listCount = otherAppManager.OtherApps.Count;
            for (int i = 0; i < listCount; i++)
            {
                GameObject slot = Instantiate(template);
                slot.transform.SetParent(content);
                slot.transform.localScale = Vector3.one;
                slot.SetActive(true);
                slot.name = this.name + " " + i.ToString();
                slot.GetComponent<PanelOtherAppsSlotTemplate>().Init(otherAppManager.OtherApps[i]);
            }
            yield break;
        }
        yield break;
    }

    private void ClearContentList()
    {
        // The loop runs backwards over the children. The template is skipped if it sits under the
        // content.
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            GameObject slot = content.transform.GetChild(i).gameObject;
            bool destroyThis = !slot.Equals(template);
            if (destroyThis)
            {
                Destroy(slot);
            }
        }
    }
}
