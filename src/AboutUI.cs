/*
 * Maps the company name supplied by UnityCallSDK to a CompanyName value and downloads two text
 * files into the xy and zc labels. The file URLs are built from the base path in Start, that
 * value's name and the file name. After each download, ChangeSize resizes the _xyRect and _zcRect
 * containers to fit the new text. OnEnable separately shows the raw company name in the
 * companyName label.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AboutUI : MonoBehaviour
{
    public static class GYManager
    {
        /// <summary>
        /// Checks run top to bottom and the first substring match wins. A name containing none of
        /// the fragments yields None, and a null name throws on Contains.
        /// </summary>
        public static CompanyName GetName(string companyName)
        {
            if (companyName.Contains("璀璨互联"))
            {
                return CompanyName.cchl;
            }
            else if (companyName.Contains("璀璨时空"))
            {
                return CompanyName.ccsk;
            }
            else if (companyName.Contains("瀚索软件"))
            {
                return CompanyName.hs;
            }
            else if (companyName.Contains("金凤凰"))
            {
                return CompanyName.jfh;
            }
            else if (companyName.Contains("灵运通"))
            {
                return CompanyName.lyt;
            }
            else if (companyName.Contains("赛诺斯"))
            {
                return CompanyName.sns;
            }
            else if (companyName.Contains("塞卓联合"))
            {
                return CompanyName.szlh;
            }
            else if (companyName.Contains("跃乐游"))
            {
                return CompanyName.yly;
            }
            else if (companyName.Contains("指尖灵动"))
            {
                return CompanyName.zjld;
            }
            else if (companyName.Contains("掌娱互联"))
            {
                return CompanyName.zyhl;
            }
            else if(companyName.Contains("指娱天地"))
            {
                return CompanyName.zytd;
            }
            
            else
            {
                return CompanyName.None;
            }
        }
    }
    /// <summary>
    /// Member names are used verbatim, because Start passes company.ToString() as the folder
    /// segment of the download URL.
    /// </summary>
    public enum CompanyName
    {
        None,
        cchl,
        ccsk,
        hs,
        jfh,
        lyt,
        sns,
        szlh,
        yly,
        zjld,
        zyhl,
        zytd,
    }

    private CompanyName company;

    #region Field
    public Text companyName;
    public Text zc;
    public Text xy;
    public RectTransform _xyRect;
    public RectTransform _zcRect;
    #endregion

    void Start()
    {
        if(UnityCallSDK.Instance.companyName!=null)
        {
            // For example, a name that maps to hs gives the base path plus "hs", and GetPhotos
            // then requests hs/yhxy.txt and hs/yszc.txt. A None result still fetches from a folder
            // named None.
            company = GYManager.GetName(UnityCallSDK.Instance.companyName);
            Debug.Log("companyName========" + company.ToString());
            Load("https://downloads.example/apk/raw/", company.ToString());
        }
        
    }
    void Update()
    {

    }
    //初始化的时候获取当前公司名称
    private void OnEnable()
    {
        if(UnityCallSDK.Instance.companyName!="")
        {
            companyName.text = "公司名称：" + UnityCallSDK.Instance.companyName;
        }
        
    }

    public void Load(string path, string companyName)
    {
        var url =  path+ companyName;
        StartCoroutine(GetPhotos(url, "yhxy"));
        StartCoroutine(GetPhotos(url, "yszc"));
    }
    /// <summary>
    /// Yields until the request finishes, then fileName picks the target: yhxy fills xy, yszc fills
    /// zc, and any other name fills nothing. A resize starts after each request, so each Load
    /// triggers two.
    /// </summary>
    public IEnumerator GetPhotos(string path, string fileName)
    {
        var url = path + "/" + fileName + ".txt";
        Debug.Log("info==" + url);
        WWW w = new WWW(url);
        yield return w;
        if (w.isDone)
        {
            var s = w.text;
            switch (fileName)
            {
                case ("yhxy"):
                    xy.text = w.text;//替换UI文本
                    break;
                case ("yszc"):
                    zc.text = w.text;
                    break;
            }
            StartCoroutine(ChangeSize());
        }
    }

    /// <summary>
    /// Reads the Text heights only at the end of the frame. Each container keeps its width and
    /// becomes 20 taller than its Text, so a 480-high Text gives a 500-high container.
    /// </summary>
    private IEnumerator ChangeSize()
    {
        yield return new WaitForEndOfFrame();
        var xyTransform = xy.GetComponent<RectTransform>();
        _xyRect.sizeDelta = new Vector2(_xyRect.sizeDelta.x, xyTransform.sizeDelta.y + 20);
        var zcTransform = zc.GetComponent<RectTransform>();
        _zcRect.sizeDelta = new Vector2(_zcRect.sizeDelta.x, zcTransform.sizeDelta.y + 20);
        
    }
}
