// Stand-in for UnityEngine.Canvas (Unity engine), written from the calls src/ makes.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    // Nothing is drawn: the canvas is a component whose settings are kept.
    public partial class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }

        public static void ForceUpdateCanvases() { }
    }
}
