using UnityEngine;
using UnityEngine.UI;

public class PanelNewsInfo : MonoBehaviour
{
    public Image ImgIcon;
    public Text Title;
    public Text Description;
    public Button ActionButton;
    public RectTransform RectContent;
    private News _news;
    public ScrollRect ScrollRect;

    public void UpdateInfo(News news)
    {
        _news = news;
        ImgIcon.sprite = _news.GetIcon();
        var description = NewsLocalization.GetText(_news.Text);
        Title.text = NewsLocalization.GetText(_news.Title);
        // Localized texts use "<br>" for line breaks, and UI Text needs "\n".
        Description.text = description.Replace("<br>", "\n");
        // The action button is enabled only when the entry has a non-empty link.
        ActionButton.interactable = _news.Link != string.Empty;
        UpdateTextPosition();
    }

    public void OnButtonClick()
    {
        Application.OpenURL(_news.Link);
    }

    private void UpdateTextPosition()
    {
        // The scroll is reset so each newly shown entry starts at the top, without leftover scroll
        // momentum.
        ScrollRect.velocity = Vector2.zero;
        RectContent.anchoredPosition = new Vector3(0, 0, 0);
    }
}
