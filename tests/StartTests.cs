/*
 * Drives a full game start through GamePlayer text commands: boot, advance frames, accept the
 * consent dialog, reach the menu, then start a new game and reach the island. EventUILoaded is
 * counted throughout: once when the menu loads, twice by the island. The listener is removed in
 * finally so it doesn't outlive the test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Read fresh on each use, so every assert sees the scene active at that moment.
    /// </summary>
    static string Active => SceneManager.GetActiveScene().name;

    [Fact]
    public void FirstSceneReachesMenuThenNewGameReachesIslandWithUILoaded()
    {
        int uiLoaded = 0;
        Events.EventDelegate<EventUILoaded> onUi = e => uiLoaded++;
        Events.instance.AddListener(onUi);
        try
        {
            GamePlayer.Boot(DataPath);
            Assert.Equal(GamePlayer.FirstScene, Active);
            Assert.NotNull(Object.FindObjectOfType<Logo>());

            // Logo waits 3 s, GDPRCanvas.Show asks a first start for consent; once accepted SceneLoader loads the menu.
            GamePlayer.Execute("frames 120");
            GamePlayer.Execute("call GDPRCanvas.ClickBtnAccept");
            GamePlayer.Execute("call GDPRCanvas.ClickBtnOk");
            GamePlayer.Execute("frames 30");
            Assert.Equal("Menu", Active);
            Assert.Equal(1, uiLoaded);
            Assert.True(SceneMenu.instance.Context.HasRun);
            Assert.NotNull(UnityCallSDK.Instance);

            // A new game on the first slot, as the menu's buttons do it.
            Assert.Equal("PanelNewGameSlot.ClickSlot done", GamePlayer.Execute("call PanelNewGameSlot.ClickSlot"));
            GamePlayer.Execute("call PanelNewGame.SetDifficult 0");
            GamePlayer.Execute("call PanelNewGame.NoTutorial");
            GamePlayer.Execute("frames 60");

            Assert.Equal("Island", Active);
            var loaded = EngineHost.LoadedScenes.Select(s => s.name).ToList();
            // Every scene in SceneTable.IslandScenes must be loaded, and the loading scene must be
            // gone.
            Assert.All(SceneTable.IslandScenes, name => Assert.Contains(name, loaded));
            Assert.Equal(2, uiLoaded);
            Assert.Null(Object.FindObjectOfType<SceneLoading>());
            Assert.True(Survival.Obritra.SceneQuest.Instance.Checker.gameObject.activeSelf);
            Assert.Same(SceneController.instance.OfferButton.gameObject, Survival.Interface.Game.Offer.SceneOffer.Instance.Checker.OfferButtonObject);
            Assert.True(SceneController.instance.panelController.gameObject.activeSelf);
            Assert.False(MyPlayer.instance.inMenu);
            // Starting the game has already written slot 0's data file.
            Assert.True(File.Exists(SaveController.GetPathData(0)));
        }
        finally
        {
            Events.instance.RemoveListener(onUi);
        }
    }
}
