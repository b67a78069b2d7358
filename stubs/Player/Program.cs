// The host's part (Unity's player): starts the game's first scene and runs frames.
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        EngineHost.Reset(System.IO.Path.GetFullPath("userdata"));
        for (int i = 0; i < 30; i++) EngineHost.Frame();
        EngineHost.Quit();
    }
}
