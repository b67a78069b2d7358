/*
 * Resets a filter toggle to its default state whenever it is enabled, and lets the toggle swap the
 * filter icon between its enabled and disabled sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInventoryFilterToggle : MonoBehaviour
{
    public Image filterImage;
    public Sprite disabledFilterSprite;
    public Sprite enabledFilterSprite;
    public Toggle toggle;

    public bool byDefaultOn=false;
    
    void OnEnable()
    {
        toggle.isOn = byDefaultOn;
    }

    public void EnableFilerImage()
    {
        filterImage.sprite = enabledFilterSprite;
    }

    public void DisableFilerImage()
    {
        filterImage.sprite = disabledFilterSprite;
    }
}
