/*
 * Gives the player the money, items and pets from a purchase through Balance and MyPlayer. The
 * template overload passes a ShopTemplate's three reward sets straight through. The array overload
 * skips any array that is null. While SceneIsland.instance exists, it also logs one AtomicGet per
 * granted entry, stamped with the player's X/Z position, network UTC time, the froms source and
 * the curr currency.
 */
using Survival.Obritra;
using Survival.Interface.Game.Sales;

public static class  BuyHelper
{
    public static void Buy(ShopTemplate template)
    {
        Balance.Add(template.money);
        MyPlayer.instance.AddItem(template.items);
        MyPlayer.instance.petCollection.Buy(template.pet);
    }
    public static void Buy(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, Currency curr, ActionEntityWhereFrom froms)
    {
        if (moneys != null)
        {
            Balance.Add(moneys);
            // The rewards above are granted even without an island scene. Only the action logging
            // needs the scene, because it reads the player position from it.
            if (SceneIsland.instance != null)
            {
                foreach (var ite in moneys)
                {
                    // There is one action per array entry, so two money entries produce two
                    // actions, both tagged with the same curr and froms.
                    AtomicActionChecker.AddAction(new AtomicGet
                    {
                        Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                        Time = MyNetworkTime.Instance.GetTimeUTC(),
                        What = new ActionEntityWhatCurrency { Name = ite.name, Amount = ite.amount },
                        From = froms,
                        With = new ActionEntityWhereWithCurrency { Name = curr.ToString(), Subtype = curr }
                    });
                }
            }
        }
        if (items != null)
        {
            MyPlayer.instance.AddItem(items);
            if (SceneIsland.instance != null)
            {
                foreach (var i in items)
                {
                    // Item actions also record the item type from itemInfo and the amount.
                    AtomicActionChecker.AddAction(new AtomicGet
                    {
                        Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                        Time = MyNetworkTime.Instance.GetTimeUTC(),
                        What = new ActionEntityWhatItem { Name = i.name, Subtype = i.itemInfo.type, Amount = i.amount },
                        From = froms,
                        With = new ActionEntityWhereWithCurrency { Name = curr.ToString(), Subtype = curr }
                    });
                }
            }
        }
        if (pets != null)
        {
            MyPlayer.instance.petCollection.Buy(pets);
            if (SceneIsland.instance != null)
            {
                foreach (var p in pets)
                {
                    // Pet actions record only the pet's name, with no amount or subtype.
                    AtomicActionChecker.AddAction(new AtomicGet
                    {
                        Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                        Time = MyNetworkTime.Instance.GetTimeUTC(),
                        What = new ActionEntityWhatDino { Name = p.name },
                        From = froms,
                        With = new ActionEntityWhereWithCurrency { Name = curr.ToString(), Subtype = curr }
                    });
                }
            }
        }
    }
} 
