// The scene table's information parts (other apps, about and customer service): the inspector values their code
// cannot run without.
using Survival.Interface.Menu;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The first scene: the other-apps list, kept through every scene as the banner list is (its config file is named
    // after the same bundle id); the native SDK bridge's banner index (0: the banner refreshes once ads are on).
    static void LogoInfo(Build b)
    {
        b.Root("OtherAppManager", typeof(OtherAppManager)).Set<OtherAppManager>(m => m.BundleID = "com.example.survival");
        b.Roots.Find(r => r.GetComponent<UnityCallSDK>() != null).Set<UnityCallSDK>(s => s.index = 0);
    }

    // The menu: the other-apps panel (shown by the menu's two other-app buttons; one slot template per app, whose
    // button opens its link) and the about page (agreement and privacy texts, company name, customer-service line).
    static void MenuInfo(GameObject canvas, GameObject menu)
    {
        var apps = canvas.Add("PanelOtherApps", typeof(PanelOtherApps)).Inactive();
        var panel = apps.GetComponent<PanelOtherApps>();
        menu.Set<PanelMenu>(m =>
        {
            m.btnNormalOtherApp = menu.Add("btnNormalOtherApp", typeof(Image), typeof(Button)).GetComponent<Button>();
            m.btnPixelOtherApp = menu.Add("btnPixelOtherApp", typeof(Image), typeof(Button)).GetComponent<Button>();
            m.btnNormalOtherApp.onClick.AddListener(panel.Show);
            m.btnPixelOtherApp.onClick.AddListener(panel.Show);
        });
        var content = apps.Add("Content", typeof(VerticalLayoutGroup));
        var slot = apps.Add("SlotTemplate", typeof(Image), typeof(Button), typeof(PanelOtherAppsSlotTemplate)).Inactive();
        slot.Set<PanelOtherAppsSlotTemplate>(s => s.ImageIconLoad = slot.Add("ImageIconLoad", typeof(Image)).Inactive());
        InspectorCall.On(slot, slot.GetComponent<PanelOtherAppsSlotTemplate>(), nameof(PanelOtherAppsSlotTemplate.BtnClick));
        apps.Set<PanelOtherApps>(p => { p.template = slot; p.content = (RectTransform)content.transform; });

        var about = canvas.Add("About", typeof(ScrollRect), typeof(AboutUI));
        about.Add("Kefu", typeof(Text), typeof(kefu));
    }

    // The island: the camera the share screenshot renders from (kept off but while it renders).
    static void IslandInfo(Build b, GameObject island)
    {
        var cam = b.Root("CameraScreenShot", typeof(Camera)).Inactive();
        island.Set<SceneIsland>(i => i.CameraScreenShot = cam.GetComponent<Camera>());
    }

    // SceneOther's popups: the rate-us panel's five star buttons (each lights the stars up to it, its description) and its
    // rate button, the thanks panel with its button; the admin panel's teleport points and its quest page (a page container
    // and a row template that the page fills).
    static GameObject OtherScenePanels(GameObject root)
    {
        var rate = root.Add("panelRateUs", typeof(PanelRateUs)).Inactive();
        rate.Set<PanelRateUs>(r =>
        {
            var stars = rate.Add("Stars");
            r.stars = new GameObject[5];
            r.starsDescription = new string[5];
            for (int i = 0; i < 5; i++)
            {
                int n = i;
                r.stars[i] = CallBtn(stars, "Star" + (i + 1), () => r.StarButtonClick(n)).Add("On", typeof(Image));
                r.starsDescription[i] = "#RateUsStar" + (i + 1);
            }
            r.RateButton = CallBtn(rate, "RateButton", r.RateButtonClick).GetComponent<Button>();
            r.ThanksPanel = rate.Add("ThanksPanel", typeof(Image)).Inactive();
            CallBtn(r.ThanksPanel, "ThanksButton", r.ThanksButtonClick);
            CallBtn(rate, "BtnClose", r.HidePanel);
        });
        // The share panel: its post names the game and links its store page.
        var share = root.Add("panelShare", typeof(PanelShare)).Inactive().Set<PanelShare>(s => { s.GameName = Application.productName; s.GameUrl = GameURL.urlReview(false); });
        CallBtn(share, "BtnShare", share.GetComponent<PanelShare>().Buttonshare);
        CallBtn(share, "BtnClose", share.GetComponent<PanelShare>().CloseWindow);
        var admin = root.Add("panelAdmin", typeof(PanelAdmin)).Inactive();
        var points = admin.Add("Points");
        admin.Set<PanelAdmin>(a => a.points = new[] { points.Add("Point1").transform, points.Add("Point2").transform });
        points.transform.GetChild(0).position = new Vector3(10, 0, 10);
        points.transform.GetChild(1).position = new Vector3(-10, 0, 10);
        var quests = admin.Add("PanelQuestAdmin", typeof(PanelQuestAdmin)).Inactive();
        // The two prefabs, kept under an inactive holder: active themselves, as prefab assets are, so their clones are.
        var prefabs = quests.Add("Prefabs").Inactive();
        var page = prefabs.Add("QuestContainerPrefab", typeof(AdminQuestContainer));
        page.Set<AdminQuestContainer>(c => c.CheckAllToggle = page.Add("CheckAllToggle", typeof(Image), typeof(Toggle)).GetComponent<Toggle>());
        var row = prefabs.Add("QuestAdminPrefab", typeof(PanelAdminQuestPrefab));
        row.Set<PanelAdminQuestPrefab>(q =>
        {
            q.QuestNameText = row.Add("QuestNameText", typeof(Text)).GetComponent<Text>();
            q.QuestToggle = row.Add("QuestToggle", typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        });
        quests.Set<PanelQuestAdmin>(q => { q.QuestContainerPrefab = page; q.QuestAdminPrefab = row.GetComponent<PanelAdminQuestPrefab>(); });
        root.Set<SceneOther>(o => { o.panelRateUs = rate.GetComponent<PanelRateUs>(); o.panelAdmin = admin.GetComponent<PanelAdmin>(); o.panelShare = share.GetComponent<PanelShare>(); });
        return root;
    }

    // SceneNews: the news panel (an Image, whose alpha Show reads), its list's row template (icon, name, new-marker, the back
    // whose sprite marks the selected row; a click selects the row) and the two info pages it slides between.
    static void NewsScene(Build b)
    {
        var root = Canvas(b, "SceneNews").AddComponents(typeof(SceneNews));
        var panel = root.Add("NewsPanel", typeof(Image), typeof(PanelNews)).Inactive();
        var content = panel.Add("PanelContentRectTransform", typeof(VerticalLayoutGroup));
        var row = panel.Add("NewsTemplate", typeof(Image), typeof(Button), typeof(PanelNewsTemplate)).Inactive();
        row.Set<PanelNewsTemplate>(t =>
        {
            t.ImgIcon = row.Add("ImgIcon", typeof(Image)).GetComponent<Image>();
            t.NewsName = row.Add("NewsName", typeof(Text)).GetComponent<Text>();
            t.Indicator = row.Add("Indicator", typeof(Image)).transform;
            t.BackTransform = row.Add("Back", typeof(Image)).transform;
        });
        InspectorCall.On(row, row.GetComponent<PanelNewsTemplate>(), nameof(PanelNewsTemplate.Select));
        ((RectTransform)row.transform).sizeDelta = new Vector2(300, 80);
        panel.Set<PanelNews>(p =>
        {
            p.PanelContentRectTransform = (RectTransform)content.transform;
            p.PanelTemplateRectTransform = (RectTransform)row.transform;
        });
        root.Set<SceneNews>(s => s.NewsPanel = panel.GetComponent<PanelNews>());
    }
}
