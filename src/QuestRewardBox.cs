/*
 * Shows a quest reward icon. SetImage hides the box for an empty path; otherwise it shows the box
 * and sets ImagePath, whose subscription from Awake loads the sprite from the icon folder.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class QuestRewardBox : MonoBehaviour
{
    public StringReactiveProperty ImagePath;

    private Image _rewardImage;

    public void SetImage(string path)
    {
        if(path == string.Empty)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        ImagePath.Value = path;
    }

    // Use this for initialization
    void Awake()
    {
        _rewardImage = GetComponent<Image>();
        // ImagePath is created here, so SetImage must not be called before Awake has run.
        ImagePath = new StringReactiveProperty();
        ImagePath.Subscribe(x => { _rewardImage.sprite = MyLoad.sprite("icon/" + x, false); });
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
