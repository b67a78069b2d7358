// Stand-in for the phone's share sheet (the native share plug-in behind PanelShare): keeps what it is handed in
// persistentDataPath/Shared (the picture as PNG, the title and body beside it), logs one line, takes the game's focus for
// a frame as the sheet opens over it, and answers "shared".
using System;
using System.IO;
using UnityEngine;

public static class ShareSheet
{
    public static void Share(string title, string body, Texture2D picture, Action<bool, string> onResult)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Shared");
        Directory.CreateDirectory(folder);
        string name = Path.Combine(folder, "share" + (Directory.GetFiles(folder, "*.txt").Length + 1));
        if (picture != null) File.WriteAllBytes(name + ".png", picture.EncodeToPNG());
        File.WriteAllText(name + ".txt", title + "\n" + body);
        Debug.Log("Share sheet: \"" + title + "\" shared to " + name + ".txt");
        EngineHost.OpenSystemScreen();
        onResult(true, "files");
    }
}
