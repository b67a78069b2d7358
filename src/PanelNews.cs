using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists news entries and shows the selected one in one of two detail panels, which swap with a
/// vertical slide each time the selection changes.
/// </summary>
public class PanelNews : MonoBehaviour
{
    public float TemplateHight;
    public RectTransform PanelContentRectTransform;
    public RectTransform PanelTemplateRectTransform;
    public PanelNewsInfo NewsInfo;
    public PanelNewsInfo NewsInfoSecond;
    public RectTransform TransformToScale;
    [HideInInspector]
    public GameObject NewsIndicator;

    private bool _isInit;
    private BoolReactiveProperty _notLookedNews;
    private List<PanelNewsTemplate> _childObject = new List<PanelNewsTemplate>();
    private List<News> _currentNews;
    private List<News> _localNews;
    private int _selectSlot = -1;
    public bool InfoAnimationComplete = true;
    public bool _isShown;
    private PanelNewsInfo[] _panels;
    private int _currentPanel;
    private int _toMovePanel;
    private int ShelfLife;
    private string _link;
    private float _alpha;

    public void Initialize()
    {
        _notLookedNews = new BoolReactiveProperty();
        // The indicator is shown while any entry is unread. The pulse runs on unscaled time, so it
        // keeps animating while Show holds the time scale at 0.
        _notLookedNews.Subscribe(x =>
        {
            NewsIndicator.SetActive(x);
            if (x)
            {
                var rectTransform = NewsIndicator.GetComponent<Transform>();
                rectTransform.localScale = Vector3.one;
                rectTransform.DOScale(new Vector3(0.8f, 0.8f, -1), 0.35f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).SetEase(Ease.InOutExpo);
            }
        });
        // UpdateNews must run here. ActivateChilds and UpdateNotLoockedIndicator read
        // _currentNews, and OnEnable calls ActivateChilds, so Initialize has to be called before
        // the panel is first enabled.
        UpdateNews();

        TemplateHight = PanelTemplateRectTransform.sizeDelta.y;
        _panels = new[] {NewsInfo, NewsInfoSecond};
        // Starting at -1 makes the first SwitchPanel pick panel 1 as the incoming panel.
        _currentPanel = -1;
        _toMovePanel = -1;
    }

    private void OnEnable()
    {
        // The list is rebuilt only once per enable cycle. OnDisable clears _isInit, so the next
        // enable rebuilds it from _currentNews.
        ActivateChilds();
        // This restores the detail view for the entry selected before the panel was disabled.
        // SelectSlot has already set _currentPanel by then.
        if (_selectSlot >= 0)
        {
            _panels[_currentPanel].UpdateInfo(_childObject[_selectSlot].News);
        }
    }

    private void OnDisable()
    {
        _isInit = false;
    }

    private void Update()
    {
        // The first entry is selected once, on the first frame. _isShown is still false during
        // that call, so the selection snaps into place instead of animating.
        if (!_isShown)
        {
            var offerSlotTemplate = _childObject.FirstOrDefault();
            if (offerSlotTemplate != null)
            {
                offerSlotTemplate.Select();
            }

            _isShown = true;
        }
    }

    public void UpdateNotLoockedIndicator()
    {
        _notLookedNews.Value = _currentNews.Any(itm => itm.IsNew);
    }

    private void UpdateNews()
    {
        var localNews = ParseObjects.instance.CurrentUserNews.GetNews();
        var serverNews = ParseObjects.instance.News.GetNews();
        ShelfLife = ParseObjects.instance.News.Shelf_life;
        _currentNews = new List<News>();

        foreach (var item in serverNews)
        {
            _currentNews.Add(item);
            // An entry older than ShelfLife seconds is never new, whatever is stored locally. For
            // example, with ShelfLife 86400, anything older than one day is treated as read.
            if (MyNetworkTime.Instance.GetTimeUTC() - item.NewsDate > TimeSpan.FromSeconds(ShelfLife))
            {
                _currentNews.Last().IsNew = false;
                continue;
            }

            // An entry with no local record by that name counts as unread.
            if (localNews.FirstOrDefault(itm => itm.Name == item.Name) == null)
            {
                _currentNews.Last().IsNew = true;
                continue;
            }

            _currentNews.Last().IsNew = localNews.FirstOrDefault(itm => itm.Name == item.Name).IsNew;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _alpha = GetComponent<Image>().color.a;
        TransformToScale.DOScale(Vector3.one / 4, 1).From().SetUpdate(true).SetEase(Ease.OutExpo).Play();
        foreach (var image in GetComponentsInChildren<Image>())
        {
            image.DOFade(0, 1).From().SetUpdate(true).Play().SetEase(Ease.OutExpo);
        }

        foreach (var text in GetComponentsInChildren<Text>())
        {
            text.DOFade(0, 1).From().SetUpdate(true).Play().SetEase(Ease.OutExpo);
        }

        // The game stays paused while the panel is open. Hide sets the time scale back to 1, not
        // to whatever value it had before.
        Time.timeScale = 0f;
    }

    public void Hide()
    {
        Time.timeScale = 1f;
        TransformToScale.DOScale(Vector3.zero, 0.4f).SetUpdate(true).SetEase(Ease.OutSine).Play()
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                // The scale is reset so that the next Show's From() tween ends at full size again.
                TransformToScale.localScale = Vector3.one;
                CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
            });
    }

    public void SelectSlot(int id)
    {
        // Re-selecting the current slot does nothing, so the slide is not replayed.
        if (id == _selectSlot)
        {
            return;
        }

        if (_selectSlot >= 0)
        {
            _childObject[_selectSlot].UnselectAnimation();
        }

        _selectSlot = id;
        // The panels are switched first, so the new content goes into the incoming panel while the
        // old one slides out.
        SwitchPanel();
        _panels[_currentPanel].UpdateInfo(_childObject[id].News);
        _link = _childObject[id].News.Link;
        ShowNewsAnimation();
        UpdateNotLoockedIndicator();
    }

    public void OnButtonClick()
    {
        Application.OpenURL(_link);
    }

    public void SaveNews()
    {
        var news = new CurrentUserNews();
        news.CurrentNews = _currentNews.ToArray();
        ParseObjects.instance.CurrentUserNews = news;
    }

    private void ActivateChilds()
    {
        if (_isInit)
        {
            return;
        }

        _isInit = true;
        int count = _currentNews.Count;
        // The content height is one template height per entry. For example, 5 entries of 120 give
        // a height of 600.
        PanelContentRectTransform.sizeDelta = new Vector2(PanelContentRectTransform.sizeDelta.x, TemplateHight * count);
        for (int i = 0; i < count; i++)
        {
            var newsObj = GetChild(i);
            newsObj.SetNews(i, _currentNews[i]);
            newsObj.LoadImage();
            newsObj.UpdateName();
        }
    }

    /// <summary>
    /// This grows a pool of list items on demand. Existing instances are reused on later rebuilds
    /// and are never destroyed here.
    /// </summary>
    private PanelNewsTemplate GetChild(int i)
    {
        while (i >= _childObject.Count)
        {
            GameObject gCopy = Instantiate(PanelTemplateRectTransform.gameObject);
            RectTransform copyRectTransform = gCopy.GetComponent<RectTransform>();
            gCopy.SetActive(true);
            gCopy.name = @"Item_" + i;
            // SetParent keeps the world position by default, which can change the local scale, so
            // the scale is reset on the next line.
            copyRectTransform.SetParent(PanelContentRectTransform);
            gCopy.transform.localScale = Vector3.one;
            var tmp = gCopy.GetComponent<PanelNewsTemplate>();
            _childObject.Add(tmp);
        }

        return _childObject[i];
    }

    public void OnVKBtnClick()
    {
        Application.OpenURL("https://vk.com/examplegame");
    }

    public void OnFBBtnClick()
    {
        Application.OpenURL("http://fb.com/examplestudio");
    }

    public void OnYouTubeBtnClick()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    /// <summary>
    /// This alternates between panels 0 and 1. From the starting value of -1 it goes to 1.
    /// </summary>
    private void SwitchPanel()
    {
        if (_currentPanel == 1)
        {
            _currentPanel = 0;
            _toMovePanel = 1;
        }
        else
        {
            _currentPanel = 1;
            _toMovePanel = 0;
        }
    }

    private void ShowNewsAnimation()
    {
        // Before the first frame nothing is animated. The outgoing panel is simply hidden.
        if (!_isShown)
        {
            _panels[_toMovePanel].gameObject.SetActive(false);
            return;
        }

        // While this is false, PanelNewsTemplate.Select ignores clicks. The outgoing panel's
        // OnComplete sets it back to true.
        InfoAnimationComplete = false;
        _panels[_currentPanel].gameObject.SetActive(true);
        _panels[_toMovePanel].gameObject.SetActive(true);
        var h = _panels[_currentPanel].GetComponent<RectTransform>().rect.height;
        // Any running slide is stopped before the panel is repositioned. The incoming panel then
        // moves from h to 0 while the outgoing one moves from 0 to -h; for example, with h = 400
        // they go 400→0 and 0→-400.
        _panels[_currentPanel].GetComponent<RectTransform>().DOKill();
        _panels[_currentPanel].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, h);
        _panels[_currentPanel].GetComponent<RectTransform>().DOAnchorPosY(0, 1)
            .SetUpdate(true).SetEase(Ease.InOutExpo).Play();

        _panels[_toMovePanel].GetComponent<RectTransform>().DOKill();
        _panels[_toMovePanel].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        _panels[_toMovePanel].GetComponent<RectTransform>().DOAnchorPosY(
                _panels[_toMovePanel].GetComponent<RectTransform>().anchoredPosition.y - h, 1)
            .SetUpdate(true).SetEase(Ease.InOutExpo).Play().OnComplete(() =>
            {
                _panels[_toMovePanel].gameObject.SetActive(false);
                // The outgoing panel is moved back onto the incoming one's position, so the next
                // swap starts from the same spot.
                _panels[_toMovePanel].transform.position = _panels[_currentPanel].transform.position;
                InfoAnimationComplete = true;
            });
    }
}
