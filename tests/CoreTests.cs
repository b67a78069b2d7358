/*
 * Smoke tests of shared singletons: a system message raised through the static helper reaches a
 * listener on the event bus, and an item template resolves to the same id by name and by lookup.
 */
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void WorldEventsHelperReachesListenerThroughEventsInstance()
    {
        string got = null;
        Events.EventDelegate<EventSystemMsg> listener = e => got = e.msg;
        Events.instance.AddListener(listener);
        try
        {
            WorldEvents.SystemMsg("#Hello");
            Assert.Equal("#Hello", got);
        }
        finally
        {
            // Runs even when the assert fails, so no stale listener stays on the shared bus for
            // later tests.
            Events.instance.RemoveListener(listener);
        }
    }

    [Fact]
    public void ItemsLoadFromResourcesThroughParseObjects()
    {
        ItemCollection items = ParseObjects.instance.items;
        ItemTemplate axe = items.GetTemplate("Stone Axe");
        Assert.NotNull(axe);
        Assert.Equal(EquipedSlot.RightArm, axe.slot);
        Assert.Equal(axe.itemId, items.GetIdByName("Stone Axe"));
    }
}
