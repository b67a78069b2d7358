/*
 * Opens the GDPR canvas's link whenever a link in the TextPic on this object is clicked.
 */
using UnityEngine;
using NORBENIA.GDPR;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class OpenUrlInHref : MonoBehaviour
{
    TextPic textPic;

    void Awake()
    {
        textPic = GetComponent<TextPic>();
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps at most one listener attached per
        // enable.
        textPic.onHrefClick.AddListener(OnHrefClick);
    }

    void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    void OnHrefClick(string hrefName)
    {
        GDPRCanvas.instance.OpenHref();
    }
}
