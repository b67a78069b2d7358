// Stand-in for UnityEngine.RenderTexture and RenderTextureFormat (Unity engine), written from the calls src/ makes. Nothing is rendered into it; size and state are kept.
namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGBFloat = 11, RFloat = 14, RHalf = 15, R8 = 16 }

    public partial class RenderTexture : Texture
    {
        static RenderTexture s_Active;
        bool m_Created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        static RenderTexture() { WorldLoop.Ensure(); WorldLoop.Resets += () => s_Active = null; }

        public static RenderTexture active { get => s_Active; set => s_Active = value; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool Create() { m_Created = true; return true; }
    }
}
