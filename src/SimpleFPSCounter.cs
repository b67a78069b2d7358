/*
 * Shows a smoothed frame time and frame rate in the top-left corner using immediate-mode GUI.
 */
using UnityEngine;

public class SimpleFPSCounter : MonoBehaviour
{
    private float deltaTime;

    private void Update()
    {
        // Moves 10% of the way toward each new frame time, so a 0.020 average and a 0.030 frame
        // give 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    private void OnGUI()
    {
        int width = Screen.width;
        int height = Screen.height;
        GUIStyle style = new GUIStyle();
        Rect rect = new Rect(0f, 0f, width, height * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = height * 2 / 50;
        style.normal.textColor = new Color(0f, 0f, 0.5f, 1f);
        float msec = deltaTime * 1000f;
        float fps = 1f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
