// Stand-in for UnityEngine.Canvas (Unity engine), written from the calls src/ makes.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    // Nothing is drawn: the canvas is a component whose settings are kept.
    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public Camera worldCamera { get; set; }

        public static void ForceUpdateCanvases() { }
    }
}
