/*
 * A single loot slot icon. SetItem fills in the sprite, count and durability bar and stores the
 * slot index, which OnValueChange passes to PanelLoot. SetOn and SetOff keep the Toggle, highlight
 * object and IsOn in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootItemIconTemplate : MonoBehaviour {
    public bool IsOn;
    public GameObject Selected;
    public Image Icon;
    public Slider Durability;
    public Text Count;
    private int position;
    public PanelLoot panelLoot;

    public void OnValueChange()
    {
        panelLoot.CheckSlots(position);
    }

    public void SetOn()
    {
        GetComponent<Toggle>().isOn = true;
        Selected.SetActive( IsOn = true );
    }
    public void SetOff()
    {
        GetComponent<Toggle>().isOn = false;
        Selected.SetActive(IsOn = false);
    }
    public void SetItem(Sprite icon, float durability, float maxDurability, int count, int pos)
    {
        position = pos;

        Icon.sprite = icon;

        // The bar shows durability as a fraction of the maximum: 30 of 120 gives 0.25.
        if (durability > 0)
        {
            Durability.gameObject.SetActive(true);
            Durability.value = durability / maxDurability; 
        }

        Count.text = count.ToString();
    }
}
