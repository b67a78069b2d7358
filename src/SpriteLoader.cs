/*
 * Loads the sprite at path into this object's Image on every enable and clears it on disable,
 * fetching the Image once and caching it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteLoader : MonoBehaviour 
{
    public string path = string.Empty;

    private bool imgIsInit = false;
    Image img;
    void OnEnable()
    {
        InitImage();
        img.sprite = MyLoad.sprite(path, false);
    }

    void OnDisable()
    {
        img.sprite = null;
    }

    void InitImage()
    {
        if (imgIsInit)
            return;
        imgIsInit = true;
        img = GetComponent<Image>();
    }
}
