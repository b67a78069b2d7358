/*
 * Shows the player's ANCILLARY currency balance, re-read each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInventoryAncillaryItem : MonoBehaviour
{
    public Text Amout;

    void OnEnable()
    {
        Amout.text = Balance.Get(Currency.ANCILLARY).ToString();
    }
}
