/*
 * Wires two buttons so that, when clicked, both a vertical and a horizontal list adapter scroll to
 * a configured index. The second button also expands the vertical list's item once its scroll
 * finishes. Each list is only touched when its data exists and holds more items than the target
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollToPanelUI : MonoBehaviour
{
    /// <summary>
    /// The two list examples are driven separately; either can be skipped by the count guards
    /// without affecting the other.
    /// </summary>
    public ScrollRectItemsAdapterExample vert;
    public ScrollRectItemsAdapterExample hor;
    public int location;
    public Button scroll;

    public int locationScrollAndExpand;
    public Button scrollExpand;

    void Start()
    {
        scroll.onClick.AddListener(() =>
        {
            // The guard keeps an index at or past the item count from reaching the adapter, for
            // example location 10 with 10 items.
            if (vert.Data != null && vert.Data.Count > location)
            {
                vert.Adapter.SmoothScrollTo(location, 1);
            }
            if(hor.Data != null && hor.Data.Count > location)
            {
                hor.Adapter.SmoothScrollTo(location, 1);
            }
        });

        scrollExpand.onClick.AddListener(() =>
        {

            if (vert.Data != null && vert.Data.Count > locationScrollAndExpand)
            {
                // The progress callback runs while the scroll advances, so the expand step waits
                // for the final value rather than acting at the start.
                vert.Adapter.SmoothScrollTo(locationScrollAndExpand, 1, progress =>
                {
                    if (progress == 1)//scroll completed
                    {
                        // The view holder is fetched only after the scroll, because an item off
                        // screen may have no visible holder and returns null.
                        var itemUI = vert.Adapter.GetItemViewsHolderIfVisible(locationScrollAndExpand);

                        if (itemUI != null && itemUI.expandOnCollapseComponent != null)
                        {
                            itemUI.expandOnCollapseComponent.OnClicked();
                        }
                    }

                    return true;
                });
            }
        });

    }
}
