// Stand-in for Unity UI Extensions TextPic (text with inline images and links), written from the calls src/ makes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        [Serializable]
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();

        // What a tap on the link <a href=hrefName> does: tells the listeners which link was clicked.
        public void ClickHref(string hrefName) { onHrefClick.Invoke(hrefName); }
    }
}
