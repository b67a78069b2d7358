/*
 * Walks the loaded game data table by table and collects each failed check as a message instead of
 * stopping at the first, so one run reports all broken references together. Local helpers do the
 * lookups: items by name, NPCs by name, and localization keys, where a key counts as missing when
 * the lookup hands it back unchanged. Tables are visited in this order: defaults, items, recipes,
 * NPCs, resources, shop, offers, sales, quests, chest, roulette, daily rewards, essences and news.
 * The single assertion at the end prints the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Obritra;
using Xunit;

/// <summary>The game data in src/Resources: every table loads through ParseObjects (the enum values
/// parse on the way) and the names the tables use for each other resolve.</summary>
public class DataTests : GameTest
{
    [Fact]
    public void EveryTableLoadsAndItsNamesResolve()
    {
        // All checks below read this one loaded instance; nothing is reloaded between them.
        var p = ParseObjects.instance;
        // Failures only accumulate here; the test fails just once, at the final assertion, with
        // these messages joined one per line.
        var errors = new List<string>();
        void Check(bool ok, string what) { if (!ok) errors.Add(what); }
        // A null name fails before GetTemplate is called, so a missing name field is reported as
        // "no item" instead of throwing.
        void Item(string name, string where) => Check(name != null && p.items.GetTemplate(name) != null, where + ": no item " + name);
        void Npc(string name, string where) => Check(name != null && p.npcs.GetTemplateByName(name) != null, where + ": no npc " + name);
        // A key counts as untranslated when GetText returns it unchanged: for example,
        // GetText("#GameIconRopeInfo") returning "#GameIconRopeInfo" adds a message.
        void Text(string key) => Check(Localization.GetText(key) != key, "no localization for " + key);
        // Shared by shop entries, offers and quest aftermaths. A null item or pet array is treated
        // as empty, so only the entries that are present get checked.
        void Rewards(string where, IEnumerable<ShopTemplateActionsItems> items, IEnumerable<ShopTemplateActionsPet> pets)
        {
            foreach (var i in items ?? new ShopTemplateActionsItems[0]) Item(i.name, where);
            foreach (var i in pets ?? new ShopTemplateActionsPet[0]) Npc(i.name, where);
        }

        // The defaults must exist with a positive HP and attack speed; isTest and the item
        // properties list only need to be present.
        Assert.NotNull(p.defaultValue);
        Assert.True(p.defaultValue.DEFAULT_HP > 0 && p.defaultValue.DEFAULT_ATTACK_SPEED > 0);
        Assert.NotNull(p.isTest);
        Assert.NotNull(p.items.Properties.list);

        // Each item needs its three sub-blocks and an info text keyed #GameIcon<name>Info, so an
        // item named Rope needs #GameIconRopeInfo.
        foreach (var i in p.items.Items)
        {
            Check(i.stats != null && i.stats_modify != null && i.actions != null, i.itemName + ": stats/extra/actions");
            Text("#GameIcon" + i.itemName + "Info");
        }
        // These names are looked up directly; both "StoneAxe" and "Stone Axe" are listed, so both
        // spellings must resolve.
        foreach (var n in new[] { "Berries", "Rope", "Rock", "Stick", "StoneAxe", "Stone Axe", "Apple", "Firecamp", "Torch",
                     "CrystallSword", "StoneKirk", "Leaf", "WallInteriorTorch" })
            Item(n, "code");

        // The product and every ingredient of a recipe must be items, its tab must be one of the
        // static types, and its ingredient list must not be empty.
        foreach (var r in p.recipes.Recipes)
        {
            Item(r.recipe_name, "recipe");
            Check(RecipeCollection.IsStaticTypes(r.type), "recipe " + r.recipe_name + ": tab " + r.type);
            Check(r.ingredient != null && r.ingredient.Length > 0, "recipe " + r.recipe_name + ": no ingredient");
            foreach (var g in r.ingredient ?? new Ingredients[0]) Item(g.item_name, "recipe " + r.recipe_name);
        }
        // This is the reverse check: each static tab must hold at least one recipe, and at least
        // one recipe must be crafted at Firecamp.
        foreach (var tab in RecipeCollection.types)
            Check(p.recipes.Recipes.Any(r => r.type == tab), "no recipe in tab " + tab);
        Check(p.recipes.Recipes.Any(r => r.craft_place == "Firecamp"), "no Firecamp recipe");

        // Each NPC needs a name text, its three blocks, at least one tame colour, a tame item,
        // resolvable drops in both the flat and the grouped lists, and an info text from DinoBase.
        foreach (var n in p.npcs.NPCs)
        {
            Text("#" + n.name);
            Check(n.ai != null && n.stats != null && n.properties != null, n.name + ": ai/stats/properties");
            Check(n.tame != null && n.tame.colors != null && n.tame.colors.Length > 0, n.name + ": tame colors");
            // With no tame block the name is null, and the Item helper reports it instead of
            // throwing.
            Item(n.tame?.item, "npc " + n.name + " tame");
            foreach (var d in n.drop_item ?? new NPCTemplateDropItem[0]) Item(d.name, "npc " + n.name);
            foreach (var d in (n.list ?? new NPCTemplateDropItemList[0]).SelectMany(l => l.items)) Item(d.name, "npc " + n.name);
            Check(DinoBase.GetText("#" + n.name + "Info") != "#" + n.name + "Info", "no DinoBase text for " + n.name);
        }
        // Two ids are pinned to names: 1007 must be Galimim and 1017 must be Litopterna.
        Check(p.npcs.GetTemplateById(1007)?.name == "Galimim" && p.npcs.GetTemplateById(1017)?.name == "Litopterna", "npc ids");
        Npc("Lion", "code");
        // At least one aggressive NPC, one flyer and one NPC that can be both ridden and attack
        // must exist.
        Check(p.npcs.NPCs.Any(n => n.ai.type == NPCAIEnum.AGGRESSIVE) && p.npcs.NPCs.Any(n => n.tame.can_fly)
              && p.npcs.NPCs.Any(n => n.tame.can_ride && n.tame.can_attack), "hostile, flying and rideable npcs");

        // Resource items are checked both loose and inside lists; a list whose items block is
        // missing gets its own message and is then skipped as empty.
        foreach (var r in p.resources.Resources)
        {
            Text("#" + r.name);
            foreach (var a in r.items ?? new ResourcesActionAddItem[0]) Item(a.item_name, "resource " + r.name);
            foreach (var l in r.list ?? new ResourcesAddItemList[0])
            {
                Check(l.items != null, "resource " + r.name + ": a list without add_item_raa");
                foreach (var a in l.items ?? new ResourcesActionAddItem[0]) Item(a.item_name, "resource " + r.name);
            }
        }
        Check(p.resources.GetResource(2) != null && p.resources.GetResource(7) != null, "tutorial resources 2 and 7");

        // Each shop entry needs properties, and its item and pet rewards must resolve.
        foreach (var s in p.shop.Templates)
        {
            Check(s.properties != null, "shop " + s.name + ": properties");
            Rewards("shop " + s.name, s.items, s.pet);
        }
        // Each of these five categories must hold at least one entry of the ITEM type.
        foreach (var cat in new[] { ShopCategory.Resources, ShopCategory.Instruments, ShopCategory.Weapons, ShopCategory.Clothes, ShopCategory.Buildings })
            Check(p.shop.GetTemplatesType(ShopItemType.ITEM, cat).Count > 0, "no shop item in " + cat);
        // Six numbered packs of each kind must exist, coinpack1 to coinpack6 and eggpack1 to
        // eggpack6, each with its currency type. A missing entry yields a null type through ?. and
        // so fails the check.
        for (int i = 1; i <= 6; i++)
        {
            Check(p.shop.GetTemplate("coinpack" + i)?.type == ShopItemType.GOLD, "coinpack" + i);
            Check(p.shop.GetTemplate("eggpack" + i)?.type == ShopItemType.EGG, "eggpack" + i);
        }
        // At least one shop entry must remove ads.
        Check(p.shop.Templates.Any(s => s.isNoAds), "no isnoads shop entry");

        var offers = p.Offers;
        // Individual auto offers, date offers and subscriptions are flattened into one list of the
        // base Offer type, so every kind goes through the same checks and the name and currency
        // searches below.
        var all = offers.AutoOfferLists.SelectMany(l => l.IndividualAutoOffers).Cast<Offer>()
            .Concat(offers.CommonDateOffers).Concat(offers.Subscriptions).ToList();
        foreach (var o in all)
        {
            // Each reward block is then walked through null-conditionals, so a missing part is
            // reported here once instead of crashing the loop.
            Check(o.InterfaceParams != null && o.TimeParams != null && o.ValuableRewards != null && o.SimpleRewards != null, "offer " + o.Name + ": parts");
            Text(o.InterfaceParams?.OfferText);
            Rewards("offer " + o.Name, o.ValuableRewards?.Items, o.ValuableRewards?.Pet);
            Rewards("offer " + o.Name, o.SimpleRewards?.Items, o.SimpleRewards?.Pet);
            // Only offers that carry a card get its items and pets checked.
            if (o.Card != null) Rewards("offer " + o.Name + " card", o.Card.Items, o.Card.Pet);
        }
        foreach (var n in new[] { "first_purchase_01", "dino_pteranodon", "dino_mosasaurus", "subscription_001" })
            Check(all.Any(o => o.Name == n), "no offer " + n);
        // Each of the four currencies must price at least one offer.
        foreach (var c in new[] { Currency.GOLD, Currency.CRYSTAL_EGG, Currency.REAL, Currency.ADS })
            Check(all.Any(o => o.Currency == c), "no " + c + " offer");
        // At least one subscription must have a card with claim intervals, and the offer data's
        // version must be positive.
        Check(offers.Subscriptions.Any(o => o.Card?.ClaimedIntervals != null), "no subscription card");
        Check(offers.Version > 0, "offer version");

        foreach (var s in p.Sales.AutoSales)
        {
            // Sales come in four shapes: the two group sales name shop entries that must exist,
            // and the two category sales must list at least one category.
            if (s is GroupDiscountGoodSale gd) foreach (var g in gd.SaleGoods) Check(p.shop.GetTemplate(g.ShopName) != null, "sale " + g.ShopName);
            if (s is GroupBonusGoodSale gb) foreach (var g in gb.SaleGoods) Check(p.shop.GetTemplate(g.ShopName) != null, "sale " + g.ShopName);
            if (s is CategoryBonusSale cb) Check(cb.CategoriesSale.Length > 0, "sale " + s.Name);
            if (s is CategoryDiscountSale cd) Check(cd.CategoriesSale.Length > 0, "sale " + s.Name);
        }

        // Quests are grouped in lists. They are flattened once so that the checks below can search
        // the whole set by name.
        var quests = p.obritra.Incindents.SelectMany(l => l.Incindents).ToList();
        foreach (var q in quests)
        {
            Text(q.Name);
            Text(q.Quest?.Properties?.Description);
            Check(q.Properties != null && q.Aftermaths != null, "quest " + q.Name + ": properties/aftermath");
            foreach (var a in q.Aftermaths ?? new List<Aftermath>())
            {
                Check(a.Items != null && a.Money != null && a.Pet != null, "quest " + q.Name + ": aftermath lists");
                Rewards("quest " + q.Name, a.Items, a.Pet);
            }
            // Start and complete conditions are checked alike: each needs at least one action, and
            // each action's text must translate.
            foreach (var c in q.Starts.Concat(q.Completes))
            {
                Check(c.Actions.Count > 0, "quest " + q.Name + ": empty condition");
                foreach (var act in c.Actions)
                {
                    Text(act.Text);
                    // Only some action types have a public field named Whats, so it is read by
                    // reflection. An action without one, or with a field of another type, falls
                    // back to an empty array.
                    var whats = act.GetType().GetField("Whats")?.GetValue(act) as ActionEntityWhat[] ?? new ActionEntityWhat[0];
                    // Entries with an empty name are skipped; the rest are checked by their kind,
                    // so items and dinos must resolve and a quest reference must name a quest in
                    // the flattened list.
                    foreach (var w in whats.Where(w => w.Name != string.Empty))
                    {
                        if (w is ActionEntityWhatItem) Item(w.Name, "quest " + q.Name);
                        if (w is ActionEntityWhatDino) Npc(w.Name, "quest " + q.Name);
                        if (w is ActionEntityWhatObritra) Check(quests.Any(x => x.Name == w.Name), "quest " + q.Name + ": no quest " + w.Name);
                    }
                }
            }
        }
        foreach (var n in new[] { "quest_001", "quest_002", "quest_003", "quest_006", "quest_007" })
            Check(quests.Any(q => q.Name == n), "no " + n);

        // Each chest award needs at least one item and one money reward, and its items must
        // resolve.
        foreach (var a in p.RewardChest.Awards)
        {
            Check(a.RewardItems.Count > 0 && a.RewardMoneys.Count > 0, "chest award " + a.Name);
            foreach (var i in a.RewardItems) Item(i.name, "chest award");
        }
        foreach (var c in new[] { Currency.GOLD, Currency.CRYSTAL_EGG })
        {
            // A missing roulette fails this check, and the loops below then see empty arrays
            // through r?.
            var r = p.roulette.GetAwardType(c);
            Check(r != null && r.GetWeight() > 0 && r.GetDaylyCountMax() > 0, "roulette " + c);
            foreach (var i in r?.items ?? new RouletteAwardsItems[0]) Item(i.name, "roulette " + c);
            foreach (var d in r?.daily ?? new RouletteAwardsDaily[0])
            {
                Check(d.add_item != null && d.add_money != null, "roulette daily " + c + " " + d.count + ": add_item and add_money");
                foreach (var i in d.add_item ?? new ShopTemplateActionsItems[0]) Item(i.name, "roulette daily " + c);
            }
        }
        // There must be at least seven daily reward templates.
        Check(p.dailyReward.Templates.Length >= 7, "7 daily rewards");

        // The essence's own name and each award name in its sources must map to a shop category; a
        // throwaway EssencesAwards is built only to run GetCategory on the name.
        foreach (var e in p.Essences.GetEssences())
            foreach (var a in new[] { e.Name }.Concat(e.Source.SelectMany(s => s.Awards).Select(a => a.Name)))
                Check(new EssencesAwards { Name = a }.GetCategory() != ShopTemplateCategory.None, "essence name " + a);

        // There must be at least one news entry, and its name, title and text must all translate
        // through NewsLocalization rather than Localization.
        var news = p.News.GetNews();
        Check(news.Count > 0, "no news");
        foreach (var n in news)
            foreach (var key in new[] { n.Name, n.Title, n.Text })
                Check(NewsLocalization.GetText(key) != key, "no News text for " + key);

        // The joined messages become the failure text, so one failing run lists every broken
        // reference at once.
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
