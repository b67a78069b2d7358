using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelOtherAppsSlotTemplate : MonoBehaviour
{
    public Image ImageIcon;
    public GameObject ImageIconLoad;
    public Text TextName;
    public Text TextDescription;
    public Text TextCost;
    private OtherAppTemplate appTemplate;

    public void Init(OtherAppTemplate template)
    {
        // With a null template, the slot keeps its prefab texts and stays inert.
        if (template == null)
        {
            return;
        }
        appTemplate = template;

        TextName.text = appTemplate.appName;
        TextDescription.text = appTemplate.appDescription;
        TextCost.text = appTemplate.appCost;
        // The icon stays invisible until a sprite is assigned.
        ImageIcon.color = Color.clear;
        // A sprite cached on the template is reused, so the icon is downloaded only once per app.
        if (appTemplate.sprite != null)
        {
            SetImage(template.sprite);
            return;
        }
        StartCoroutine(LoadImage(SetImage));
    }

    public void BtnClick()
    {
        if (appTemplate != null)
        {
            Application.OpenURL(appTemplate.appURl);
        }
    }

    private IEnumerator LoadImage(Action<Sprite> callback)
    {
        ImageIconLoad.SetActive(true);

        WWW imageURLWWW = new WWW(appTemplate.appIcon);

        while (!imageURLWWW.isDone)
        {
            // Yielding the WWW waits until the download has finished.
            yield return imageURLWWW;
        }

        if (imageURLWWW.error != null && !imageURLWWW.error.Equals(string.Empty))
        {
            Debug.LogError("BannerManager Load Image Error" + imageURLWWW.error);
        }
        else if (imageURLWWW.texture != null)
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            Sprite tmpSprite = Sprite.Create(imageURLWWW.texture, new Rect(0, 0, imageURLWWW.texture.width, imageURLWWW.texture.height), new Vector2(0, 0));
            callback(tmpSprite);
        }
    }

    private void SetImage(Sprite sprite)
    {
        // The sprite is stored on the shared template so that later Init calls skip the download.
        appTemplate.sprite = sprite;
        ImageIcon.sprite = sprite;
        ImageIcon.color = Color.white;
        ImageIconLoad.SetActive(false);
    }
}
